/*
 * Parses numbers leniently, returning 0 instead of throwing when the text is null or not a number.
 */
using System;
using System.Globalization;

namespace ParatiePlus.Util
{
    public class StringUtils
    {
        public static double FromStringToDouble(string data)
        {
            double value = 0;
            try
            {
                // Swapping '.' for the current culture's decimal separator lets "2.5" parse as 2.5
                // even where the decimal separator is a comma.
                value = Convert.ToDouble(data.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
            }
            catch(Exception e)
            {
             
            }

            return value;
        }

        public static int FromStringToInt(string data)
        {
            int value = 0;
            try
            {
                // Null gives 0 here without an exception.
                value = Convert.ToInt32(data);
            }
            catch(Exception e)
            {
               
            }

            return value;
            
        }
    }
}
