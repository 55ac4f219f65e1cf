/*
 * Keeps two separate collections: Items holds the scraped listings shown as thumbnails, each with
 * its ListViewItems in Tag, and Datas holds the collected leads. The Contains methods copy the
 * Tags under a lock on Items, then check whether a listing is already present so that callers can
 * skip duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Manina.Windows.Forms;

namespace Obsalin
{
    // The scraped listings (Items, their fields in each Tag) and the collected leads (Datas).
    public class ResultView : ImageListView
    {
        public AppSession Session { get; set; }
        public List<Lead> Datas { get; set; } = new List<Lead>();
        /// <summary>
        /// The page counters are stored as strings, each starting at "0".
        /// </summary>
        public string TotalResults { get; set; } = "0";
        public string TotalPage { get; set; } = "0";
        public string ItemPerPage { get; set; } = "0";
        public string Page { get; set; } = "0";
        public string PageSizeScrape { get; set; } = "0";
        public string Type { get; set; } = "";
        public string Category { get; set; } = "";

        public void AddData(Lead lead)
        {
            lock (Datas) Datas.Add(lead);
        }

        /// <summary>
        /// Reads the session's stop flag; Session must be set before this is called, or it throws.
        /// </summary>
        public bool CheckCancel() => Session.IsStopScroll;

        public bool ContainsPicture1(string src) => Listings().Any(x => x.Pic1 == src);

        public bool ContainsAll(string src, string url) => Listings().Any(x => x.Pic1 == src && x.Hyperlink == url);

        public bool ContainsAll1(string url, string id, string propertyType, string adtype, string category) =>
            Listings().Any(x => x.Hyperlink == url && x.UniqueNum == id && x.Category == adtype);

        List<ListViewItems> Listings()
        {
            lock (Items) return Items.Select(x => x.Tag as ListViewItems).Where(x => x != null).ToList();
        }

        public void UpdateLayout()
        {
            // Refresh paints synchronously, so a call from a worker thread is passed to the UI
            // thread with Invoke, which blocks until the repaint is done.
            if (InvokeRequired) Invoke(new MethodInvoker(Refresh));
            else Refresh();
        }

        public void Translate()
        {
            Text = BaseConfig<FormTranslations>.Current.Results;
            Invalidate();
        }
    }
}
