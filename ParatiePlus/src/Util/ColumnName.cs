/*
 * Rewrites a column label by turning periods into commas and brackets, backslashes and slashes
 * into spaces.
 */
using System;

namespace ParatiePlus.Util
{
    internal class ColumnName
    {
        public static string GetValidName(string column)
        {
            return column.Replace(".", ",").Replace("(", " ").Replace(")", " ").Replace("[", " ").Replace("]", " ").Replace("\\", " ").Replace("/", " ");
        }
    }
}
