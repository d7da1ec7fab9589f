using System;
using System.Globalization;

namespace Common
{
    public static class Utility
    {
        /// <summary>
        /// Returns the date in the form the database compares against Dt (yyyy-MM-dd); a null or
        /// empty date gives an empty string.
        /// </summary>
        public static string CleanDate(string date)
        {
            if (string.IsNullOrEmpty(date))
            {
                return string.Empty;
            }
            return DateTime.Parse(date, CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
        }
    }
}
