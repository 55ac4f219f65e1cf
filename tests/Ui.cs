using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Obsalin;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DothiNet.Tests
{
    // Starts the program's windows the way Program does, and reads their controls.
    static class Ui
    {
        public static FrmMenu Start(AppSession session)
        {
            File.Delete(Program.SessionFile(session.Code));
            return Start(session.Code, session);
        }

        // Saves nothing first: the program loads the session saved under that code.
        public static FrmMenu Start(string code, AppSession unsaved = null)
        {
            var menu = new FrmMenu(unsaved ?? Program.LoadSession(code));
            menu.Show();
            Pump(() => menu.Tool.Visible);
            return menu;
        }

        public static AppSession NewSession() => new AppSession("test-" + Guid.NewGuid().ToString("N"), "Test", new AppSettings());

        public static T Get<T>(object form, string name)
        {
            for (var type = form.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null) return (T)field.GetValue(form);
            }
            throw new MissingFieldException(form.GetType().Name, name);
        }

        // Runs the message loop until the condition holds; fails after the timeout.
        public static void Pump(Func<bool> until, int timeout = 20000)
        {
            var clock = Stopwatch.StartNew();
            while (!until())
            {
                Assert.True(clock.ElapsedMilliseconds < timeout, "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        // The task's result, with the message loop running meanwhile (its continuations run on the UI thread).
        public static T Wait<T>(System.Threading.Tasks.Task<T> task)
        {
            Pump(() => task.IsCompleted);
            return task.Result;
        }

        // Runs the action on the dialog of that type once it shows (a modal dialog blocks the caller).
        public static void WhenShown<T>(Action<T> action) where T : Form
        {
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.OfType<T>().FirstOrDefault(x => x.Visible);
                if (form == null) return;
                timer.Dispose();
                action(form);
            };
            timer.Start();
        }

        public static void Click(object form, string button) => Get<Button>(form, button).PerformClick();
    }
}
