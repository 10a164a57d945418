// Stand-in for OxyPlot.Wpf's PlotView: a WPF control that shows a PlotModel, drawn by the PngExporter below
// into a bitmap; the model's InvalidatePlot redraws it. Mouse input is not handed to the Controller.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://oxyplot.org/wpf", "OxyPlot.Wpf")]

namespace OxyPlot.Wpf
{
    public class PlotView : Control, IPlotView
    {
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register(
            nameof(Model), typeof(PlotModel), typeof(PlotView), new PropertyMetadata(null, OnModelChanged));

        public PlotModel Model
        {
            get => (PlotModel)GetValue(ModelProperty);
            set => SetValue(ModelProperty, value);
        }

        public IPlotController Controller { get; set; }

        public PlotModel ActualModel => Model;

        Model IView.ActualModel => Model;

        /// <summary>
        /// Null when Controller is unset; OxyPlot's PlotView falls back to a default
        /// PlotController.
        /// </summary>
        public IController ActualController => Controller;

        public OxyRect ClientArea => new OxyRect(0, 0, ActualWidth, ActualHeight);

        public void ResetAllAxes()
        {
            Model?.ResetAllAxes();
            InvalidatePlot(false);
        }

        public void InvalidatePlot(bool updateData = true)
        {
            ((IPlotModel)Model)?.Update(updateData);
            InvalidateVisual();
        }

        /// <summary>
        /// Empty in this stub, as are the zoom rectangle and cursor methods below; OxyPlot's
        /// PlotView draws the tracker, zoom rectangle and cursor.
        /// </summary>
        public void HideTracker()
        {
        }

        public void ShowTracker(TrackerHitResult trackerHitResult)
        {
        }

        public void SetClipboardText(string text)
        {
            Clipboard.SetText(text);
        }

        public void SetCursorType(CursorType cursorType)
        {
        }

        public void HideZoomRectangle()
        {
        }

        public void ShowZoomRectangle(OxyRect rectangle)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (Model != null && ActualWidth >= 1 && ActualHeight >= 1)
            {
                var exporter = new PngExporter { Width = (int)ActualWidth, Height = (int)ActualHeight };
                drawingContext.DrawImage(exporter.ExportToBitmap(Model), new Rect(0, 0, ActualWidth, ActualHeight));
            }
        }

        private static void OnModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (PlotView)d;
            ((IPlotModel)e.OldValue)?.AttachPlotView(null);
            ((IPlotModel)e.NewValue)?.AttachPlotView(view);
            view.InvalidatePlot();
        }
    }
}
