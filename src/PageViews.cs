/*
 * Newtonsoft deserializes JSON from the site's pages into these types; each property name is the
 * JSON key it is read from, so renaming a property leaves it unfilled.
 */
namespace Obsalin
{
    // The data-page-views JSON of a search-results page.
    public class Data
    {
        public Meta meta { get; set; }

        /// <summary>
        /// Data.Meta and DataDetail.Meta are two separate nested types, each with its own set of
        /// keys.
        /// </summary>
        public class Meta
        {
            /// <summary>
            /// For these int properties, a missing key leaves 0, while a JSON null makes
            /// deserialization throw.
            /// </summary>
            public int totalResultCount { get; set; }
            public int pageCount { get; set; }
            public int pageSize { get; set; }
            public int pageRef { get; set; }
            public int pageResultCount { get; set; }
            public string propertyType { get; set; }
            public string adtype { get; set; }
        }
    }

    // The data-page-views JSON of a listing-detail page.
    public class DataDetail
    {
        public Meta meta { get; set; }

        public class Meta
        {
            public string listingId { get; set; }
            public string propertyType { get; set; }
            public string adtype { get; set; }
            public string category { get; set; }
        }
    }

    // The listing-detail page's script data.
    public class Models
    {
        public Audit listingDetailsAudit { get; set; }
        public ProposerInfo dealerProposerInfo { get; set; }
        public ContactInfo dealerContactInfo { get; set; }

        public class Audit
        {
            public Count uniqueContactsCount { get; set; }
            public Count detailViewsCount { get; set; }
        }

        public class Count
        {
            /// <summary>
            /// The ratio is kept as text, exactly as the JSON gives it.
            /// </summary>
            public string ratio { get; set; }
        }

        public class ProposerInfo
        {
            public string userStatus { get; set; }
        }

        public class ContactInfo
        {
            public string dealerPhone { get; set; }
            public string dealerName { get; set; }
            /// <summary>
            /// The dealer id is read as a long, so it must be numeric in the JSON; a missing key
            /// leaves 0.
            /// </summary>
            public long dealerId { get; set; }
            public string dealerType { get; set; }
        }
    }
}
