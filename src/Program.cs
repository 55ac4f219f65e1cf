/*
 * Starts the app with the session saved under one fixed code. The session is read from a JSON file
 * in the roaming application data folder, or built fresh with default settings when that file does
 * not exist.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace Obsalin
{
    static class Program
    {
        const string Code = "DothiNet";

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new FrmMenu(LoadSession(Code)));
        }

        // The session saved under that code, or a new one.
        public static AppSession LoadSession(string code)
        {
            var file = SessionFile(code);
            return File.Exists(file) ? JsonConvert.DeserializeObject<AppSession>(File.ReadAllText(file)) : new AppSession(code, code, new AppSettings());
        }

        /// <summary>
        /// For example, the code DothiNet gives %AppData%\Obsalin\DothiNet.json.
        /// </summary>
        public static string SessionFile(string code) => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Obsalin", code + ".json");
    }
}
