/*
 * Checks what Continue scrapes from search-results and listing pages built as local HTML with the
 * data-qa markup the scraper reads. Each test opens a fresh session's tool window, waits for its
 * browser to load the page, clicks Continue and pumps messages until the button is enabled again.
 * It then reads the result items from the list rows' tags and the log messages. Expected log lines
 * are built from the current translations, so they hold in any language.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Obsalin;
using Xunit;

namespace DothiNet.Tests
{
    // Continue on pages written for the purpose, opened in the tool's browser from file URLs.
    public class ScraperTests
    {
        /// <summary>
        /// Created once when the class loads and shared by all its tests, so a file written again
        /// under the same name replaces the earlier one.
        /// </summary>
        static readonly string Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dothinet-" + Guid.NewGuid().ToString("N"))).FullName;
        static readonly FormTranslations Tr = BaseConfig<FormTranslations>.Current;

        static string Write(string name, string text)
        {
            File.WriteAllText(Path.Combine(Folder, name), text);
            return new Uri(Path.Combine(Folder, name)).AbsoluteUri;
        }

        /// <summary>
        /// A 6 by 4 PNG of one color saved in the folder; its file URL serves as an img src.
        /// </summary>
        static string Picture(string name, Color color)
        {
            using (var bitmap = new Bitmap(6, 4))
            {
                using (var g = Graphics.FromImage(bitmap)) g.Clear(color);
                bitmap.Save(Path.Combine(Folder, name), ImageFormat.Png);
            }
            return new Uri(Path.Combine(Folder, name)).AbsoluteUri;
        }

        /// <summary>
        /// One result card: the link is relative, so the scraper must resolve it against the page's
        /// folder, and the two css-bhpa2m rows carry the LT and BLT labels that the results test
        /// expects stripped to 100 m2 and 80 m2.
        /// </summary>
        static string Card(int id, string picture, string title, string price, string address) =>
            $@"<div data-id='{id}'><img src='{picture}'><h2>{title}</h2><div data-qa='srp-core-cards-editable-price-label'>{price}</div>
            <div data-qa='srp-core-cards-container-info-wrap'><a data-qa='srp-core-cards-preview' href='listing/{id}.html'>more</a>
            <div class='flex items-center justify-start gap-x-0.5 text-color-subdued truncate css-1guryzr'>2 hours</div>
            <div data-qa='srp-core-cards-address'>{address}</div><div data-qa='srp-core-cards-agent-name'>Ann</div></div>
            <div class='flex items-center flex-shrink w-full css-bhpa2m'>LT 100 m2</div><div class='flex items-center flex-shrink w-full css-bhpa2m'>BLT 80 m2</div></div>";

        // A search-results page of three cards, the third a repeat of the first.
        static string ResultsPage(string name, bool pageViews)
        {
            // Only pages built with pageViews get this meta; its totalResultCount of 3 and
            // pageSize of 20 reappear in the expected FinishedAll log line.
            var meta = pageViews ? "data-page-views='{\"meta\":{\"totalResultCount\":3,\"pageCount\":1,\"pageSize\":20,\"pageRef\":1,\"pageResultCount\":3,\"propertyType\":\"house\",\"adtype\":\"sale\"}}'" : "";
            string red = Picture("red.png", Color.Red), blue = Picture("blue.png", Color.Blue);
            var cards = Card(101, red, "Red house", "2 ty", "1 Main St") + Card(102, blue, "Blue house", "3 ty", "2 Side St") + Card(101, red, "Red house", "2 ty", "1 Main St");
            return Write(name, $"<html><body><div data-qa='srp-cards'><div {meta}><div data-qa='srp-core-cards-container'>{cards}</div></div></div></body></html>");
        }

        /// <summary>
        /// Each call starts a new session; the limit and image options are set before the page
        /// loads, and a navigation that does not report success fails the test.
        /// </summary>
        static FrmMenu Open(string url, string limit, bool loadImages)
        {
            var menu = Ui.Start(Ui.NewSession());
            Ui.Get<Control>(menu.Tool, "LimitResults").Text = limit;
            Ui.Get<CheckBox>(menu.Tool, "IsLoadImages").Checked = loadImages;
            Assert.True(Ui.Wait(Ui.Get<BrowserView>(menu.Tool, "Browser").NavigateAndWaitAsync(url, 5000)));
            return menu;
        }

        // Continue shows once a run has been started; the scrape ends by enabling it again.
        static ListViewItems[] Continue(FrmDothiNet tool)
        {
            var button = Ui.Get<Button>(tool, "BtnContinue");
            // No run is started in these tests, so the button is shown by hand as a started run
            // would show it.
            button.Visible = true;
            button.PerformClick();
            Ui.Pump(() => button.Enabled);
            // Each ListView row keeps its scraped record in Tag.
            return tool.Result.Items.Select(x => (ListViewItems)x.Tag).ToArray();
        }

        static string[] Logs(FrmDothiNet tool) => Ui.Get<LogView>(tool, "Log").Datas.Select(x => x.Message).ToArray();

        [Fact]
        public void ResultsPageGivesOneItemPerListingWithThumbnailsAndAddsNoRepeatOnContinueAgain()
        {
            var menu = Open(ResultsPage("results.html", true), "10", true);
            var items = Continue(menu.Tool).OrderBy(x => x.UniqueNum).ToArray();
            // The repeated card 101 gives no second item.
            Assert.Equal(new[] { "101", "102" }, items.Select(x => x.UniqueNum));
            // The relative link comes back as an absolute file URL in the page folder, and the
            // land and built sizes lose their labels.
            Assert.Equal(new[] { "Red house", "2 ty", "1 Main St", new Uri(new Uri(Folder + "/"), "listing/101.html").AbsoluteUri, "2 hours", "100 m2", "80 m2" },
                new[] { items[0].Title, items[0].Price, items[0].Address, items[0].Hyperlink, items[0].Content, items[0].LandPrice, items[0].BuiltPrice });
            Assert.EndsWith("red.png", items[0].Pic1);
            Assert.All(menu.Tool.Result.Items, x => Assert.NotNull(x.Image));
            var logs = Logs(menu.Tool);
            Assert.Contains($"{string.Format(Tr.LoadingDataOnPage, 2)} 1.", logs);
            // FinishedAll is filled with 1, 1, 2, 3, 20, 1, where 3 and 20 are the same numbers as
            // the meta's totalResultCount and pageSize.
            Assert.Equal($"{string.Format(Tr.FinishedAll, 1, 1, 2, 3, 20, 1)}.", logs.Last());

            // Continue again on the same page still yields two items, and the LoadedData entry it
            // logs is formatted with 1 and 2.
            Assert.Equal(2, Continue(menu.Tool).Length);
            Assert.Contains(Logs(menu.Tool), x => x.StartsWith(string.Format(Tr.LoadedData, 1, 2)));
            menu.Close();
        }

        [Fact]
        public void LimitResultsCapsTheItemsAndAPageWithoutPageViewsEndsWithTheSummary()
        {
            var menu = Open(ResultsPage("limit.html", true), "1", false);
            Assert.Single(Continue(menu.Tool));
            menu.Close();

            // Without data-page-views no card is taken; after the first log entry come only the
            // two summaries filled with zeros.
            menu = Open(ResultsPage("nometa.html", false), "10", false);
            Assert.Empty(Continue(menu.Tool));
            Assert.Equal(new[] { $"{string.Format(Tr.FinishedLoadingOnPage, 0, 0)}.", $"{string.Format(Tr.FinishedAll, 0, 0, 0, 0, 0, 0)}." }, Logs(menu.Tool).Skip(1));
            menu.Close();
        }

        [Fact]
        public void ListingPageGivesOneItemWithTheFieldsItHasAndAPageWithoutDimensionsGivesNone()
        {
            // A dimension row: dt holds the label and dd the value that the listing fields are
            // taken from.
            string Item(string name, string value) => $"<div data-qa='dimensionListItem'><dt>{name}</dt><dd>{value}</dd></div>";
            var fields = Item("Deviewte", "") + Item("Chỉnh sửa lần cuối vào", "on 2026-12-01") + Item("Mã tham khảo", "R-7") + Item("Diện tích đất", "100")
                + Item("Đơn vị diện tích đất", "m2") + Item("Mục tiêu", "Sale")
                + Item("Loại", "Villa") + Item("Vai trò liên hệ", "Owner") + Item("Phòng ngủ", "3 rooms");
            string Page(string name, string details) => Write(name, $@"<html><body><div data-qa='listingDetails' data-page-views='{{""meta"":{{""listingId"":""555"",""propertyType"":""house"",""adtype"":""sale"",""category"":""c""}}}}'>
                <h1>Garden villa</h1><div data-qa='listingDetailsEditablePriceLabel'>5 ty</div><div data-qa='adAddress'>9 River Rd</div>{details}</div>
                <div data-qa='mediaSliderButton' data-index='0'><img src='{Picture("villa.png", Color.Green)}'></div></body></html>");
            // The gallery tab text becomes the Description; the dimension rows sit inside the
            // css-tsoedd block.
            var url = Page("listing.html", $"<div data-test='qa-tab-gallery'>Quiet street</div><div class='css-tsoedd'>{fields}</div>");
            var menu = Open(url, "10", false);
            var item = Assert.Single(Continue(menu.Tool));
            // Traced from the page: UniqueNum comes from the meta's listingId and Category from
            // its adtype; TimeAgo drops the leading "on ", Bedroom keeps only the number from "3
            // rooms", BuiltPrice stays empty, and Hyperlink is the page's own URL.
            Assert.Equal(new[] { "555", "Garden villa", "5 ty", "9 River Rd", "Quiet street", url, "sale", "2026-12-01", "R-7", "100", "", "3", "Villa", "Owner" },
                new[] { item.UniqueNum, item.Title, item.Price, item.AddressLine2, item.Description, item.Hyperlink, item.Category, item.TimeAgo, item.ReferenceID, item.LandPrice, item.BuiltPrice, item.Bedroom, item.Type, item.AuthorRole });
            menu.Close();

            // Without the dimensions, the page is not known as a listing: no item, and the summary ends the log.
            menu = Open(Page("bare.html", ""), "10", false);
            Assert.Empty(Continue(menu.Tool));
            Assert.Equal($"{string.Format(Tr.Summary, 0)}.", Logs(menu.Tool).Last());
            menu.Close();
        }
    }
}
