/*
 * Holds option values with their defaults: a phone format, allowed phone prefixes, login
 * credentials, a phone-only saving flag, three minimum/maximum interval pairs and URL filters.
 */
namespace Obsalin
{
    public class AppSettings
    {
        #region 間隔
        public string PhoneFormat { get; set; }
        public string FilterPhoneInitial { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public bool IsSaveOnlyHasPhone { get; set; }
        /// <summary>
        /// Each interval setting is a Min/Max pair defaulting to 1 and 5; nothing here keeps Min at
        /// or below Max.
        /// </summary>
        public int IntervalListMin { get; set; }
        public int IntervalListMax { get; set; }
        public int IntervalNextPageMin { get; set; }
        public int IntervalNextPageMax { get; set; }
        public int IntervalDetailMin { get; set; }
        public int IntervalDetailMax { get; set; }
        #endregion
        public string FilterUrls { get; set; }
        public AppSettings()
        {
            this.PhoneFormat = Module1.SERT("ぺぅぉじあきぁ「〄〇〔〘々", 766455852);
            // The stored default is whatever Module1.SERT returns for this literal and number, not
            // the literal itself.
            this.FilterPhoneInitial = Module1.SERT("09,08,03,05,07,01", 1285916799);
            // Credentials start as empty strings rather than null.
            this.Username = "";
            this.Password = "";
            this.IsSaveOnlyHasPhone = false;
            this.IntervalListMin = 1;
            this.IntervalListMax = 5;
            this.IntervalNextPageMin = 1;
            this.IntervalNextPageMax = 5;
            this.IntervalDetailMin = 1;
            this.IntervalDetailMax = 5;
            this.FilterUrls = Module1.SERT("⺿⺼⺰⻳⺳⺯⻰⺹⺼⺩⺼⻳⺳⺸⺩⺡⺾⺯⺴⺩⺸⺲⻳⺾⺲⺰⺡⺹⺲⺨⺿⺱⺸⺾⺱⺴⺾⺶⻳⺳⺸⺩⺡⺻⺼⺾⺸⺿⺲⺲⺶⻳⺳⺸⺩⺡⺻⺾⺺⻰⺼⺭⺴⻳⺸⺥⺭⺲⺳⺸⺼⻳⺾⺲⺰⺡⺺⺲⺲⺺⺱⺸⻰⺼⺳⺼⺱⺤⺩⺴⺾⺮⻳⺾⺲⺰⺡⺺⺲⺲⺺⺱⺸⺼⺹⺮⺸⺯⺫⺴⺾⺸⺮⻳⺾⺲⺰⺡⺺⺲⺲⺺⺱⺸⺮⺤⺳⺹⺴⺾⺼⺩⺴⺲⺳⻳⺾⺲⺰⺡⺺⺲⺲⺺⺱⺸⺨⺮⺸⺯⺾⺲⺳⺩⺸⺳⺩⻳⺾⺲⺰⺡⺺⺮⺩⺼⺩⺴⺾⻳⺾⺲⺰⺡⺰⺺⺴⺹⻳⺾⺲⺰⺡⺩⺴⺶⺩⺲⺶⻳⺾⺲⺰⺡⺩⺯⺼⺾⺶⺴⺳⺺⻳⺔⺳⺹⺲⺳⺸⺩⺪⺲⺯⺶⻰⺮⺩⻳⺾⺲⺰⺡⺪⺧⺯⺶⺩⻳⺾⺲⺰", 990457565);
        }
    }
}
