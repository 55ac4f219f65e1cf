using System.Windows.Forms;
using Sunny.UI;

namespace Obsalin
{
    partial class FrmDothiNetSetting
    {
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var rows = new[]
            {
                new Control[] { LblLogin = new UILabel() },
                new Control[] { LblUsername = new UILabel(), Username = new UITextBox() },
                new Control[] { LblPassword = new UILabel(), Password = new UITextBox { UseSystemPasswordChar = true } },
                new Control[] { LblOptions = new UILabel() },
                new Control[] { IsSaveOnlyHasPhone = new UICheckBox { Width = 400 } },
                new Control[] { LblPhoneFormat = new UILabel { Text = "Phone format" }, PhoneFormat = new UIComboBox { DropDownStyle = ComboBoxStyle.DropDownList } },
                new Control[] { LblFilterPhoneInitial = new UILabel { Text = "Phone initials" }, FilterPhoneInitial = new UITextBox() },
                new Control[] { FilterPhoneInitialInfo = new UILabel { Width = 500, Height = 40 } },
                new Control[] { LblInterval = new UILabel() },
                new Control[] { LblIntervalList = new UILabel(), IntervalListMin = new UITextBox(), LblDash1 = new UILabel(), IntervalListMax = new UITextBox(), LblSecond1 = new UILabel() },
                new Control[] { LblIntervalNextPage = new UILabel(), IntervalNextPageMin = new UITextBox(), LblDash2 = new UILabel(), IntervalNextPageMax = new UITextBox(), LblSecond2 = new UILabel() },
                new Control[] { LblIntervalDetail = new UILabel(), IntervalDetailMin = new UITextBox(), LblDash3 = new UILabel(), IntervalDetailMax = new UITextBox(), LblSecond3 = new UILabel() },
                new Control[] { BtnReset = new UISymbolButton { Width = 150 } },
            };
            var options = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true };
            foreach (var row in rows)
            {
                options.Controls.AddRange(row);
                options.SetFlowBreak(row[row.Length - 1], true);
            }
            foreach (var dash in new[] { LblDash1, LblDash2, LblDash3 })
            {
                dash.Text = "-";
                dash.Width = 20;
            }
            PhoneFormat.Items.Add(new AppSettings().PhoneFormat);
            TabOptions = new TabPage();
            TabOptions.Controls.Add(options);
            FilterUrls = new UITextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Vertical };
            LblFilterUrls = new UILabel { Dock = DockStyle.Top };
            TabFilters = new TabPage();
            TabFilters.Controls.Add(FilterUrls);
            TabFilters.Controls.Add(LblFilterUrls);
            Tabs = new UITabControl { Dock = DockStyle.Fill };
            Tabs.TabPages.AddRange(new[] { TabOptions, TabFilters });
            Controls.Add(Tabs);
            Tabs.BringToFront();
            ClientSize = new System.Drawing.Size(560, 520);
            StartPosition = FormStartPosition.CenterParent;
            Load += FrmDothiNetSetting_Load;
            PhoneFormat.SelectedIndexChanged += PhoneFormat_SelectedIndexChanged;
            BtnReset.Click += BtnReset_Click;
            IsSaveOnlyHasPhone.CheckedChanged += IsSaveOnlyHasPhone_CheckedChanged;
            FilterPhoneInitial.TextChanged += FilterPhoneInitial_TextChanged;
            btnOK.Click += btnOK_Click;
        }
    }
}
