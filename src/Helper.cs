using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using StructSerializer;
namespace PRUtility
{
    public static class Helper
    {
        /// <summary>
        /// Appends the current date and time and the message to log.txt in the program's folder;
        /// it never throws.
        /// </summary>
        public static void WriteLog(string message)
        {
            try
            {
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log.txt"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Cuts or pads data to exactly length chars: spaces for text and '0' otherwise, after the
        /// data when alignLeft and before it otherwise.
        /// </summary>
        public static string GetFormatData(string data, int length, bool isText, bool alignLeft)
        {
            if (data == null) data = "";
            if (data.Length >= length) return data.Substring(0, length);
            char pad = isText ? ' ' : '0';
            return alignLeft ? data.PadRight(length, pad) : data.PadLeft(length, pad);
        }

        /// <summary>
        /// Blank text gives default(DateTime). Format "N" reads yyyyMMdd or yyMMdd (two-digit years
        /// as CDateOnlyShort reads them); any other format is parsed exactly. Throws FormatException.
        /// </summary>
        public static DateTime GetShortDate(string date, string format)
        {
            if (string.IsNullOrWhiteSpace(date)) return default(DateTime);
            date = date.Trim();
            if (format != "N") return DateTime.ParseExact(date, format, CultureInfo.InvariantCulture);
            if (date.Length == 8) return DateTime.ParseExact(date, "yyyyMMdd", CultureInfo.InvariantCulture);
            if (date.Length == 6 && new CDateOnlyShort(date).Date() is DateTime d) return d;
            throw new FormatException("Date '" + date + "' is not yyyyMMdd or yyMMdd");
        }

        /// <summary>
        /// True for digits with an optional sign and decimal point, spaces around them ignored.
        /// </summary>
        public static bool IsNumericType(string text)
        {
            return text != null && Regex.IsMatch(text.Trim(), @"^[+-]?([0-9]+(\.[0-9]*)?|\.[0-9]+)$");
        }
    }
}
