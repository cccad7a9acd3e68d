/*
 * Small extension helpers: string presence tests, an empty-Guid test, a two-value hash combiner
 * and a lenient reader of text as bool.
 */
using System;

namespace VALNOTEC.BELROTIX
{
    public static class StringUtils
    {
        /// <summary>
        /// False for null, empty and white space.
        /// </summary>
        public static bool HasValue(this string value)
        {
            return !string.IsNullOrWhiteSpace(value);
        }

        public static bool IsPresent(this string value)
        {
            // Gives the same result as HasValue under another name.
            return HasValue(value);
        }
    }

    public static class GuidUtils
    {
        public static bool IsEmpty(this Guid value)
        {
            return value == Guid.Empty;
        }
    }

    public static class HashHelper
    {
        public static int Combine(int first, int second)
        {
            // HashCode is seeded per process, so a combined value must not be stored or compared
            // across runs.
            return HashCode.Combine(first, second);
        }
    }
}

namespace VALNOTEC.BELROTIX.Utils
{
    public static class ConversionExtensions
    {
        /// <summary>
        /// Reads true/false or yes/no, ignoring case and surrounding spaces; anything else gives
        /// the default.
        /// </summary>
        public static bool ToBoolean(this string value, bool defaultValue)
        {
            var text = value?.Trim().ToLowerInvariant();
            // Null stays null and fails TryParse, so it gets the default. " YES " becomes "yes"
            // and gives true, while "1" gives the default.
            if (bool.TryParse(text, out var result))
            {
                return result;
            }
            if (text == "yes")
            {
                return true;
            }
            if (text == "no")
            {
                return false;
            }
            return defaultValue;
        }
    }
}
