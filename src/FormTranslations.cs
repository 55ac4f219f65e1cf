/*
 * Every text is a settable string read through BaseConfig<FormTranslations>.Current. Texts are
 * either looked up by property name through STT, which returns the name itself when no property
 * matches, or read directly, as the log and result views do. Renaming a property therefore makes
 * STT show the raw name instead of the text.
 */
namespace Obsalin
{
    // The texts of the forms, in English.
    public class FormTranslations
    {
        public string Start { get; set; } = "Start";
        public string Stop { get; set; } = "Stop";
        public string Continue { get; set; } = "Continue";
        public string Completed { get; set; } = "{ToolName} has finished.";
        /// <summary>
        /// SaveSession fills this through string.Format with the full session file path, for
        /// example "Session saved to C:\…\Obsalin\DothiNet.json".
        /// </summary>
        public string SessionSaved { get; set; } = "Session saved to {0}";
        public string Category { get; set; } = "Category";
        public string LimitResults { get; set; } = "Limit results";
        public string Data { get; set; } = "Data";
        public string SaveToList { get; set; } = "Save to list";
        public string Options { get; set; } = "Options";
        public string IsDebug { get; set; } = "Debug";
        public string IsLoadImages { get; set; } = "Load images";
        public string ExportToExcel { get; set; } = "Export to Excel";
        public string OtherOptions { get; set; } = "Other options";
        public string Actions { get; set; } = "Actions";
        public string ClearCache { get; set; } = "Clear cache";
        public string Test { get; set; } = "Test";
        public string Process { get; set; } = "Process";
        /// <summary>
        /// ResultView.Translate sets this as the result view's Text.
        /// </summary>
        public string Results { get; set; } = "Results";
        public string Logs { get; set; } = "Logs";
        /// <summary>
        /// Time, Category and Message become the three log column headers in LogView.Translate, in
        /// that order.
        /// </summary>
        public string Time { get; set; } = "Time";
        public string Message { get; set; } = "Message";
        public string Filters { get; set; } = "Filters";
        public string Login { get; set; } = "Login";
        public string Username { get; set; } = "User name";
        public string Password { get; set; } = "Password";
        public string IsSaveOnlyHasPhone { get; set; } = "Save only leads with a phone";
        public string Interval { get; set; } = "Interval";
        public string GetList { get; set; } = "Get list";
        public string NextPage { get; set; } = "Next page";
        public string GetDetail { get; set; } = "Get detail";
        public string Seconds { get; set; } = "seconds";
        public string FilterBlockedUrls { get; set; } = "Blocked URLs";
        public string ResetDefault { get; set; } = "Reset to default";
        public string PhoneInitial { get; set; } = "phone initials";
        public string DuplicateData { get; set; } = "Duplicate data";
        public string PreparingImage { get; set; } = "Preparing...";
        /// <summary>
        /// The {0} and {1} slots are positional, so a caller of string.Format must pass at least
        /// one more value than the highest index, or the call throws a FormatException.
        /// </summary>
        public string LoadingDataOnPage { get; set; } = "Loading {0} listings on page";
        public string LoadedData { get; set; } = "Loaded {0} of {1}:";
        public string FinishedLoading { get; set; } = "Finished {0} of {1}:";
        public string FinishedLoadingOnPage { get; set; } = "Finished page {0} of {1}";
        /// <summary>
        /// Takes six values, {0} through {5}, in the order the sentence names them; fewer values
        /// make string.Format throw.
        /// </summary>
        public string FinishedAll { get; set; } = "Done: page {0} of {1}, {2} listings of {3} results, {4} a page, last page {5}";
        public string Summary { get; set; } = "{0} listings in all";
        public string DuplicatedListing { get; set; } = "Listing already in the results";
        /// <summary>
        /// From here on, the labels ending in a colon are followed by their value, while TimeAgo,
        /// Floor, Size, Diverted, ViewsCount and SinglesCount carry their own {0} slot.
        /// </summary>
        public string Id { get; set; } = "ID:";
        public string Link { get; set; } = "Link:";
        public string Title { get; set; } = "Title:";
        public string Location { get; set; } = "Location:";
        public string Description { get; set; } = "Description:";
        public string Content { get; set; } = "Content:";
        public string TimeAgo { get; set; } = "Time: {0}";
        public string Floor { get; set; } = "floor area {0}";
        public string Size { get; set; } = "land area {0}";
        public string Diverted { get; set; } = "Posted: {0}";
        public string ViewsCount { get; set; } = "Views: {0}";
        public string SinglesCount { get; set; } = "Detail views: {0}";
        public string ConnectionUser { get; set; } = "Contact status:";
        public string Phone { get; set; } = "Phone:";
        public string AuthorName { get; set; } = "Poster:";
        public string ListingType { get; set; } = "Poster type:";
    }
}
