using System;

namespace PrineVan.Mobile.Core
{
    public static class StringExtensions
    {
        /**
         * return a new string where any text that exists in unwanted list is removed.
         */
        public static string Strip(this string text, params string[] unwantedText)
        {
            string result = text;
            if (text != null && unwantedText != null)
            {
                foreach (var str in unwantedText)
                {
                    result = result.Replace(str, string.Empty);
                }
            }

            return result;
        }
    }
}
