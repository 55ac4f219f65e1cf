/*
 * Checks that the other-options dialog saves its values with the session, that its URL filter
 * stops browser navigation, that Reset restores the defaults and that OK with an empty interval
 * keeps the dialog open. The dialog is modal, so its steps are queued with WhenShown before the
 * click that opens it. The session is then restarted from its saved code and finally reloaded from
 * disk to read the stored config.
 */
using System.IO;
using System.Windows.Forms;
using Obsalin;
using Xunit;

namespace DothiNet.Tests
{
    public class SettingsTests
    {
        static string Text(Form dialog, string name) => Ui.Get<Control>(dialog, name).Text;

        static void Set(Form dialog, string name, string text) => Ui.Get<Control>(dialog, name).Text = text;

        [Fact]
        public void OtherOptionsSavesAcrossRunsResetsAndStaysOpenOnAnEmptyInterval()
        {
            var session = Ui.NewSession();
            var menu = Ui.Start(session);
            Ui.WhenShown<FrmDothiNetSetting>(dialog =>
            {
                Set(dialog, "Username", "alice");
                Set(dialog, "Password", "s3cret");
                Set(dialog, "IntervalListMin", "2");
                Set(dialog, "IntervalDetailMax", "9");
                Set(dialog, "FilterUrls", "blocked\\.html$");
                Ui.Click(dialog, "btnOK");
            });
            Ui.Click(menu.Tool, "BtnOtherOptions");
            var browser = Ui.Get<BrowserView>(menu.Tool, "Browser");
            // The same file loads first; once renamed to end in .blocked.html, its URL matches the
            // saved filter pattern and the navigation reports failure.
            var page = Path.GetTempFileName();
            File.WriteAllText(page, "<html><body>page</body></html>");
            Assert.True(Ui.Wait(browser.NavigateAndWaitAsync(new System.Uri(page).AbsoluteUri, 5000)));
            File.Move(page, page + ".blocked.html");
            Assert.False(Ui.Wait(browser.NavigateAndWaitAsync(new System.Uri(page + ".blocked.html").AbsoluteUri, 5000)));
            menu.Close();

            menu = Ui.Start(session.Code);
            string[] shown = null, reset = null;
            var stayedOpen = false;
            Ui.WhenShown<FrmDothiNetSetting>(dialog =>
            {
                // The first session's values show again after the restart from the saved code.
                shown = new[] { Text(dialog, "Username"), Text(dialog, "Password"), Text(dialog, "IntervalListMin"), Text(dialog, "IntervalDetailMax") };
                Ui.Click(dialog, "BtnReset");
                reset = new[] { Text(dialog, "Username"), Text(dialog, "Password"), Text(dialog, "IntervalListMin"), Text(dialog, "FilterUrls") };
                Set(dialog, "Username", "bob");
                // An empty IntervalListMax makes OK leave DialogResult at None, so the dialog
                // stays open for the retry with 7.
                Set(dialog, "IntervalListMax", "");
                Ui.Click(dialog, "btnOK");
                stayedOpen = ((Form)dialog).DialogResult == DialogResult.None;
                Set(dialog, "IntervalListMax", "7");
                Ui.Click(dialog, "btnOK");
            });
            Ui.Click(menu.Tool, "BtnOtherOptions");
            menu.Close();
            Assert.Equal(new[] { "alice", "s3cret", "2", "9" }, shown);
            Assert.True(stayedOpen);
            var defaults = new AppSettings();
            // Reset puts back each default, with Password emptied rather than kept.
            Assert.Equal(new[] { defaults.Username, "", defaults.IntervalListMin.ToString(), defaults.FilterUrls }, reset);

            var saved = Program.LoadSession(session.Code).Config;
            Assert.Equal("bob", saved.Username);
            Assert.Equal(defaults.IntervalListMin, saved.IntervalListMin);
            Assert.Equal(7, saved.IntervalListMax);
        }
    }
}
