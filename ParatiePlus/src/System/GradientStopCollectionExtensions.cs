/*
 * Samples a gradient's colour at a position from 0 to 1 by sorting the stops, finding the pair
 * around that position and blending each ARGB channel linearly.
 */
using System.Linq;
using System.Windows.Media;

namespace System
{
    public static class GradientStopCollectionExtensions
    {
        public static Color GetRelativeColor(this GradientStopCollection collection, double offset)
        {
            // An empty collection throws on the index lookups that follow.
            var orderedStops = collection.OrderBy(x => x.Offset).ToArray();
            if (offset <= 0)
                return orderedStops[0].Color;
            if (offset >= 1)
                return orderedStops[orderedStops.Length - 1].Color;
            var previousGradientStop = orderedStops[0];
            GradientStop? nextGradientStop = null;
            foreach (var gradientStop in orderedStops)
            {
                if (gradientStop.Offset >= offset)
                {
                    nextGradientStop = gradientStop;
                    break;
                }
                previousGradientStop = gradientStop;
            }

            // Reached when every stop lies before the offset, e.g. stops at 0 and 0.5 sampled at
            // 0.7.
            if (nextGradientStop == null)
                return orderedStops[orderedStops.Length - 1].Color;
            // Also covers an offset before the first stop, where both references stay on that
            // stop, so no division by zero occurs.
            if (nextGradientStop.Offset == previousGradientStop.Offset)
                return nextGradientStop.Color;

            // Stops at 0 (red 0) and 1 (red 200) sampled at 0.333 give 0.33, so red becomes 66.
            offset = Math.Round((offset - previousGradientStop.Offset) / (nextGradientStop.Offset - previousGradientStop.Offset),2);
            byte alpha = (byte)((nextGradientStop.Color.A - previousGradientStop.Color.A) * offset + previousGradientStop.Color.A);
            byte red = (byte)((nextGradientStop.Color.R - previousGradientStop.Color.R) * offset + previousGradientStop.Color.R);
            byte green = (byte)((nextGradientStop.Color.G - previousGradientStop.Color.G) * offset + previousGradientStop.Color.G);
            byte blue = (byte)((nextGradientStop.Color.B - previousGradientStop.Color.B) * offset + previousGradientStop.Color.B);
            return Color.FromArgb(alpha,red, green, blue);
        }
    }
}
