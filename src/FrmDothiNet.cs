/*
 * Scrapes real-estate listing pages into the shared Result image list and writes each listing's
 * fields to the shared Log. GetList handles a search-results page: it awaits the page HTML from
 * CallBack_GetHTML, parses it, stores the page metadata from a JSON attribute on Result, then
 * walks the listing cards on two parallel workers. GetListingDetail handles a single listing page:
 * it adds one item per distinct slider image, merging fields from a label/value list and a JSON
 * object read out of a page script. Both read the limit from LimitResults and the image option
 * from IsLoadImages, and both end by enabling BtnContinue. TranslateForm applies the current
 * FormTranslations to the visible labels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Threading.Tasks;
using Sunny.UI;
using Newtonsoft.Json;
using Manina.Windows.Forms;
using System.Runtime.InteropServices;
using AngleSharp.Dom;
using Mapster;
using AngleSharp.Text;
using Obsalin.Shared;

namespace Obsalin
{
    public partial class FrmDothiNet : FrmWithCallBack
    {
        /// <summary>
        /// Maps a category label to its id. The hash picks a candidate case and the equality check
        /// then confirms the exact label, because different strings can share a hash. Any label
        /// that matches no case returns the initial value of CategoryId.
        /// </summary>
        string GetCategoryId(string Category)
        {
            var CategoryId = "";
            switch (StringHasher.ComputeStringHash(Category))
            {
                case 247637704u:
                    if (Category == Module1.SERT("朕朾朹杶朢朾朣枼杶朠晕朸杶朦朾枤朸朱", 621635414)) CategoryId = Module1.SERT("␊␁␆⑄␝␁␜␌⑄␟␈␇⑄␙␁␆␇␎⑇␁␝␄", 1649812585);
                    break;
                case 664772170u:
                    if (Category == Module1.SERT("", 656858565)) CategoryId = Module1.SERT("ሹሺስቶሰሳሴቶስሳሺቶሣሮሴስሼትሳሯሶ", 1787236955);
                    break;
                case 1325731694u:
                    if (Category == Module1.SERT("", 845564433)) CategoryId = Module1.SERT("", 1136997813);
                    break;
                case 1509300812u:
                    if (Category == Module1.SERT("樧樌樋橄樐樌樑檎橄樏樌樋橈橄樊樌檄橄樜比璻樊樃橈橄歵瓁樐", 132541028)) CategoryId = Module1.SERT("", 164942881);
                    break;
                case 1675219294u:
                    if (Category == Module1.SERT("ὗὼύἴὠὼὡ῾ἴὸύƵώἴὶƱὠἴḅǍὺέἴὧƷὺἴ\u1F7Fὼ\u1FF5ί", 780148500)) CategoryId = Module1.SERT("", 1128213661);
                    break;
                case 1735455785u:
                    if (Category == Module1.SERT("蔓蔸蔿蕰蔤蔸蔥薺蕰蔳鮽蔱蕰蔸薰蔾蔷蕼蕰蔻蔹蕰鮁蔤", 2118485328)) CategoryId = Module1.SERT("", 1867688825);
                    break;
                case 2055607643u:
                    if (Category == Module1.SERT("", 1719745124)) CategoryId = Module1.SERT("", 1633142297);
                    break;
                case 2129484215u:
                    if (Category == Module1.SERT("쇜셿쇰솾쇽삝쇰솾쇶\uDF47솾쇽쇶쇫쇰쇹솾쇽쀮", 1306378654)) CategoryId = Module1.SERT("", 469914234);
                    break;
                case 2164287086u:
                    if (Category == Module1.SERT("衔衿衸蠷衣衿衢製蠷衴褔衹蠷衿雎蠷衴衿衢衹衰蠷衴覧蠷衔衿衸蠷衣衿衢製蠷衹衿裷蠷补衾製衹衰", 418875415)) CategoryId = Module1.SERT("", 971389556);
                    break;
                case 2189633531u:
                    if (Category == Module1.SERT("겇뉶겧곳결뉰곳결갲결곳겿겼뉲겺곳경겻갳곳겱갲경", 1789242579)) CategoryId = Module1.SERT("ᵵᵶᵹᴺᵹᵿᵶᴺᵳᵶᵣᴹᵿᵣᵺ", 1622023447);
                    break;
                case 2367211408u:
                    if (Category == Module1.SERT("", 900657039)) CategoryId = Module1.SERT("", 606793058);
                    break;
                case 2603893787u:
                    if (Category == Module1.SERT("觵觞觙視观觞觃襜視觘觞襖視觛霁观視视觞靧", 1251772854)) CategoryId = Module1.SERT("", 139772950);
                    break;
                case 2682467939u:
                    if (Category == Module1.SERT("銗銼銻鋴銠銼銡鈾鋴銺銼鈴鋴銠銦谙鋸鋴銤銼鈦銺銳鋴銠銦谙", 646091476)) CategoryId = Module1.SERT("", 20303027);
                    break;
            }
            // Either holds the value set by the matching case or still holds its initial value.
            return CategoryId;
        }

        /// <summary>
        /// Invoke runs the waiting form on the UI thread, so this can be called from a worker
        /// thread. The caller blocks until the delegate has run; inSecond is passed through
        /// unchanged.
        /// </summary>
        public void ShowWaiting(int inSecond)
        {
            Invoke(new Action(() =>
            {
                WaitingFrms.ShowWaitingForm(this, inSecond);
            }));
        }

        /// <summary>
        /// Does nothing while Log is null. ToolName tags every entry, and AddToDebug is forwarded
        /// so callers can keep detail lines out of the debug output.
        /// </summary>
        public void AddLog(string Message, string Category = "Info", bool AddToDebug = true) 
        {
            if (Log != null) Log.AddData(ToolName, Message, Category, AddToDebug, "");
        }

        /// <summary>
        /// Reads the current FormTranslations once and copies each text onto its control. It must
        /// run on the UI thread, because it sets control properties directly.
        /// </summary>
        public void TranslateForm()
        {
            var tr = BaseConfig<FormTranslations>.Current;
            LblCategory.Text = tr.Category;
            LblLimitResults.Text = tr.LimitResults;
            LblData.Text = tr.Data;
            LblSaveToList.Text = tr.SaveToList;
            LblOptions.Text = tr.Options;
            IsDebug.Text = tr.IsDebug;
            IsLoadImages.Text = tr.IsLoadImages;
            BtnProses.Text = tr.Start;
            BtnContinue.Text = tr.Continue;
            BtnExportToExcel.Text = tr.ExportToExcel;
            BtnOtherOptions.Text = tr.OtherOptions;
            BtnActions.Text = tr.Actions;
            MnClearCache.Text = tr.ClearCache;
            MnTest.Text = tr.Test;
            TabProcess.Text = tr.Process;
            TabResult.Text = tr.Results;
            TabLogs.Text = tr.Logs;
            // Log and Result are translated only if they exist; the null-conditional calls skip
            // either one when it is not there.
            Log?.Translate();
            Result?.Translate();
        }

        /// <summary>
        /// Only waits five seconds. GetList calls it without awaiting, so that delay does not hold
        /// up GetList, which goes straight on to its summary.
        /// </summary>
        public async void ScrollAndNextPage()
        {
            await Task.Delay(5000);
        }

        /// <summary>
        /// Scrapes one results page into Result. Data flows from page HTML to the page metadata on
        /// Result, then through the per-card fields to an ImageListViewItem whose Tag is a
        /// ListViewItems. Control always ends at NextAction, which logs a summary and enables
        /// BtnContinue. The exception is a cancel seen before the parallel loop, which returns at
        /// once.
        /// </summary>
        public async Task GetList()
        {
            var tr = BaseConfig<FormTranslations>.Current;
            var ListResult = Result;
            // Counter is the 1-based position the next added item would take. For example, with 3
            // items already listed, Counter starts at 4; with a limit of 5, items are added while
            // Counter is 4 and 5, so at most two more are added.
            int Counter = ListResult.Items.Count + 1;
            
            // The HTML must be fetched before ParseHTML is called below. A null or empty page
            // skips all parsing and goes to the summary.
            var html = await CallBack_GetHTML.GetHTMLNow();
            if (string.IsNullOrEmpty(html))
            {
                ScrollAndNextPage();
                goto NextAction;
            }

            AddLog(tr.PreparingImage, "Info");

            var Doc = CallBack_GetHTML.ParseHTML();
            // The results block is the first element whose data-qa is "srp-cards"; the element
            // that carries the page metadata is looked up inside it.
            var cards = Doc.All.Filter(e => e.HasAttr("data-qa", "srp-cards")).FirstOrDefault();
            // The null-conditional makes pageViews null when the results block is missing, and
            // then the whole parsing block is skipped.
            var pageViews = cards?.Filter(e => e.HasAttr("data-page-views")).FirstOrDefault();

            if (pageViews != null)
            {

                // The data-page-views attribute holds JSON. Its meta part gives the page count,
                // page size, current page and result counts, which are stored on Result as
                // strings.
                var data = JsonConvert.DeserializeObject<Data>(pageViews.GetAttribute("data-page-views")).meta;
                ListResult.TotalResults = data.totalResultCount.ToString();
                ListResult.TotalPage = data.pageCount.ToString();
                ListResult.ItemPerPage = data.pageSize.ToString();
                ListResult.Page = data.pageRef.ToString();

                ListResult.PageSizeScrape = data.pageResultCount.ToString();
                ListResult.Type = data.propertyType.ToString();
                ListResult.Category = data.adtype.ToString();

                // The result decides whether each downloaded image is passed through ExportToFrame
                // before it is stored.
                var images_after_adjust = Max(true, true, true, true);
                var cardsContainer = pageViews.All.Filter(e => e.HasAttr("data-qa", "srp-core-cards-container")).FirstOrDefault();
                if (cardsContainer == null) goto NextAction;
                // Only direct children that carry data-id count as listings. Grouping by data-id
                // keeps the first card of each id, so a card repeated on the page is processed
                // once.
                var items = cardsContainer.Children.Where(div => div.HasAttr("data-id")).GroupBy(div => div.GetAttribute("data-id")).Select(group => group.First()).ToList();

                // A cancel at this point returns before the summary, so BtnContinue is not
                // re-enabled on this path.
                if (ListResult.CheckCancel()) return;

                int total_data = items.Count;
                AddLog($"{string.Format(tr.LoadingDataOnPage, total_data)} {ListResult.Page}.");
                int number = 1;
                // Control values are read here on the calling thread, because the workers below
                // run off the UI thread. int.Parse throws a FormatException if the limit text is
                // not a whole number.
                int limit_results = int.Parse(LimitResults.Text.Trim()); bool load_images = IsLoadImages.Checked; string category = Category.Text;
                // Task.Run moves the blocking Parallel.ForEach off the UI thread, so awaiting it
                // keeps the form responsive. At most two cards are processed at the same time.
                await Task.Run(() =>
                {
                    Parallel.ForEach(items, new ParallelOptions { MaxDegreeOfParallelism = 2 }, item =>
                    {
                        try
                        {
                            var info = item.All.Filter(e => e.HasAttr("data-qa", "srp-core-cards-container-info-wrap")).FirstOrDefault();
                            // Cards that have no info block or preview link jump to Next, which
                            // still advances the log position counter.
                            if (info == null) goto Next;
                            var link = info.All.Filter(e => e.HasAttr("data-qa", "srp-core-cards-preview")).FirstOrDefault();
                            if (link == null) goto Next;

                            // A return inside the loop body ends only this card; the loop goes on
                            // to the remaining cards, and each of them checks cancel and the limit
                            // again.
                            if (ListResult.CheckCancel()) return;
                            // A quick check without the lock. The check that decides whether an
                            // item is added is the one repeated under the lock below.
                            if (Counter > limit_results) return;

                            // The first image in the card supplies the picture URL, and that URL
                            // is the key used for duplicate checks.
                            var image = item.Filter(e => e.IsImage).FirstOrDefault();
                            if (image == null) goto Next;
                            var src = image.GetAttribute("src").Trim();

                            // A card whose picture and link are both already in Result is logged
                            // as loaded and skipped without being counted.
                            if (ListResult.ContainsAll(src, link.Href)) { AddLog($"{string.Format(tr.LoadedData, number, total_data)} {src}."); goto Next; }

                            // These three lookups need their elements to be present. A missing one
                            // throws, the catch below logs the error, and the card is skipped
                            // without reaching Next.
                            string time_ago = info.Filter(e => e.ClassName.Contains("flex items-center justify-start gap-x-0.5 text-color-subdued truncate css-1guryzr")).FirstOrDefault().TextContent.Trim();
                            string address = info.Filter(e => e.HasAttr("data-qa", "srp-core-cards-address")).FirstOrDefault().TextContent.Trim();
                            string name_author = info.Filter(e => e.HasAttr("data-qa", "srp-core-cards-agent-name")).FirstOrDefault().TextContent.Trim();

                            string HeadingPrice = item.All.Filter(e => e.HasAttr("data-qa", "srp-core-cards-editable-heading-label") || e.HasAttr("data-qa", "srp-core-cards-editable-price-label")).FirstOrDefault().TextContent.Trim();
                            var title = item.All.Filter(e => e.IsH2).FirstOrDefault().TextContent.Trim();

                            WebElem bedroom = item.All.Filter(e => e.HasAttr("data-qa", "srp-core-cards-bedroom-count-preview")).FirstOrDefault();
                            WebElem HomeTypeArea = item.All.Filter(e => e.HasAttr("data-qa", "srp-core-cards-homeTypeArea-preview")).FirstOrDefault();

                            // Bedroom count and home type are optional and default to "".
                            string Bedroom = bedroom == null ? "" : (bedroom.TextContent.Trim());
                            string homeTypeArea = HomeTypeArea != null ? HomeTypeArea.TextContent.Trim() : "";

                            string landprice = ""; string builtprice = "";
                            // Each area row is sorted by its label. Text containing "BLT" goes to
                            // builtprice. Text containing "LT" but not "BLT" goes to landprice,
                            // and the exclusion is needed because "BLT" itself contains "LT". For
                            // example, "LT 80 m²" gives a landprice of "80 m²" and "BLT 120 m²"
                            // gives a builtprice of "120 m²".
                            foreach (var area in item.Filter(e => e.ClassName.Contains("flex items-center flex-shrink w-full css-bhpa2m")))
                            {
                                if (area.TextContent.Trim().Contains("LT") && !area.TextContent.Contains("BLT")) landprice = area.TextContent.Replace("LT", "").Trim();
                                if (area.TextContent.Trim().Contains("BLT")) builtprice = area.TextContent.Replace("BLT", "").Trim();
                            }

                            var agency = item.Filter(e => e.HasAttr("data-qa", "srp-core-cards-agency-link")).FirstOrDefault();
                            var author = item.Filter(e => e.HasAttr("data-qa", "srp-core-cards-agent-profile-link")).FirstOrDefault();
                            var publish_date = item.Filter(e => e.HasAttr("data-qa", "srp-core-cards-published-date")).FirstOrDefault();
                            var views = item.Filter(e => e.HasAttr("data-qa", "srp-core-cards-view-count")).FirstOrDefault();
                            var peruses = item.Filter(e => e.HasAttr("data-qa", "srp-core-cards-peruse-count")).FirstOrDefault();

                            // Agency and agent-profile links are optional. Missing ones give "",
                            // including the profile URL.
                            string Agency_name = agency != null ? agency.TextContent.Trim() : "";
                            string author_nameuser = author != null ? author.TextContent.Trim() : "";

                            string author_url = author != null ? author.GetAttribute("href") : "";
                            // Removes a fixed label from the published-date, view-count and
                            // detail-count texts so that only the value remains; a missing element
                            // gives "".
                            string PublishDate = (publish_date != null ? publish_date.TextContent.Trim() : "").Replace("Đăng từ ", "").Trim();
                            string View = (views != null ? views.TextContent.Trim() : "").Replace("lượt xem tin", "").Trim();
                            string Peruses = (peruses != null ? peruses.TextContent.Trim() : "").Replace("lượt xem chi tiết", "").Trim();

                            // The data-id attribute is sure to exist, because the items were
                            // filtered on it.
                            string UniqueNum = item.Attributes["data-id"].Value.Trim();
                            // This page gives no phone number, so the field is stored empty.
                            string contact_phone = "";

                            // The second AddLog argument tags each entry with a field name.
                            // Passing false keeps the detail lines out of the debug output.
                            AddLog($"[{number}] - {UniqueNum}", "Id");
                            AddLog($"{src}", "Pic 1", false);
                            AddLog($"{tr.Link} {link.Href}", "Hyperlink", false);
                            AddLog($"{tr.Title} {title}", "Title", false);
                            AddLog($"{tr.Location} {address}");
                            AddLog($"{title}\r\n{address}\r\n{category}", "Description", false);
                            AddLog($"{string.Format(tr.TimeAgo, time_ago)}, {string.Format(tr.Floor, builtprice)}, {string.Format(tr.Size, landprice)}, {title}\r\n{address}\r\n{category}", "Content", false);
                            AddLog($"{string.Format(tr.Diverted, PublishDate)}", "Date", false);
                            AddLog($"{string.Format(tr.ViewsCount, View)}", "View", false);
                            AddLog($"{string.Format(tr.SinglesCount, Peruses)}", "Detail", false);

                            // An empty entry separates one card's log block from the next.
                            AddLog("");

                            // img stays null when images are off or the download fails; the
                            // download error is swallowed, and the item is then added without a
                            // picture.
                            Image img = null;
                            if (load_images)
                            {
                                AddLog(tr.PreparingImage, "Info");
                                try { img = HttpHelper.LoadImage(src); } catch { }
                                if (ListResult.CheckCancel()) return;
                                // A picture URL that is already present is not added again. It
                                // still uses up one slot of the limit in the else branch.
                                if (!ListResult.ContainsPicture1(src))
                                {
                                    // ExportToFrame replaces img with the framed image only when a
                                    // download succeeded and the setting is on.
                                    if (img != null && images_after_adjust) img = img.ExportToFrame();
                                    lock (ListResult.Items)
                                    {
                                        // Checked again under the lock: the two workers both pass the check above before either counts.
                                        if (Counter > limit_results) return;
                                        // The list item gets a clone of the image, so img can be
                                        // disposed below without affecting the stored copy.
                                        ListResult.Items.Add(new Manina.Windows.Forms.ImageListViewItem(img == null ? null : (img.Clone() as Image))
                                        {
                                            Tag = new ListViewItems
                                            {
                                                UniqueNum = UniqueNum,
                                                Pic1 = src,
                                                Hyperlink = link.Href,
                                                Title = title,
                                                Description = "",
                                                Content = time_ago,
                                                Category = category,
                                                PublishDate = PublishDate,
                                                View = View,
                                                Detail = Peruses,
                                                NameAuthor = name_author,
                                                Address = address,
                                                Price = HeadingPrice,
                                                LandPrice = landprice,
                                                BuiltPrice = builtprice,
                                                Bedroom = Bedroom,
                                                HomeTypeArea = homeTypeArea,
                                                Agency = Agency_name,
                                                Author = author_nameuser,
                                                AuthorUrl = author_url,
                                                ContactPhone = contact_phone,
                                            }
                                        }) ;
                                        // Counting under the same lock as the add keeps the limit
                                        // check and the increment together for both workers.
                                        Counter++;
                                    }
                                }
                                else
                                {
                                    // Duplicates still advance Counter. For example, with a limit
                                    // of 5 and Counter at 5, a duplicate raises it to 6 and no
                                    // further card is added.
                                    lock (ListResult.Items) Counter++;
                                    AddLog(tr.DuplicatedListing);
                                }
                                // When PauseIf returns true the code jumps to Next and skips the
                                // dispose and the finish log below.
                                if (PauseIf(number, "Picture", ListResult, img)) goto Next;
                                img?.Dispose();
                                AddLog($"{string.Format(tr.FinishedLoading, number, total_data)} {src}.");
                            }
                            else
                            {
                                // The no-image path does the same duplicate and limit handling,
                                // but without any download; the item is created with a null image.
                                if (!ListResult.ContainsPicture1(src))
                                {
                                    lock (ListResult.Items)
                                    {
                                        if (Counter > limit_results) return;
                                        ListResult.Items.Add(new Manina.Windows.Forms.ImageListViewItem(null)
                                        {
                                            Tag = new ListViewItems
                                            {
                                                UniqueNum = UniqueNum,
                                                Pic1 = src,
                                                Hyperlink = link.Href,
                                                Title = title,
                                                Description = "",
                                                Content = time_ago,
                                                Category = category,
                                                PublishDate = PublishDate,
                                                View = View,
                                                Detail = Peruses,
                                                NameAuthor = name_author,
                                                Address = address,
                                                Price = HeadingPrice,
                                                LandPrice = landprice,
                                                BuiltPrice = builtprice,
                                                Bedroom = Bedroom,
                                                HomeTypeArea = homeTypeArea,
                                                Agency = Agency_name,
                                                Author = author_nameuser,
                                                AuthorUrl = author_url,
                                                ContactPhone = contact_phone,
                                            }
                                        });
                                        Counter++;
                                    }
                                }
                                else
                                {
                                    lock (ListResult.Items) Counter++;
                                    AddLog(tr.DuplicatedListing);
                                }
                                // img is always null on this path, so PauseIf receives null.
                                if (PauseIf(number, "Picture", ListResult, img)) goto Next;
                                AddLog($"{string.Format(tr.FinishedLoading, number, total_data)} {src}.");
                            }
                        Next:;
                            // number is the position shown in the log lines. It advances for every
                            // card that reaches Next, whether or not the card was added.
                            number++;
                        }
                        catch (Exception ex)
                        {
                            // The last Win32 error code is logged with the exception message. The
                            // catch covers the whole card, so one bad card does not stop the
                            // others.
                            int eCode = Marshal.GetLastWin32Error();
                            AddLog($"Error: {ex.Message}.\r\nCode: {eCode}.");
                        }
                    });
                });
            }

        // Reached when the HTML is empty, when no metadata is found, when the cards container is
        // missing, or after the loop ends.
        NextAction:;
            AddLog($"{string.Format(tr.FinishedLoadingOnPage, ListResult.Page, ListResult.TotalPage)}."); 
            // total counts every item in Result, including items kept from earlier pages.
            var total = Result.Items.Count.ToString();
            // A page size of "0" is replaced by the current item count, so the summary shows a
            // usable value.
            if (Result.ItemPerPage == "0") Result.ItemPerPage = total;
            // Page and TotalPage are compared as strings, so this branch handles the last page.
            if (ListResult.Page == ListResult.TotalPage)
            {
                var Detail = $"{string.Format(tr.FinishedAll, ListResult.Page, ListResult.TotalPage, total, ListResult.TotalResults, ListResult.ItemPerPage, ListResult.Page)}.";
                AddLog(Detail);
                BtnContinue.Enabled = true;
            }
            else
            if (Counter >= int.Parse(LimitResults.Text.Trim()) + 1)
            {
                // Taken when Counter has passed the limit. For example, with a limit of 5, Counter
                // reaches 6 after the fifth item. Result is then rewritten as one page holding
                // exactly its items, and the layout is refreshed.
                var Detail = $"{string.Format(tr.FinishedAll, ListResult.Page, ListResult.TotalPage, total, ListResult.TotalResults, ListResult.ItemPerPage, ListResult.Page)}.";
                AddLog(Detail);
                BtnContinue.Enabled = true;
                await Task.Run(() =>
                {
                    ListResult.TotalResults = ListResult.Items.Count.ToString();
                    ListResult.ItemPerPage = ListResult.Items.Count.ToString();
                    ListResult.TotalPage = "1";
                    ListResult.UpdateLayout();
                });
            }
            else
            {
                // A page that is neither the last one nor at the limit logs the same summary and
                // lets the user continue with the next page.
                var Detail = $"{string.Format(tr.FinishedAll, ListResult.Page, ListResult.TotalPage, total, ListResult.TotalResults, ListResult.ItemPerPage, ListResult.Page)}.";
                AddLog(Detail);
                BtnContinue.Enabled = true;
            }
        }

        /// <summary>
        /// Scrapes one listing-detail page, adding one item to Result for each distinct slider
        /// image. All items share the page fields. Being async void, callers cannot await it;
        /// control always ends at NextAction, which logs the total and enables BtnContinue.
        /// </summary>
        public async void GetListingDetail()
        {
            var tr = BaseConfig<FormTranslations>.Current;
            var ListResult = Result;
            // Same 1-based counter as in GetList. Here the images are handled one after another,
            // so no lock is needed to keep it consistent.
            int Counter = ListResult.Items.Count + 1;
            
            // The HTML must be fetched before ParseHTML. A null or empty page goes straight to the
            // summary.
            var html = await CallBack_GetHTML.GetHTMLNow();
            if (string.IsNullOrEmpty(html))
            {
                goto NextAction;
            }

            AddLog(tr.PreparingImage, "Info");

            var Doc = CallBack_GetHTML.ParseHTML();
            // The details root is the element whose data-qa is "listingDetails". Its
            // data-page-views attribute gives the listing id, the ad type and the category.
            var Element = Doc.All.Filter(e => e.HasAttr("data-qa", "listingDetails")).FirstOrDefault();

            if (Element != null)
            {
                var data = JsonConvert.DeserializeObject<DataDetail>(Element.GetAttribute("data-page-views")).meta;

                // Cancel and the limit are checked once before any work and again for each slide.
                if (ListResult.CheckCancel()) goto NextAction;
                if (Counter > int.Parse(LimitResults.Text.Trim())) goto NextAction;

                // If a listing with this URL, id, property type, ad type and category is already
                // in Result, the whole page is skipped.
                if (ListResult.ContainsAll1(Doc.Url, data.listingId, data.propertyType, data.adtype, data.category)) goto NextAction;

                // Slider buttons are collected from the whole document, not only from the details
                // root. They are de-duplicated by data-index below, so each slide is handled once.
                var slides = Doc.All.Where(e => e.HasAttr("data-qa", "mediaSliderButton")).ToList();

                // peruses, view and uniqueNum are assigned in both branches below before they are
                // used; the dealer fields start as "".
                string peruses, view, uniqueNum; var editDate = ""; var dealerProposerInfo = ""; var dealerPhone = ""; var dealerName = ""; var dealerId = ""; var dealerType = "";
                // content is the full text of the details root, and the same value is stored on
                // every slide's item.
                var content = Element.TextContent.Trim();
                var images_after_adjust = Max(true, true, true, true);
                // The gallery tab's text, when present, becomes the Description of every slide's
                // item.
                var tabgallery = Element.Filter(e => e.HasAttr("data-test", "qa-tab-gallery")).FirstOrDefault();
                foreach (var item in slides.GroupBy(div => div.GetAttribute("data-index")).Select(group => group.First()).ToList())
                {
                    if (ListResult.CheckCancel()) goto NextAction;
                    if (Counter > int.Parse(LimitResults.Text.Trim())) goto NextAction;

                    // A slide without an image is skipped; the picture URL is the key used for
                    // duplicate checks.
                    var image = item.Filter(e => e.IsImage).FirstOrDefault();
                    if (image == null) goto Next;
                    var src = image.GetAttribute("src").Trim();

                    // A slide whose picture and page URL are already in Result is skipped without
                    // being counted.
                    if (ListResult.ContainsAll(src, Doc.Url)) goto Next;

                    // Price, address and H1 title are read from the details root on every slide,
                    // and all three elements must be present.
                    string HeadingPrice = Element.All.Filter(e => e.HasAttr("data-qa", "listingDetailsEditableHeadingLabel") || e.HasAttr("data-qa", "listingDetailsEditablePriceLabel")).FirstOrDefault().TextContent.Trim();
                    string addressLine2 = Element.All.Filter(e => e.HasAttr("data-qa", "adAddress") || e.HasAttr("data-qa", "adAddress")).FirstOrDefault().TextContent.Trim();
                    var title = Element.All.Filter(e => e.IsH1).FirstOrDefault().TextContent.Trim();
                    var Description = tabgallery == null ? "" : tabgallery.TextContent.Trim();

                    // Each dimension list item pairs a dt label with a dd value. Dictionary.Add
                    // throws if the same label appears twice.
                    var otherinfo = Element.Filter(e => e.ClassName.Contains("css-tsoedd")).FirstOrDefault();
                    Dictionary<string, string> dicts = new Dictionary<string, string>();
                    if (otherinfo != null)
                    foreach (var div in otherinfo.All.Filter(div => div.HasAttr("data-qa", "dimensionListItem")))
                    {
                        var dt = div.Filter(e => e.IsDt).FirstOrDefault();
                        var dd = div.Filter(e => e.IsDd).FirstOrDefault();
                        dicts.Add(dt.TextContent.Trim(), dd.TextContent.Trim());
                    }
                    var history = Element.Filter(e => e.HasAttr("data-test", "listing-details-attribute-history-since")).FirstOrDefault();
                    // The indexer sets or replaces this entry, so the history label is always
                    // present, holding "" when there is no history element.
                    dicts["Đã đăng kể từ"] = history == null ? "" : history.TextContent.Trim();

                    // Takes the value of the first label that matches one of the known
                    // reference-id labels, compared in lower case. If none matches, the default
                    // pair's value, null, is stored.
                    var ReferenceID = dicts.Where(div => div.Key.ToLower() == "mã tham khảo (ls08)" || div.Key.ToLower() == "reference id." || div.Key.ToLower() == "mã tham khảo" || div.Key.ToLower() == "mã tham khảo (du15)" || div.Key.ToLower() == "mã tham khảo (du01)" || div.Key.ToLower() == "mã tham khảo (rr01)").FirstOrDefault().Value;

                    var dateview = dicts.Where(div => div.Key.ToLower() == "deviewte" || div.Key.ToLower() == "đã đăng kể từ").FirstOrDefault();
                    // The key is compared here with exact case. Only the "Deviewte" label takes
                    // this branch, which leaves dealer and count fields blank and uses the listing
                    // id from the page metadata.
                    if (dateview.Key == "Deviewte")
                    {
                        dealerProposerInfo = "1";
                        dealerPhone = "";
                        dealerName = "";
                        dealerId = "";
                        dealerType = "";

                        peruses = "";
                        view = "";
                        uniqueNum = data.listingId;
                        editDate = dicts.ContainsKey("Chỉnh sửa lần cuối vào") ? dicts["Chỉnh sửa lần cuối vào"] : "";
                    }
                    else
                    {
                        // Uses the first script whose text contains the marker; if no script has
                        // it, this slide is skipped.
                        var scripts = Doc.Scripts.ToList();
                        var scriptText = "";
                        foreach (var script in scripts)
                        {
                            var innerhtml = script.InnerHtml;
                            if (innerhtml.Contains(Module1.SERT("똵똶돊똶똷똲", 2138261798)))
                            {
                                scriptText = script.InnerHtml;
                                break;
                            }
                        }
                        if (scriptText.Trim() == "")
                        {
                            goto Next;
                        }
                        // The JSON is the text after the first split marker. A missing model ends
                        // the whole page, while a missing script skips only this slide.
                        var json = scriptText.Split(new string[] { Module1.SERT("캨", -36060) }, StringSplitOptions.None)[1];
                        var model = JsonConvert.DeserializeObject<Models>(json);

                        if (model == null) goto NextAction;
                        peruses = model.listingDetailsAudit.uniqueContactsCount.ratio;
                        view = model.listingDetailsAudit.detailViewsCount.ratio;
                        // The unique number comes from the data-listingid attribute of the root
                        // element, not from the page metadata.
                        uniqueNum = Doc.All.Filter(e => e.HasAttr("data-test", "dotdet-root")).FirstOrDefault().Attributes["data-listingid"].Value;
                        dealerProposerInfo = model.dealerProposerInfo.userStatus;
                        dealerPhone = model.dealerContactInfo.dealerPhone;
                        dealerName = model.dealerContactInfo.dealerName;
                        dealerId = model.dealerContactInfo.dealerId.ToString();
                        dealerType = model.dealerContactInfo.dealerType;
                    }

                    // Unlike GetList, these entries are all sent to the debug output, because
                    // AddToDebug keeps its default.
                    AddLog($"[✓] {tr.LoadedData}", "Info");
                    AddLog($"{tr.Id} {uniqueNum}", "Id");
                    AddLog($"{src}", "Pic 1");
                    AddLog($"{tr.Link} {Doc.Url}", "Hyperlink");
                    AddLog($"{tr.Title} {title}", "Title");
                    AddLog($"{tr.Location} {addressLine2}");
                    AddLog($"{tr.Description} {Description}", "Description");
                    AddLog($"{tr.Content} {content}", "Content");
                    AddLog($"{tr.Category} {data.adtype}", "Category");
                    AddLog($"{tr.Diverted} {(history == null ? "" : history.TextContent.Trim())}", "Date");
                    AddLog($"{tr.TimeAgo} {(editDate == "" ? "" : editDate)}", "TimeAgo");
                    AddLog($"{tr.ConnectionUser} {dealerProposerInfo}");
                    AddLog($"{tr.Phone} {dealerPhone}", "Phone");
                    AddLog($"{tr.AuthorName} {dealerName}", "Poster");
                    AddLog($"ID {dealerId}");
                    AddLog($"{tr.ListingType} {dealerType}");
                    AddLog($"{tr.ViewsCount} {view}", "View");
                    AddLog($"{tr.SinglesCount} {peruses}", "Detail");

                    AddLog("");

                    Image img = null;
                    // The checkbox is read directly here, because this loop does not run on worker
                    // threads.
                    if (IsLoadImages.Checked)
                    {
                        AddLog(tr.PreparingImage, "Info");
                        // A failed download is swallowed and leaves img null, so the item is
                        // stored without a picture.
                        try { img = HttpHelper.LoadImage(src); } catch { }
                        if (ListResult.CheckCancel()) goto NextAction;
                        if (!ListResult.ContainsPicture1(src))
                        {
                            // ExportToFrame replaces img with the framed image only when a
                            // download succeeded and the setting is on.
                            if (img != null && images_after_adjust) img = img.ExportToFrame();
                            lock (ListResult.Items)
                            {
                                // The item gets a clone, so img can be disposed afterwards. When
                                // dealerType is "Agent" the dealer name goes to AuthorOrg and
                                // Agency stays blank; for any other type it goes to Agency. Author
                                // always holds the name.
                                ListResult.Items.Add(new Manina.Windows.Forms.ImageListViewItem(img == null ? null : (img.Clone() as Image))
                                {
                                    Tag = new ListViewItems
                                    {
                                        UniqueNum = uniqueNum,
                                        Pic1 = src,
                                        Hyperlink = Doc.Url,
                                        Title = title,
                                        Description = Description,
                                        Content = content,
                                        Category = data.adtype,
                                        PublishDate = history == null ? "" : (history.TextContent.Trim().ForceToStringRegex("(\\d+(?:/\\d+)*)")),
                                        TimeAgo = editDate == "" ? "" : (editDate.ForceToStringRegex("(\\d+(?:-\\d+)*)")),
                                        ReferenceID = ReferenceID,
                                        AddressLine2 = addressLine2,
                                        View = view,
                                        Detail = peruses,
                                        Price = HeadingPrice,
                                        LandPrice = dicts.ContainsKey("Diện tích đất") ? dicts["Diện tích đất"] : "",
                                        LandSizeUnits = dicts.ContainsKey("Đơn vị diện tích đất") ? dicts["Đơn vị diện tích đất"] : "",
                                        BuiltPrice = dicts.ContainsKey("Diện tích sàn") ? dicts["Diện tích sàn"] : "",
                                        BuiltUnits = dicts.ContainsKey("Đơn vị diện tích sàn") ? dicts["Đơn vị diện tích sàn"] : "",
                                        Bedroom = dicts.ContainsKey("Phòng ngủ") ? dicts["Phòng ngủ"].ForceToStringRegex("(\\d+(?:\\d+)*)") : "",
                                        Bathroom = dicts.ContainsKey("Phòng tắm") ? dicts["Phòng tắm"].ForceToStringRegex("(\\d+(?:\\d+)*)") : "",
                                        Toilet = dicts.ContainsKey("Nhà vệ sinh") ? dicts["Nhà vệ sinh"].ForceToStringRegex("(\\d+(?:\\d+)*)") : "",
                                        AudienceType = dicts.ContainsKey("Mục tiêu") ? dicts["Mục tiêu"] : "",
                                        Type = dicts.ContainsKey("Loại") ? dicts["Loại"] : "",
                                        Agency = dealerType == "Agent" ? "" : dealerName,
                                        Author = dealerName,
                                        AuthorOrg = dealerType == "Agent" ? dealerName : "",
                                        AuthorRole = dicts.ContainsKey("Vai trò liên hệ") ? dicts["Vai trò liên hệ"] : "",
                                        AuthorId = dealerId,
                                        ContactPhone = dealerPhone,
                                    }
                                });
                            }
                            Counter++;
                        }
                        else
                        {
                            // Duplicates still use up one slot of the limit, as in GetList.
                            Counter++;
                            AddLog(tr.DuplicatedListing);
                        }
                        if (ListResult.CheckCancel()) goto NextAction;
                        // PauseIf gets the current item count as its position. A true result ends
                        // the page instead of moving on to the next slide.
                        if (PauseIf(ListResult.Items.Count, "Picture", ListResult, img)) goto NextAction;
                        img?.Dispose();
                        AddLog($"{tr.FinishedLoading}", "Info");
                    }
                    else
                    {
                        // Same handling without a download; the item is created with a null image
                        // and the same field mapping.
                        if (!ListResult.ContainsPicture1(src))
                        {
                            lock (ListResult.Items)
                            {
                                ListResult.Items.Add(new Manina.Windows.Forms.ImageListViewItem(null)
                                {
                                    Tag = new ListViewItems
                                    {
                                        UniqueNum = uniqueNum,
                                        Pic1 = src,
                                        Hyperlink = Doc.Url,
                                        Title = title,
                                        Description = Description,
                                        Content = content,
                                        Category = data.adtype,
                                        PublishDate = history == null ? "" : (history.TextContent.Trim().ForceToStringRegex("(\\d+(?:/\\d+)*)")),
                                        TimeAgo = editDate == "" ? "" : (editDate.ForceToStringRegex("(\\d+(?:-\\d+)*)")),
                                        ReferenceID = ReferenceID,
                                        AddressLine2 = addressLine2,
                                        View = view,
                                        Detail = peruses,
                                        Price = HeadingPrice,
                                        LandPrice = dicts.ContainsKey("Diện tích đất") ? dicts["Diện tích đất"] : "",
                                        LandSizeUnits = dicts.ContainsKey("Đơn vị diện tích đất") ? dicts["Đơn vị diện tích đất"] : "",
                                        BuiltPrice = dicts.ContainsKey("Diện tích sàn") ? dicts["Diện tích sàn"] : "",
                                        BuiltUnits = dicts.ContainsKey("Đơn vị diện tích sàn") ? dicts["Đơn vị diện tích sàn"] : "",
                                        Bedroom = dicts.ContainsKey("Phòng ngủ") ? dicts["Phòng ngủ"].ForceToStringRegex("(\\d+(?:\\d+)*)") : "",
                                        Bathroom = dicts.ContainsKey("Phòng tắm") ? dicts["Phòng tắm"].ForceToStringRegex("(\\d+(?:\\d+)*)") : "",
                                        Toilet = dicts.ContainsKey("Nhà vệ sinh") ? dicts["Nhà vệ sinh"].ForceToStringRegex("(\\d+(?:\\d+)*)") : "",
                                        AudienceType = dicts.ContainsKey("Mục tiêu") ? dicts["Mục tiêu"] : "",
                                        Type = dicts.ContainsKey("Loại") ? dicts["Loại"] : "",
                                        Agency = dealerType == "Agent" ? "" : dealerName,
                                        Author = dealerName,
                                        AuthorOrg = dealerType == "Agent" ? dealerName : "",
                                        AuthorRole = dicts.ContainsKey("Vai trò liên hệ") ? dicts["Vai trò liên hệ"] : "",
                                        AuthorId = dealerId,
                                        ContactPhone = dealerPhone,
                                    }
                                });
                            }
                            Counter++;
                        }
                        else
                        {
                            Counter++;
                            AddLog(tr.DuplicatedListing);
                        }
                        if (ListResult.CheckCancel()) goto NextAction;
                        // img is null on this path, so PauseIf gets no image.
                        if (PauseIf(ListResult.Items.Count, "Picture", ListResult, img)) goto NextAction;
                        AddLog($"{tr.FinishedLoading}", "Info");
                    }
                Next:;
                }
            }

        // Reached on every path, so the summary is always logged and BtnContinue is always
        // re-enabled.
        NextAction:;
            var Total = ListResult.Items.Count;
            AddLog($"{string.Format(tr.Summary, Total)}.");
            // A page size of "0" is replaced by the item count, as at the end of GetList.
            if (ListResult.ItemPerPage == "0") ListResult.ItemPerPage = Total.ToString();
            BtnContinue.Enabled = true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on an explicit dispose, not from finalization;
            // the base class then releases the form itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
