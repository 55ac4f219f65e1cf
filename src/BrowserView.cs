using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Obsalin
{
    // The tool's browser: a WebView2 that refuses the requests matching the blocked URLs.
    public class BrowserView : UserControl
    {
        Regex[] BlockedUrls = new Regex[0];

        public BrowserView()
        {
            Controls.Add(WebView);
            WebView.CoreWebView2.WebResourceRequested += (s, e) =>
            {
                if (BlockedUrls.Any(x => x.IsMatch(e.Request.Uri)))
                    e.Response = WebView.CoreWebView2.Environment.CreateWebResourceResponse(null, 403, "Blocked", "");
            };
        }

        public Microsoft.Web.WebView2.WinForms.WebView2 WebView { get; } = new Microsoft.Web.WebView2.WinForms.WebView2 { Dock = DockStyle.Fill };

        // Each pattern is a regular expression; a request whose URL matches one is refused.
        public void InitFilterUrl(string[] patterns, CoreWebView2WebResourceContext context)
        {
            BlockedUrls = patterns.Select(x => x.Trim()).Where(x => x != "").Select(x => new Regex(x, RegexOptions.IgnoreCase)).ToArray();
            WebView.CoreWebView2.AddWebResourceRequestedFilter("*", context);
        }

        // Navigates and waits for the page to load, at most timeout ms; true when it loaded.
        public async Task<bool> NavigateAndWaitAsync(string url, int timeout)
        {
            var loaded = new TaskCompletionSource<bool>();
            System.EventHandler<CoreWebView2NavigationCompletedEventArgs> completed = (s, e) => loaded.TrySetResult(e.IsSuccess);
            WebView.CoreWebView2.NavigationCompleted += completed;
            WebView.CoreWebView2.Navigate(url);
            var done = await Task.WhenAny(loaded.Task, Task.Delay(timeout)) == loaded.Task;
            WebView.CoreWebView2.NavigationCompleted -= completed;
            return done && loaded.Task.Result;
        }
    }
}
