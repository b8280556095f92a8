using System;

namespace PrineVan.Mobile.Core.Data.Date
{
    public static class DateTimeUtilities
    {
        /// <summary>
        /// Returns true when a date written in testFormat does not read back as November under the
        /// current culture's default parsing.
        /// </summary>
        public static bool IsRegionalFormatProblem(string testFormat = "MM/dd/yyyy")
        {
            // Day 12 is one of the few values that can also be read as a month, so a day/month
            // swap gives December instead of November.
            var dt = new System.DateTime(2018, 11, 12);
            System.DateTime result;
            // November 12 represented in format "MM/dd/yyyy" should parse as November 12 in all locales; if not, we have a format mix-up.
            if (System.DateTime.TryParse(dt.ToString(testFormat), out result) && result.Month == 11)
            {
                return false;
            }
            return true;
        }
    }
}
