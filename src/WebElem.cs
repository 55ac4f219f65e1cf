/*
 * Reads the live page's HTML by running a script in the browser, then parses that copy with
 * AngleSharp into wrappers that carry the page URL to every element. GetHTMLNow must run before
 * ParseHTML, which otherwise parses the empty string that Html starts with.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AngleSharp.Dom;
using AngleSharp.Html.Parser;
using Newtonsoft.Json;

namespace Obsalin
{
    // Reads the page open in the browser and parses it.
    public class HtmlCallBack
    {
        readonly BrowserView Browser;
        string Html = "";
        string Url = "";

        public HtmlCallBack(BrowserView browser) { Browser = browser; }

        public async Task<string> GetHTMLNow()
        {
            var core = Browser.WebView.CoreWebView2;
            // Url is read before the script runs, so Url and Html match only if no navigation
            // happens in between.
            Url = core.Source;
            // ExecuteScriptAsync returns the script's value as JSON, so the HTML arrives as a
            // quoted, escaped string that must be deserialized; a null result becomes "".
            Html = JsonConvert.DeserializeObject<string>(await core.ExecuteScriptAsync("document.documentElement.outerHTML")) ?? "";
            return Html;
        }

        // The HTML that GetHTMLNow read last.
        public WebDoc ParseHTML() => new WebDoc(new HtmlParser().ParseDocument(Html), Url);
    }

    public class WebDoc
    {
        readonly IDocument Document;

        public WebDoc(IDocument document, string url)
        {
            Document = document;
            Url = url;
        }

        public string Url { get; }
        public IEnumerable<WebElem> All => Document.All.Select(x => new WebElem(x, Url));
        public IEnumerable<WebElem> Scripts => Document.Scripts.Select(x => new WebElem(x, Url));
    }

    public class WebElem
    {
        readonly IElement Element;
        readonly string BaseUrl;

        public WebElem(IElement element, string baseUrl)
        {
            Element = element;
            BaseUrl = baseUrl;
        }

        // The element's descendants; Filter takes the element itself too.
        public IEnumerable<WebElem> All => Element.QuerySelectorAll("*").Select(x => new WebElem(x, BaseUrl));
        public IEnumerable<WebElem> Children => Element.Children.Select(x => new WebElem(x, BaseUrl));
        public IEnumerable<WebElem> Filter(Func<WebElem, bool> match) => new[] { this }.Concat(All).Where(match);
        public bool HasAttr(string name) => Element.HasAttribute(name);
        /// <summary>
        /// Unlike the one-argument overload, this compares the attribute value exactly and
        /// case-sensitively.
        /// </summary>
        public bool HasAttr(string name, string value) => Element.GetAttribute(name) == value;
        public string GetAttribute(string name) => Element.GetAttribute(name);
        public INamedNodeMap Attributes => Element.Attributes;
        public string TextContent => Element.TextContent ?? "";
        public string InnerHtml => Element.InnerHtml;
        public string ClassName => Element.ClassName ?? "";
        public string Href => Element.HasAttribute("href") ? new Uri(new Uri(BaseUrl), Element.GetAttribute("href")).AbsoluteUri : "";
        public bool IsImage => Element.LocalName == "img";
        public bool IsH1 => Element.LocalName == "h1";
        public bool IsH2 => Element.LocalName == "h2";
        public bool IsDt => Element.LocalName == "dt";
        public bool IsDd => Element.LocalName == "dd";
    }

    public static class WebElemExtensions
    {
        public static IEnumerable<WebElem> Filter(this IEnumerable<WebElem> elements, Func<WebElem, bool> match) => elements.Where(match);
    }
}
