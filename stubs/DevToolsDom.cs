// Stand-in for WebView2.DevTools.Dom, which is not served here: XPath queries over the HTML open in
// the (stand-in) WebView2, with HtmlAgilityPack. An invalid XPath throws, as a browser's does.
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using HtmlAgilityPack;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;

namespace WebView2.DevTools.Dom
{
    public class WaitForSelectorOptions
    {
        public bool Visible { get; set; }
        public int Timeout { get; set; } = 30000;
    }

    public static class DevToolsContextExtensions
    {
        public static Task<WebView2DevToolsContext> CreateDevToolsContextAsync(this CoreWebView2 core) => Task.FromResult(new WebView2DevToolsContext(core));
    }

    public class WebView2DevToolsContext
    {
        readonly CoreWebView2 core;
        internal WebView2DevToolsContext(CoreWebView2 core) { this.core = core; }

        // Waits for the open page to hold a node at that XPath; throws a TimeoutException when it does not in time.
        public async Task<HtmlElement> WaitForXPathAsync(string xpath, WaitForSelectorOptions options = null)
        {
            options = options ?? new WaitForSelectorOptions();
            var clock = Stopwatch.StartNew();
            while (true)
            {
                var page = new HtmlDocument();
                page.LoadHtml(JsonConvert.DeserializeObject<string>(await core.ExecuteScriptAsync("document.documentElement.outerHTML")));
                var node = page.DocumentNode.SelectSingleNode(xpath);
                if (node != null && (!options.Visible || !node.AncestorsAndSelf().Any(n => n.GetAttributeValue("style", "").Replace(" ", "").Contains("display:none"))))
                    return new HtmlElement(node);
                if (clock.ElapsedMilliseconds > options.Timeout) throw new TimeoutException($"Waiting for XPath '{xpath}' failed: timeout {options.Timeout}ms exceeded");
                await Task.Delay(100);
            }
        }
    }

    public class HtmlElement
    {
        internal readonly HtmlNode Node;
        internal HtmlElement(HtmlNode node) { Node = node; }

        public Task<HtmlElement[]> XPathAsync(string xpath) =>
            Task.FromResult((Node.SelectNodes(xpath)?.Select(n => new HtmlElement(n)) ?? Enumerable.Empty<HtmlElement>()).ToArray());

        // Runs only "(node) => node.innerText" on the element given as its argument.
        public Task<T> EvaluateFunctionAsync<T>(string script, params object[] args)
        {
            if (script.Replace(" ", "") != "(node)=>node.innerText" || !(args.FirstOrDefault() is HtmlElement element))
                throw new NotSupportedException("This stand-in runs no function but (node) => node.innerText on an element");
            return Task.FromResult((T)(object)HtmlEntity.DeEntitize(element.Node.InnerText).Trim());
        }
    }
}
