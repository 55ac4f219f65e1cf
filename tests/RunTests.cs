/*
 * Drives whole runs of the tool over sessions whose targets are local HTML files, clicking
 * BtnProses through Ui and reading controls by reflection. Each run test pumps messages until the
 * log shows the entry that ends the run, then checks the controls and the session reloaded from
 * disk. A last test checks FormatPhone on worked numbers.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using Obsalin;
using Obsalin.Shared;
using Xunit;

namespace DothiNet.Tests
{
    // Start, Stop and the resume at start, over two saved targets written for the purpose.
    public class RunTests
    {
        /// <summary>
        /// File names carry the session code, so tests keep their pages apart; each target's Name
        /// and ExtId are the file stem, and its Url is the file URL.
        /// </summary>
        static AppSession WithTargets()
        {
            var session = Ui.NewSession();
            foreach (var name in new[] { "one", "two" })
            {
                var file = Path.Combine(Path.GetTempPath(), session.Code + "-" + name + ".html");
                File.WriteAllText(file, $"<html><body><h1>{name}</h1></body></html>");
                session.Targets.Add(new LeadTarget { Url = new Uri(file).AbsoluteUri, Name = name, ExtId = name });
            }
            return session;
        }

        // The run opens the first target, then ends where GetDetail takes its hidden XPath; its catch logs that
        // and ends the run as Stop does.
        static void AssertRunEndedAtTheFirstTarget(FrmDothiNet tool, AppSession session)
        {
            var log = Ui.Get<LogView>(tool, "Log");
            // Pumps messages until a log entry with this category appears, failing after Pump's
            // default of 20 seconds.
            Ui.Pump(() => log.Datas.Any(x => x.Category == "ﺮﻣﺮﻧ"));
            Assert.Equal(session.Targets[0].Url, Ui.Get<BrowserView>(tool, "Browser").WebView.CoreWebView2.Source);
            Assert.False(Ui.Get<ProgressBar>(tool, "Progres").Visible);
            Assert.Equal(BaseConfig<FormTranslations>.Current.Start, Ui.Get<Button>(tool, "BtnProses").Text);
            Assert.Contains(Program.LoadSession(session.Code).Logs, x => x.Category == "ﺮﻣﺮﻧ");
        }

        [Fact]
        public void StartRunsOverTheTargetsAndAnErrorOrStopEnablesTheInputsAndSavesTheSession()
        {
            var session = WithTargets();
            var menu = Ui.Start(session);
            var inputs = new[] { "Category", "LimitResults", "BtnOtherOptions" }.Select(x => Ui.Get<Control>(menu.Tool, x)).ToArray();
            Ui.Click(menu.Tool, "BtnProses");
            // Checked straight after the click, with no pumping, so the inputs must already be
            // disabled as the run starts.
            Assert.All(inputs, x => Assert.False(x.Enabled));
            AssertRunEndedAtTheFirstTarget(menu.Tool, session);
            Assert.All(inputs, x => Assert.True(x.Enabled));

            // A second Start begins a new run; the third click, made while the button reads Stop,
            // stops it.
            Ui.Click(menu.Tool, "BtnProses");
            Assert.Equal(BaseConfig<FormTranslations>.Current.Stop, Ui.Get<Button>(menu.Tool, "BtnProses").Text);
            Ui.Click(menu.Tool, "BtnProses");
            Assert.All(inputs, x => Assert.True(x.Enabled));
            Assert.False(Ui.Get<ProgressBar>(menu.Tool, "Progres").Visible);
            Assert.Equal(BaseConfig<FormTranslations>.Current.Start, Ui.Get<Button>(menu.Tool, "BtnProses").Text);
            var saved = Program.LoadSession(session.Code);
            Assert.Equal(2, saved.Targets.Count);
            menu.Close();
        }

        [Fact]
        public void SessionSavedWhileRunningResumesAtStart()
        {
            var session = WithTargets();
            // A session last saved mid-run carries the start command as its LastProcess; loading
            // it by code makes the tool start the run with no click.
            session.LastProcess = Obsalin.Properties.Resources.CommandStart;
            File.WriteAllText(Program.SessionFile(session.Code), JsonConvert.SerializeObject(session));
            var menu = Ui.Start(session.Code);
            AssertRunEndedAtTheFirstTarget(menu.Tool, session);
            menu.Close();
        }

        [Fact]
        public void FormatPhoneKeepsDigitsWithAnInitialAndPutsTheDialingCodeForALeadingZero()
        {
            // Spaces and dashes are dropped; a number is kept only if it starts with a prefix from
            // the comma list, an empty list accepts any, and a dialing code such as (+84) xxx
            // replaces the leading zero, so 0912345678 becomes +84912345678.
            Assert.Equal("0912345678", "0912 345-678".FormatPhone("", "09,08"));
            Assert.Equal("", "0712345678".FormatPhone("", "09,08"));
            Assert.Equal("0712345678", "0712345678".FormatPhone("", ""));
            Assert.Equal("+84912345678", "0912345678".FormatPhone("(+84) xxx", "09"));
        }
    }
}
