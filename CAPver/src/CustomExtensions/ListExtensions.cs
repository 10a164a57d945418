/*
 * Adds a (z, eMin, eMax) entry to a list only when no entry with exactly equal components is
 * already there, so the list holds no duplicates.
 */
namespace CustomExtensions
{
    public static class ListExtensions
    {
        public static void Add(this System.Collections.Generic.List<(double z, double eMin, double eMax)> value, double z, double epsMin, double epsMax)
        {
            bool found = false;
            foreach (var tuple in value)
            {
                // Exact floating-point equality, so values that differ only by rounding are stored
                // as separate entries.
                if (tuple.z == z && tuple.eMin == epsMin && tuple.eMax == epsMax)
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                value.Add((z, epsMin, epsMax));
            }
        }
    }
}
