/*
 * A plain set of string properties with no behavior; ResultView reads the ones that identify a
 * listing in order to detect duplicates.
 */
namespace Obsalin
{
    // The fields of one scraped listing, kept in the Tag of its result item.
    public class ListViewItems
    {
        /// <summary>
        /// ResultView.ContainsAll1 compares UniqueNum, Hyperlink and Category, and ContainsAll
        /// compares Pic1 with Hyperlink. Keeping these filled consistently decides whether a
        /// listing counts as already scraped.
        /// </summary>
        public string UniqueNum { get; set; }
        /// <summary>
        /// ContainsPicture1 matches Pic1 alone, using exact, case-sensitive string equality.
        /// </summary>
        public string Pic1 { get; set; }
        public string Hyperlink { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Content { get; set; }
        public string Category { get; set; }
        public string PublishDate { get; set; }
        public string TimeAgo { get; set; }
        public string ReferenceID { get; set; }
        public string View { get; set; }
        public string Detail { get; set; }
        public string NameAuthor { get; set; }
        public string Address { get; set; }
        public string AddressLine2 { get; set; }
        public string Price { get; set; }
        public string LandPrice { get; set; }
        public string LandSizeUnits { get; set; }
        public string BuiltPrice { get; set; }
        public string BuiltUnits { get; set; }
        public string Bedroom { get; set; }
        public string Bathroom { get; set; }
        public string Toilet { get; set; }
        public string HomeTypeArea { get; set; }
        public string AudienceType { get; set; }
        public string Type { get; set; }
        public string Agency { get; set; }
        public string Author { get; set; }
        public string AuthorOrg { get; set; }
        public string AuthorRole { get; set; }
        public string AuthorId { get; set; }
        public string AuthorUrl { get; set; }
        public string ContactPhone { get; set; }
    }
}
