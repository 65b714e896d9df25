using System.Globalization;
using System.Linq;
using System.Text;

namespace ObdeNix.Common.Helpers
{
    /// <summary>
    /// Normalises text for the Search columns and for the values they are compared with.
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// Keeps letters and digits only, in upper case, so "51A-123.45" gives "51A12345". Null
        /// gives an empty string.
        /// </summary>
        public static string GetSearchLicensePlate(string licensePlate)
        {
            if (string.IsNullOrEmpty(licensePlate))
            {
                return string.Empty;
            }

            return new string(licensePlate.Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant();
        }

        /// <summary>
        /// Removes diacritics, and lowers the case when toLower is true, so "Nguyễn Văn Án" gives
        /// "nguyen van an". Applying it twice gives the same text.
        /// </summary>
        public static string ToSearchText(string text, bool toLower)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            var decomposed = text.Replace('đ', 'd').Replace('Đ', 'D').Normalize(NormalizationForm.FormD);
            var result = new string(decomposed
                .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                .ToArray()).Normalize(NormalizationForm.FormC);

            return toLower ? result.ToLowerInvariant() : result;
        }
    }
}
