// Stand-in for OxyPlot.Wpf's PngExporter: renders a PlotModel with OxyPlot.SkiaSharp's PngExporter and hands
// the PNG back as a WPF bitmap.
using System.IO;
using System.Windows.Media.Imaging;

namespace OxyPlot.Wpf
{
    public class PngExporter
    {
        public int Width { get; set; }

        public int Height { get; set; }

        /// <summary>Writes the model as a PNG image to the stream.</summary>
        public void Export(IPlotModel model, Stream stream)
        {
            new OxyPlot.SkiaSharp.PngExporter { Width = Width, Height = Height }.Export(model, stream);
        }

        public BitmapSource ExportToBitmap(IPlotModel model)
        {
            using var stream = new MemoryStream();
            Export(model, stream);
            stream.Position = 0;
            return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
        }
    }
}
