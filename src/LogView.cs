using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Obsalin
{
    // The tool's log: every entry is kept in Datas and shown as a row.
    public class LogView : ListView
    {
        public LogView()
        {
            View = View.Details;
            FullRowSelect = true;
            Columns.Add("", 140);
            Columns.Add("", 100);
            Columns.Add("", 800);
        }

        public List<Log> Datas { get; set; } = new List<Log>();

        // May be called from any thread.
        public void AddData(string tool, string message, string category, bool addToDebug, string detail)
        {
            var log = new Log { Time = DateTime.Now, Tool = tool, Message = message, Category = category, Detail = detail };
            lock (Datas) Datas.Add(log);
            if (addToDebug) App.Debug(message, category);
            // Locked: until its handle exists, rows are added on the calling thread, which may be any.
            MethodInvoker show = () => { lock (Items) EnsureVisible(Items.Add(new ListViewItem(new[] { log.Time.ToString("HH:mm:ss"), category, message })).Index); };
            if (IsHandleCreated) BeginInvoke(show);
            else show();
        }

        public void Translate()
        {
            var tr = BaseConfig<FormTranslations>.Current;
            Columns[0].Text = tr.Time;
            Columns[1].Text = tr.Category;
            Columns[2].Text = tr.Message;
        }
    }
}
