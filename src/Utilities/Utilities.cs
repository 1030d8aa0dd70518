using System;
using System.Text;

namespace SOLRANEX.Utilities
{
    public static class StringExtensions
    {
        // A CSV cell: the characters that would end the cell or the row become look-alikes.
        public static string UnicodeSpecialCharacters(this string value)
        {
            if (value == null)
                return string.Empty;
            // Null becomes an empty cell rather than an exception.
            return new StringBuilder(value).Replace(',', '\uFF0C').Replace('"', '\uFF02').Replace('\r', '\u240D').Replace('\n', '\u240A').ToString();
        }

        public static T ToEnum<T>(this string value) where T : struct
        {
            T result;
            // TryParse also accepts numeric strings. IsDefined rejects numbers that match no
            // member, so "99" gives default(T).
            return Enum.TryParse(value, true, out result) && Enum.IsDefined(typeof(T), result) ? result : default(T);
        }
    }
}
