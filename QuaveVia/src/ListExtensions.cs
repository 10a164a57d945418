/*
 * Linearly interpolates a y value at position z from (z, y) pairs, sorting a copy of the points
 * first and clamping any z outside their range to the end values.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace QuaveVia;

public static class ListExtensions
{
    public static double InterpolateDy(this List<(double, double)> points, double z)
    {
        if (points == null || points.Count == 0)
        {
            throw new ArgumentException("Void point list");
        }

        var sorted = points.OrderBy(p => p.Item1).ToList();

        if (z <= sorted.First().Item1)
        {
            return sorted.First().Item2;
        }

        if (z >= sorted.Last().Item1)
        {
            return sorted.Last().Item2;
        }

        for (int i = 1; i < sorted.Count; i++)
        {
            (double z1, double y1) = sorted[i - 1];
            (double z2, double y2) = sorted[i];

            if (z >= z1 && z <= z2)
            {
                // This is the fraction of the way through the segment; for example, points
                // (0,0),(10,20) and z=2.5 give t=0.25 and a result of 5.
                double t = (z - z1) / (z2 - z1);
                return y1 + (t * (y2 - y1));
            }
        }

        throw new InvalidOperationException("Cannot interpolate requested value.");
    }
}
