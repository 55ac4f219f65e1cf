// Stand-in for Microsoft.Web.WebView2: the real control needs the Edge runtime, which this machine
// lacks. It loads a page's HTML over HTTP(S) or from a file URL (no scripts, no subresources) and
// shows its text; the address box stands in for the user's own browsing in a real browser.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;

namespace Microsoft.Web.WebView2.Core
{
    public enum CoreWebView2WebResourceContext { All, Document }

    public class CoreWebView2NavigationCompletedEventArgs : EventArgs
    {
        public bool IsSuccess { get; internal set; }
    }

    public class CoreWebView2WebResourceRequest
    {
        public string Uri { get; internal set; }
    }

    public class CoreWebView2WebResourceResponse
    {
        public int StatusCode { get; internal set; }
        public string ReasonPhrase { get; internal set; }
    }

    public class CoreWebView2WebResourceRequestedEventArgs : EventArgs
    {
        public CoreWebView2WebResourceRequest Request { get; internal set; }
        public CoreWebView2WebResourceContext ResourceContext { get; internal set; }
        public CoreWebView2WebResourceResponse Response { get; set; }
    }

    public class CoreWebView2Environment
    {
        /// <summary>
        /// Real WebView2 builds the response from the given content stream and headers; this stub
        /// ignores both and keeps only the status code and reason phrase.
        /// </summary>
        public CoreWebView2WebResourceResponse CreateWebResourceResponse(Stream content, int statusCode, string reasonPhrase, string headers) =>
            new CoreWebView2WebResourceResponse { StatusCode = statusCode, ReasonPhrase = reasonPhrase };
    }

    public class CoreWebView2
    {
        const string OuterHtml = "document.documentElement.outerHTML";
        readonly List<KeyValuePair<Regex, CoreWebView2WebResourceContext>> filters = new List<KeyValuePair<Regex, CoreWebView2WebResourceContext>>();
        readonly Action<string> show;
        string html = "";

        internal CoreWebView2(Action<string> show) { this.show = show; }

        public CoreWebView2Environment Environment { get; } = new CoreWebView2Environment();

        public string Source { get; private set; } = "about:blank";

        public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;

        public event EventHandler<CoreWebView2WebResourceRequestedEventArgs> WebResourceRequested;

        public void AddWebResourceRequestedFilter(string uri, CoreWebView2WebResourceContext context) =>
            filters.Add(new KeyValuePair<Regex, CoreWebView2WebResourceContext>(new Regex("^" + Regex.Escape(uri).Replace(@"\*", ".*") + "$"), context));

        public async void Navigate(string uri)
        {
            Source = uri;
            var request = new CoreWebView2WebResourceRequestedEventArgs { Request = new CoreWebView2WebResourceRequest { Uri = uri }, ResourceContext = CoreWebView2WebResourceContext.Document };
            if (filters.Any(f => (f.Value == CoreWebView2WebResourceContext.All || f.Value == CoreWebView2WebResourceContext.Document) && f.Key.IsMatch(uri)))
                WebResourceRequested?.Invoke(this, request);
            string loaded = null, text;
            // Unlike real WebView2, which serves a response set by a WebResourceRequested handler
            // as the page, this stub only shows its status, reason and URI, and leaves the page
            // HTML empty.
            if (request.Response != null) text = $"{request.Response.StatusCode} {request.Response.ReasonPhrase}: {uri}";
            else
            {
                try
                {
                    using (var client = new WebClient { Encoding = Encoding.UTF8 }) loaded = await client.DownloadStringTaskAsync(uri);
                    var page = new HtmlAgilityPack.HtmlDocument();
                    page.LoadHtml(loaded);
                    text = HtmlAgilityPack.HtmlEntity.DeEntitize(Regex.Replace(page.DocumentNode.InnerText, @"\s*\n\s*", "\r\n").Trim());
                }
                catch (Exception e) { text = e.Message; }
            }
            html = loaded ?? "";
            show(text);
            NavigationCompleted?.Invoke(this, new CoreWebView2NavigationCompletedEventArgs { IsSuccess = loaded != null });
        }

        // Answers only the script that reads the open page's HTML, as a JSON string.
        public Task<string> ExecuteScriptAsync(string script)
        {
            if (script != OuterHtml) throw new NotSupportedException("This stand-in runs no script but " + OuterHtml);
            return Task.FromResult(JsonConvert.SerializeObject(html));
        }
    }
}

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : Control
    {
        readonly TextBox address = new TextBox { Dock = DockStyle.Top };
        readonly TextBox page = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both };

        public WebView2()
        {
            // Real WebView2 leaves CoreWebView2 null until EnsureCoreWebView2Async completes; this
            // stub creates it in the constructor, so it can be used at once.
            CoreWebView2 = new CoreWebView2(text => { address.Text = CoreWebView2.Source; page.Text = text; });
            address.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) CoreWebView2.Navigate(address.Text.Trim()); };
            Controls.Add(page);
            Controls.Add(address);
        }

        public CoreWebView2 CoreWebView2 { get; }
    }
}
