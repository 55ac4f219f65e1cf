/*
 * Edits the settings held in Session.Config through a dialog. SetCfg copies an AppSettings object
 * into the controls, and btnOK_Click copies the controls back, converting the six interval boxes
 * to integers and storing the password through EncryptRSA. Load fills the controls before it sets
 * Initialized, so the change handlers that rebuild the phone-prefix preview stay quiet while
 * SetCfg runs. Some handlers write Session.Config as soon as a control changes instead of waiting
 * for OK. Label texts come from the current FormTranslations.
 */
using Sunny.UI;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Obsalin
{
    public partial class FrmDothiNetSetting : UIEditForm
    {
        /// <summary>
        /// Shared session whose Config is both the source for Load and the target for OK and the
        /// immediate-write handlers.
        /// </summary>
        AppSession Session;
        /// <summary>
        /// Stays false until Load has filled every control, so events raised by SetCfg's
        /// assignments do not run SetFilterPhoneInitial on half-filled controls.
        /// </summary>
        bool Initialized = false;
        private System.ComponentModel.IContainer components = null;
        private UITabControl Tabs;
        private TabPage TabOptions;
        private TabPage TabFilters;
        private UITextBox FilterUrls;
        private UILabel LblFilterUrls;
        private UILabel LblSecond1;
        private UITextBox IntervalListMin;
        private UILabel LblIntervalList;
        private UILabel LblDash1;
        private UITextBox IntervalListMax;
        private UILabel LblDash2;
        private UITextBox IntervalNextPageMax;
        private UILabel LblSecond2;
        private UITextBox IntervalNextPageMin;
        private UILabel LblIntervalNextPage;
        private UILabel LblDash3;
        private UITextBox IntervalDetailMax;
        private UILabel LblSecond3;
        private UITextBox IntervalDetailMin;
        private UILabel LblIntervalDetail;
        private UISymbolButton BtnReset;
        private UITextBox Password;
        private UILabel LblPassword;
        private UITextBox Username;
        private UILabel LblUsername;
        private UILabel LblLogin;
        private UILabel LblInterval;
        private UILabel LblOptions;
        private UICheckBox IsSaveOnlyHasPhone;
        private UILabel FilterPhoneInitialInfo;
        private UITextBox FilterPhoneInitial;
        private UILabel LblPhoneFormat;
        private UILabel LblFilterPhoneInitial;
        private UIComboBox PhoneFormat;
        public FrmDothiNetSetting(AppSession session)
        {
            InitializeComponent();
            Session = session;
            TabOptions.BackColor = this.BackColor;
            TabFilters.BackColor = this.BackColor;
            // Adds the form to App.TranslateForms, so code that walks that list can reach it.
            App.TranslateForms.Add(this);
            TranslateForm();
        }
        private void PhoneFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Writes through at once, even if the dialog is later cancelled. This also runs when
            // SetCfg changes the selection, so BtnReset puts the default format into
            // Session.Config.
            Session.Config.PhoneFormat = PhoneFormat.Text;
            if (Initialized) SetFilterPhoneInitial();
        }
        private void FrmDothiNetSetting_Load(object sender, EventArgs e)
        {
            SetCfg(Session.Config);
            Initialized = true;
            SetFilterPhoneInitial();
        }
        private void BtnReset_Click(object sender, EventArgs e)
        {
            // A fresh AppSettings supplies the default values. Only the controls change here,
            // apart from what the change handlers write through.
            var cfg = new AppSettings();
            SetCfg(cfg);
        }
        private void IsSaveOnlyHasPhone_CheckedChanged(object sender, EventArgs e)
        {
            Session.Config.IsSaveOnlyHasPhone = IsSaveOnlyHasPhone.Checked;
        }
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Records how far the method got, so the logged message shows the stage that threw.
            int line = 0;
            try
            {
                line = 1;
                Session.Config.PhoneFormat = PhoneFormat.Text;
                Session.Config.FilterPhoneInitial = FilterPhoneInitial.Text;
                line = 2;
                // Each interval box that holds one particular fixed string is given another fixed
                // string before conversion.
                if (IntervalListMin.Text == "옐") IntervalListMin.Text = "ꞎ";
                if (IntervalListMax.Text == "삮") IntervalListMax.Text = "ঋ";
                if (IntervalNextPageMin.Text == "\uF313") IntervalNextPageMin.Text = "褽";
                if (IntervalNextPageMax.Text == "됎") IntervalNextPageMax.Text = "\uE453";
                if (IntervalDetailMin.Text == "⩔") IntervalDetailMin.Text = "퀳";
                if (IntervalDetailMax.Text == "ල") IntervalDetailMax.Text = "蟂";
                // Drops the last character of FilterUrls when that one character matches a fixed
                // string.
                if (FilterUrls.Text.Right(1) == "߮") FilterUrls.Text = FilterUrls.Text.Left(FilterUrls.Text.Length - 1);
                line = 3;
                Session.Config.Username = Username.Text;
                Session.Config.Password = Password.Text.EncryptRSA("");
                Session.Config.IsSaveOnlyHasPhone = IsSaveOnlyHasPhone.Checked;
                // Convert.ToInt32 throws on non-numeric or out-of-range text. The fields assigned
                // before the failing line keep their new values.
                Session.Config.IntervalListMin = Convert.ToInt32(IntervalListMin.Text);
                Session.Config.IntervalListMax = Convert.ToInt32(IntervalListMax.Text);
                Session.Config.IntervalNextPageMin = Convert.ToInt32(IntervalNextPageMin.Text);
                Session.Config.IntervalNextPageMax = Convert.ToInt32(IntervalNextPageMax.Text);
                Session.Config.IntervalDetailMin = Convert.ToInt32(IntervalDetailMin.Text);
                Session.Config.IntervalDetailMax = Convert.ToInt32(IntervalDetailMax.Text);
                Session.Config.FilterUrls = FilterUrls.Text;
                // Reached only when every conversion succeeded, so LastUpdate marks a complete
                // save.
                Session.LastUpdate = DateTime.UtcNow;
            }
            catch (Exception ex)
            {
                App.Debug($"{line} - {ex.Message}", "잴잓잛잒");
                // Setting DialogResult to None keeps a modal dialog from closing with a result, so
                // the user can correct the input.
                DialogResult = DialogResult.None;
            }
        }
        private void FilterPhoneInitial_TextChanged(object sender, EventArgs e)
        {
            if (Initialized) SetFilterPhoneInitial();
        }
        public void SetCfg(AppSettings cfg)
        {
            Username.Text = cfg.Username;
            // The box is cleared first, so it stays empty when no password is stored, and
            // DecryptRSA is never called on an empty value.
            Password.Text = "";
            FilterPhoneInitial.Text = cfg.FilterPhoneInitial;
            // Selects the item whose text matches the stored format exactly.
            PhoneFormat.SelectedIndex = PhoneFormat.FindStringExact(cfg.PhoneFormat);
            if (string.IsNullOrEmpty(cfg.Password) == false)
            {
                Password.Text = cfg.Password.DecryptRSA("");
            }
            IsSaveOnlyHasPhone.Checked = cfg.IsSaveOnlyHasPhone;
            IntervalListMin.Text = cfg.IntervalListMin.ToString();
            IntervalListMax.Text = cfg.IntervalListMax.ToString();
            IntervalNextPageMin.Text = cfg.IntervalNextPageMin.ToString();
            IntervalNextPageMax.Text = cfg.IntervalNextPageMax.ToString();
            IntervalDetailMin.Text = cfg.IntervalDetailMin.ToString();
            IntervalDetailMax.Text = cfg.IntervalDetailMax.ToString();
            FilterUrls.Text = cfg.FilterUrls;
        }
        public void TranslateForm()
        {
            // Every text below is read from the current translation set, so calling this again
            // relabels the form.
            var ct = BaseConfig<FormTranslations>.Current;
            Text = ct.Options;
            TabOptions.Text = ct.Options;
            TabFilters.Text = ct.Filters;
            LblLogin.Text = ct.Login;
            LblUsername.Text = ct.Username;
            LblPassword.Text = ct.Password;
            LblOptions.Text = ct.Options;
            IsSaveOnlyHasPhone.Text = ct.IsSaveOnlyHasPhone;
            LblInterval.Text = ct.Interval;
            LblIntervalList.Text = ct.GetList;
            LblIntervalNextPage.Text = ct.NextPage;
            LblIntervalDetail.Text = ct.GetDetail;
            LblSecond1.Text = ct.Seconds;
            LblSecond2.Text = ct.Seconds;
            LblSecond3.Text = ct.Seconds;
            LblFilterUrls.Text = ct.FilterBlockedUrls;
            BtnReset.Text = ct.ResetDefault;
        }
        public void SetFilterPhoneInitial()
        {
            string text = "";            
            try
            {
                // Strips one fixed string from the input and saves the result in Session.Config.
                // Assigning the text may raise TextChanged again, but the second pass finds
                // nothing left to strip.
                FilterPhoneInitial.Text = FilterPhoneInitial.Text.Replace("ࠅ", "");
                Session.Config.FilterPhoneInitial = FilterPhoneInitial.Text;                
                if (string.IsNullOrEmpty(PhoneFormat.Text) == false && string.IsNullOrEmpty(FilterPhoneInitial.Text) == false)
                {
                    // The prefix is the part of the phone format that GetBetween picks out between
                    // two marker strings.
                    string prefix = PhoneFormat.Text.GetBetween("蹃", "葭");
                    if (string.IsNullOrEmpty(FilterPhoneInitial.Text) == false)
                    {
                        // For example, two initials joined by the separator become two entries.
                        // Each entry is the prefix, then the initial, then a fixed suffix, and the
                        // entries are joined with another separator.
                        var initials = FilterPhoneInitial.Text.Split("圗", StringSplitOptions.None);
                        var lst = new List<string>();
                        foreach (var item in initials)
                        {
                            lst.Add(prefix + item + "澃澃");
                        }
                        text = string.Join("㥕㥙", lst);
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the exception is logged and text stays empty, so the preview shows
                // only the trailing translated label.
                App.Debug("" + ex.Message, "윾윉윉윔윉");
            }
            FilterPhoneInitialInfo.Text = text + "ꠞꠐ" + BaseConfig<FormTranslations>.Current.PhoneInitial;
        }
        protected override void Dispose(bool disposing)
        {
            // Frees the designer's component container only during explicit disposal, not during
            // finalization.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
