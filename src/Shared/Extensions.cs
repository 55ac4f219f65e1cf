using System;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;

namespace Obsalin.Shared
{
    public static class Extensions
    {
        // The phone's digits, or "" when they start with none of the comma-separated initials (any
        // initial passes when there are none); a "+digits" dialing code in the format replaces a leading 0.
        public static string FormatPhone(this string phone, string format, string initials)
        {
            var digits = Regex.Replace(phone ?? "", @"\D", "");
            var starts = (initials ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToList();
            if (starts.Count > 0 && !starts.Any(digits.StartsWith)) return "";
            var code = Regex.Match(format ?? "", @"\+\d+");
            return code.Success && digits.StartsWith("0") ? code.Value + digits.Substring(1) : digits;
        }

        // Group 1 of the pattern's first match, or "".
        public static string ForceToStringRegex(this string text, string pattern)
        {
            var match = Regex.Match(text ?? "", pattern);
            return match.Success ? match.Groups[1].Value : "";
        }

        // A plain bitmap of the image's first frame.
        public static Image ExportToFrame(this Image image) => new Bitmap(image);
    }
}
