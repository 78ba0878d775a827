using System;
using System.Globalization;

namespace GanttForOutlook
{
    public class CommonFunctions
    {
        /// <summary>The twelve month names of the current culture.</summary>
        public static string[] GetMonthNames()
        {
            string[] names = new string[12];
            Array.Copy(CultureInfo.CurrentCulture.DateTimeFormat.MonthNames, names, 12);
            return names;
        }
    }
}
