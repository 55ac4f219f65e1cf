using System.Drawing;
using System.IO;
using Newtonsoft.Json;
using Sunny.UI;
using WebView2.DevTools.Dom;

namespace Obsalin
{
    // The base of a tool window: its session, browser, results and log.
    public class FrmWithCallBack : UIForm
    {
        protected AppSession Session;
        protected FrmMenu FrmMenu;
        protected BrowserView Browser;
        protected WebView2DevToolsContext Driver;
        protected HtmlCallBack CallBack_GetHTML;
        protected internal ResultView Result;
        protected LogView Log;

        protected string Account => Session.Code;
        protected string ToolName => Session.Name;

        // Saves the session, with its results and logs, to its file in the user's application data.
        public void SaveSession(bool addLog)
        {
            Session.SetData(Result.Datas, Log.Datas);
            var file = Program.SessionFile(Session.Code);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonConvert.SerializeObject(Session, Formatting.Indented));
            if (addLog) Log.AddData(ToolName, string.Format(BaseConfig<FormTranslations>.Current.SessionSaved, file), "Info", true, "");
        }

        // The translated text whose FormTranslations property has that name.
        public string STT(string name) => typeof(FormTranslations).GetProperty(name)?.GetValue(BaseConfig<FormTranslations>.Current) as string ?? name;

        public bool Max(bool a, bool b, bool c, bool d) => a || b || c || d;

        // True, after disposing the image and updating the view, once count has reached the session's target.
        public bool PauseIf(int count, string kind, ResultView view, Image image)
        {
            if (count < Session.TargetLimit) return false;
            image?.Dispose();
            view.UpdateLayout();
            return true;
        }
    }
}
