// Stand-in for the Sunny.UI control library, which is not served here: each type is a plain
// Windows Forms control, with only the members this program calls.
using System.Windows.Forms;

namespace Sunny.UI
{
    public class UIForm : Form
    {
        public void ShowSuccessDialog(string message, bool showMask) => MessageBox.Show(this, message, Text);
    }

    // A dialog with OK and Cancel buttons at the bottom that close it with that result. OK's own handlers
    // run first, and one that sets DialogResult to None keeps the dialog open (Mono closes a dialog as
    // soon as a button gives it a result, before that button's handlers run).
    public class UIEditForm : UIForm
    {
        protected UISymbolButton btnOK = new UISymbolButton { Text = "OK" };
        protected UISymbolButton btnCancel = new UISymbolButton { Text = "Cancel", DialogResult = DialogResult.Cancel };

        public UIEditForm()
        {
            var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft };
            bar.Controls.AddRange(new Control[] { btnCancel, btnOK });
            Controls.Add(bar);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            btnOK.Click += (s, e) => DialogResult = DialogResult.OK;
        }

        public new DialogResult DialogResult { get; set; }

        // Added at load, after the dialog's own handlers.
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            btnOK.Click += (s, ev) => base.DialogResult = DialogResult;
        }
    }

    public class UITabControl : TabControl { }
    public class UITextBox : TextBox { }
    public class UILabel : Label { }
    public class UISymbolButton : Button { }
    public class UICheckBox : CheckBox { }
    public class UIComboBox : ComboBox { }
}
