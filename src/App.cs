/*
 * Holds app-wide state: the forms to translate again, a console logger that prefixes each message
 * with its category, and one shared default instance for each configuration type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Obsalin
{
    public static class App
    {
        // The forms to translate again when the language changes.
        public static List<Form> TranslateForms { get; } = new List<Form>();

        public static void Debug(string message, string category) => Console.WriteLine($"[{category}] {message}");
    }

    public static class BaseConfig<T> where T : new()
    {
        public static T Current { get; } = new T();
    }
}
