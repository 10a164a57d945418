using System;
using System.Collections.Generic;
using System.Globalization;

namespace ParatiePlus.Util
{
    /// <summary>
    /// Reads a pushover capacity curve pasted as text: one point a line, its first two numbers the
    /// seismic coefficient (center) and the wall displacement (dy), separated by tabs, semicolons or
    /// spaces, in the current or the invariant culture. Lines without two numbers (headers) are
    /// skipped; no point at all gives null.
    /// </summary>
    public static class PushoverResultsParser
    {
        public static List<(double center, double dy)> Parse(string text)
        {
            var data = new List<(double center, double dy)>();
            foreach (string line in (text ?? string.Empty).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] fields = line.Split(new[] { '\t', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length >= 2 && TryParse(fields[0], out double center) && TryParse(fields[1], out double dy))
                    data.Add((center, dy));
            }
            return data.Count > 0 ? data : null;
        }

        private static bool TryParse(string s, out double value)
        {
            return double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out value)
                || double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
    }
}
