// Stand-in for OxyPlot.Wpf's XpsExporter: prints a PlotModel, rendered as an image by the PngExporter
// stand-in, through WPF's print dialog.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace OxyPlot.Wpf
{
    public class XpsExporter
    {
        public double Width { get; set; }

        public double Height { get; set; }

        public void Print(IPlotModel model)
        {
            var dialog = new PrintDialog();
            if (dialog.ShowDialog() != true)
                return;
            var bitmap = new PngExporter { Width = (int)Width, Height = (int)Height }.ExportToBitmap(model);
            var visual = new DrawingVisual();
            using (var context = visual.RenderOpen())
                context.DrawImage(bitmap, new Rect(0, 0, Width, Height));
            dialog.PrintVisual(visual, "OxyPlot");
        }
    }
}
