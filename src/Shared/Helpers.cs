using System;
using System.Drawing;
using System.IO;
using System.Net;

namespace Obsalin.Shared
{
    public static class StringHasher
    {
        // The hash the C# compiler gives a string switch: FNV-1a over the UTF-16 chars.
        public static uint ComputeStringHash(string text)
        {
            uint hash = 2166136261u;
            if (text != null)
            {
                foreach (char c in text) hash = (c ^ hash) * 16777619u;
            }
            return hash;
        }
    }

    public class RandomGenerator
    {
        static readonly Random Random = new Random();

        // A number from min to max, both included.
        public int RandomNumber(int min, int max)
        {
            lock (Random) return Random.Next(min, max + 1);
        }
    }

    public static class HttpHelper
    {
        // The image at an HTTP(S) or file URL.
        public static Image LoadImage(string url)
        {
            using (var client = new WebClient()) return Image.FromStream(new MemoryStream(client.DownloadData(url)));
        }
    }

    public static class WaitingFrms
    {
        // Shows the seconds left on the tool's Waiting label, counted down by its TimerWaiting.
        public static void ShowWaitingForm(FrmDothiNet form, int seconds)
        {
            form.Waiting.Text = seconds.ToString();
            form.Waiting.Visible = true;
            form.TimerWaiting.Start();
        }
    }
}
