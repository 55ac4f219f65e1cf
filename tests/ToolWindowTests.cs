/*
 * Opens the tool window for a new session and checks that each listed label, button and tab shows
 * its text from the current translations, and that Continue starts hidden.
 */
using System.Windows.Forms;
using Obsalin;
using Xunit;

namespace DothiNet.Tests
{
    public class ToolWindowTests
    {
        [Fact]
        public void NewSessionOpensTranslatedToolWindowWithoutContinue()
        {
            var menu = Ui.Start(Ui.NewSession());
            var tool = menu.Tool;
            var tr = BaseConfig<FormTranslations>.Current;
            var texts = new[]
            {
                ("LblCategory", tr.Category), ("LblLimitResults", tr.LimitResults), ("LblData", tr.Data), ("LblSaveToList", tr.SaveToList),
                ("LblOptions", tr.Options), ("IsDebug", tr.IsDebug), ("IsLoadImages", tr.IsLoadImages), ("BtnProses", tr.Start),
                ("BtnContinue", tr.Continue), ("BtnExportToExcel", tr.ExportToExcel), ("BtnOtherOptions", tr.OtherOptions),
                ("BtnActions", tr.Actions), ("TabProcess", tr.Process), ("TabResult", tr.Results), ("TabLogs", tr.Logs),
            };
            // Controls are read from the window's fields by name through reflection, so renaming a
            // field breaks this list.
            foreach (var (name, text) in texts) Assert.Equal(text, Ui.Get<Control>(tool, name).Text);
            Assert.False(Ui.Get<Button>(tool, "BtnContinue").Visible);
            menu.Close();
        }
    }
}
