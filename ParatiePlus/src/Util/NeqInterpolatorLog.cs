using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace ParatiePlus.Util
{
    /// <summary>
    /// The equivalent number of cycles Neq of the SIMBAD study as a function of rT and T0: read from the
    /// table neq_simbad.txt in the seismic data folder (lines "rT T0 Neq"), interpolated linearly in rT
    /// and in log10(T0) between the nearest tabulated values, clamped at the table's edges. Without the
    /// table every Neq is 0.
    /// </summary>
    public static class NeqInterpolatorLog
    {
        private static SortedDictionary<double, SortedDictionary<double, double>> table;

        private static SortedDictionary<double, SortedDictionary<double, double>> Table
        {
            get
            {
                if (table == null)
                {
                    table = new SortedDictionary<double, SortedDictionary<double, double>>();
                    string path = Path.Combine(Path.GetDirectoryName(ServiceLocator.ApplicationService.ItalianSeismicDataPath), "neq_simbad.txt");
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path))
                        {
                            double[] values = line.Split(new[] { ' ', '\t', ';' }, StringSplitOptions.RemoveEmptyEntries)
                                .Select(v => double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : double.NaN).ToArray();
                            if (values.Length < 3 || values.Take(3).Any(double.IsNaN) || values[1] <= 0)
                                continue;
                            if (!table.ContainsKey(values[0]))
                                table[values[0]] = new SortedDictionary<double, double>();
                            table[values[0]][Math.Log10(values[1])] = values[2];
                        }
                    }
                }
                return table;
            }
        }

        public static double GetN(double rT, double t0)
        {
            if (Table.Count == 0 || t0 <= 0)
                return 0;
            var rows = Table.Select(r => (r.Key, Interpolate(r.Value, Math.Log10(t0)))).ToList();
            return Interpolate(rows, rT);
        }

        private static double Interpolate(IEnumerable<KeyValuePair<double, double>> points, double x)
        {
            return Interpolate(points.Select(p => (p.Key, p.Value)).ToList(), x);
        }

        private static double Interpolate(List<(double x, double y)> points, double x)
        {
            if (x <= points[0].x)
                return points[0].y;
            if (x >= points[points.Count - 1].x)
                return points[points.Count - 1].y;
            int i = points.FindIndex(p => p.x >= x);
            var (x0, y0) = points[i - 1];
            var (x1, y1) = points[i];
            return y0 + (y1 - y0) * (x - x0) / (x1 - x0);
        }
    }
}
