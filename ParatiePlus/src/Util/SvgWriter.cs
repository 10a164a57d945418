/*
 * Collects closed paths and text labels in memory and writes them all as one SVG document when
 * SaveToFile is called. AddClosedPath and AddText only queue entries, and nothing reaches disk
 * before SaveToFile. That method fits the bounding box of all queued paths into the image and
 * flips the y axis. It emits paths before texts, so labels are drawn over the shapes. Path
 * coordinates are scaled, while text coordinates are used unchanged as image pixels.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Clipper2Lib
{
    /// <summary>
    /// SVG writer of the Clipper2 SVG utility (distributed as source, not in the Clipper2 package),
    /// with the members the seepage debug drawing uses: closed paths are scaled into the image,
    /// texts are written where the caller places them. Colours are ARGB.
    /// </summary>
    public class SvgWriter
    {
        private class PathInfo
        {
            public PathD Path;
            public uint BrushColor;
            public uint PenColor;
            public double PenWidth;
        }

        private class TextInfo
        {
            public string Text;
            public int X;
            public int Y;
            public int FontSize;
            public uint FontColor;
        }

        /// <summary>
        /// Shared by every path in the output: SaveToFile writes nonzero for FillRule.NonZero and
        /// evenodd for any other value.
        /// </summary>
        private readonly FillRule fillRule;
        private readonly string fontName;
        private readonly List<PathInfo> paths = new List<PathInfo>();
        private readonly List<TextInfo> texts = new List<TextInfo>();

        public SvgWriter(FillRule fillRule, string fontName, int fontSize, uint fontColor)
        {
            this.fillRule = fillRule;
            this.fontName = fontName;
        }

        public void AddClosedPath(PathD path, uint brushColor, uint penColor, double penWidth, bool showCoords, bool isClosed)
        {
            paths.Add(new PathInfo { Path = path, BrushColor = brushColor, PenColor = penColor, PenWidth = penWidth });
        }

        public void AddText(string text, int x, int y, int fontSize, uint fontColor)
        {
            texts.Add(new TextInfo { Text = text, X = x, Y = y, FontSize = fontSize, FontColor = fontColor });
        }

        public void SaveToFile(string fileName, int maxWidth, int maxHeight, int margin)
        {
            // Bounding box of all points in all queued paths; texts take no part in it. With no
            // paths the extremes keep their start values, but then no path element is written
            // either.
            double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
            foreach (PathInfo info in paths)
            {
                foreach (PointD point in info.Path)
                {
                    if (point.x < minX) minX = point.x;
                    if (point.x > maxX) maxX = point.x;
                    if (point.y < minY) minY = point.y;
                    if (point.y > maxY) maxY = point.y;
                }
            }
            double scale = 1.0;
            // A box with zero width or height, such as a single point or a horizontal line, would
            // divide by zero, so the scale stays 1. Otherwise the smaller ratio keeps the aspect.
            // Example: an 800 by 600 image with margin 20 and a box 100 wide and 50 high gives
            // min(760/100, 560/50) = 7.6.
            if (maxX > minX && maxY > minY)
            {
                scale = System.Math.Min((maxWidth - 2.0 * margin) / (maxX - minX), (maxHeight - 2.0 * margin) / (maxY - minY));
            }
            // Invariant culture keeps a decimal point in every number whatever the machine's
            // locale, as SVG requires.
            CultureInfo inv = CultureInfo.InvariantCulture;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<?xml version=\"1.0\" standalone=\"no\"?>");
            sb.AppendLine(string.Format(inv, "<svg width=\"{0}px\" height=\"{1}px\" viewBox=\"0 0 {0} {1}\" version=\"1.1\" xmlns=\"http://www.w3.org/2000/svg\">", maxWidth, maxHeight));
            foreach (PathInfo info in paths)
            {
                StringBuilder d = new StringBuilder();
                for (int i = 0; i < info.Path.Count; i++)
                {
                    double x = (info.Path[i].x - minX) * scale + margin;
                    // SVG y grows downward, so y is measured from the top of the box. With the
                    // example above, point (100, 0) lands at x = 100 * 7.6 + 20 = 780 and y = (50
                    // - 0) * 7.6 + 20 = 400.
                    double y = (maxY - info.Path[i].y) * scale + margin;
                    d.Append(string.Format(inv, "{0}{1:0.##} {2:0.##} ", i == 0 ? "M " : "L ", x, y));
                }
                // Z closes every path, so all queued paths are drawn closed.
                d.Append('Z');
                sb.AppendLine(string.Format(inv, "<path d=\"{0}\" style=\"fill:{1}; fill-opacity:{2:0.##}; fill-rule:{3}; stroke:{4}; stroke-opacity:{5:0.##}; stroke-width:{6:0.##};\"/>",
                    d, Rgb(info.BrushColor), Alpha(info.BrushColor), fillRule == FillRule.NonZero ? "nonzero" : "evenodd", Rgb(info.PenColor), Alpha(info.PenColor), info.PenWidth));
            }
            foreach (TextInfo text in texts)
            {
                // Text positions are written as given and do not go through the path scale. The
                // text is escaped so that XML special characters stay literal.
                sb.AppendLine(string.Format(inv, "<text x=\"{0}\" y=\"{1}\" font-family=\"{2}\" font-size=\"{3}\" fill=\"{4}\">{5}</text>",
                    text.X, text.Y, fontName, text.FontSize, Rgb(text.FontColor), System.Security.SecurityElement.Escape(text.Text)));
            }
            sb.AppendLine("</svg>");
            File.WriteAllText(fileName, sb.ToString());
        }

        private static string Rgb(uint color)
        {
            // Keeps the low 24 bits as six hex digits and drops alpha: 0x80FF0000 gives #FF0000.
            return "#" + (color & 0xFFFFFF).ToString("X6", CultureInfo.InvariantCulture);
        }

        private static double Alpha(uint color)
        {
            // Takes the top byte as an opacity from 0 to 1: 0x80 gives 128/255, which the 0.##
            // format writes as 0.5.
            return (color >> 24) / 255.0;
        }
    }
}
