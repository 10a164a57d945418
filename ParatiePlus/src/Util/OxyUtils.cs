/*
 * Helpers around OxyPlot views. They show a plot in a larger window, export a plot as an image to
 * the clipboard or to the screenshot gallery, and draw aligned dimension marks onto a plot model.
 * The enlarge methods move a PlotModel from its source view into an EnlargedOxyView and give it
 * back when the window closes, because a PlotModel can be attached to only one view at a time. The
 * export methods render at the view's current on-screen size and ignore any failure.
 */
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Series;
using OxyPlot.Wpf;
using ParatiePlus.UI.View;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;

namespace ParatiePlus.Util
{
    public class OxyUtils
    {
        /// <summary>
        /// Opens modally and shares the model rather than building a new one, so zoom or pan done
        /// while enlarged is still on the model when it returns to the source view.
        /// </summary>
        public static void ShowEnlarged(PlotView sourcePlotView, Window owner = null, string title = null)
        {
            if (sourcePlotView == null || sourcePlotView.Model == null)
                return;

            // Usa il Model direttamente, senza clonare
            var model = sourcePlotView.Model;

            var finestra = new EnlargedOxyView
            {
                Owner = owner,
                Title = title ?? model.Title ?? "Grafico ingrandito"
            };

            // Trasferisci il Model alla nuova finestra
            sourcePlotView.Model = null;
            // The source must release the model before the new view takes it; otherwise OxyPlot
            // refuses a model already held by another view.
            finestra.PlotView.Model = model;

            // Al termine, ripristina il Model al PlotView originale
            finestra.Closed += (s, e) =>
            {
                // Detaches from the enlarged view first for the same one-view-per-model rule, then
                // reattaches to the source.
                finestra.PlotView.Model = null;
                sourcePlotView.Model = model;
            };

            finestra.ShowDialog();
        }

        /// <summary>
        /// Same as the overload above, but the caller picks modal or not; with Show the method
        /// returns at once and the source view stays empty until the window closes.
        /// </summary>
        public static void ShowEnlarged(PlotView sourcePlotView, Window owner = null, string title = null, bool modal = true)
        {
            if (sourcePlotView == null || sourcePlotView.Model == null)
                return;

            // Usa il Model direttamente, senza clonare
            var model = sourcePlotView.Model;

            var finestra = new EnlargedOxyView
            {
                Owner = owner,
                Title = title ?? model.Title ?? "Grafico ingrandito"
            };

            // Trasferisci il Model alla nuova finestra
            sourcePlotView.Model = null;
            finestra.PlotView.Model = model;

            // Al termine, ripristina il Model al PlotView originale
            finestra.Closed += (s, e) =>
            {
                finestra.PlotView.Model = null;
                sourcePlotView.Model = model;
            };

            if (modal)
                finestra.ShowDialog();
            else
                finestra.Show();
        }

        /// <summary>
        /// Puts the plot on the system clipboard as a PNG sized to the view's ActualWidth and
        /// ActualHeight rounded to integers; both arguments must be non-null or nothing happens.
        /// </summary>
        public static void OxyC_CopyToClipboard(PlotModel plotmodel, PlotView plotview)
        {
            if ((plotmodel != null) && (plotview != null))
            {
                try
                {
                    // exports the plotmodel to a bitmapImage
                    int width = (int)System.Math.Round(plotview.ActualWidth);
                    int height = (int)System.Math.Round(plotview.ActualHeight);

                    OxyPlot.Wpf.PngExporter export = new OxyPlot.Wpf.PngExporter();
                    export.Width = width;
                    export.Height = height;

                    // This sets the model's own background, so the on-screen plot also stays white
                    // afterwards.
                    plotmodel.Background = OxyColors.White;
                    BitmapSource bm = export.ExportToBitmap(plotmodel);
                    MemoryStream ms = new MemoryStream();
                    // The PNG is written to memory, rewound and decoded into a System.Drawing
                    // image, which is the form the Windows Forms clipboard call takes.
                    export.Export(plotmodel, ms);
                    ms.Position = 0;
                    System.Windows.Forms.Clipboard.SetImage(System.Drawing.Image.FromStream(ms));
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Renders the plot to a JPEG at quality 100, passes the bytes to the image service and
        /// opens the gallery dialog with what AddImage returns; any failure is swallowed and
        /// nothing is shown.
        /// </summary>
        public static void OxyC_SaveScreenShot(PlotModel plotModel, PlotView plotView)
        {
            if ((plotModel != null) && (plotView != null))
            {
                try
                {
                    // exports the plotmodel to a bitmapImage
                    int width = (int)System.Math.Round(plotView.ActualWidth);
                    int height = (int)System.Math.Round(plotView.ActualHeight);

                    OxyPlot.Wpf.PngExporter export = new OxyPlot.Wpf.PngExporter();
                    export.Width = width;
                    export.Height = height;

                    plotModel.Background = OxyColors.White;
                    BitmapSource bm = export.ExportToBitmap(plotModel);
                    //convert the bitmapimage to bitmapencoder
                    var encoder = new JpegBitmapEncoder();
                    encoder.QualityLevel = 100;

                    byte[] buffer = new byte[0];
                    using (MemoryStream ms = new MemoryStream())
                    {
                        encoder.Frames.Add(BitmapFrame.Create(bm));
                        encoder.Save(ms);
                        buffer = ms.ToArray();
                        ms.Close();
                    }

                    ScreenshotGalleryView screenshotViewer = new ScreenshotGalleryView(ServiceLocator.ImageService.AddImage(buffer));
                    screenshotViewer.ShowDialog();
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Draws an aligned dimension onto plm: two arrows from the midpoint out to offset copies
        /// of the end points, the text at the midpoint turned along the line, and two extension
        /// lines from each original point to its offset copy. Everything is appended to plm and
        /// nothing is removed; two identical points draw nothing.
        /// </summary>
        public static void OxyC_AlignedMeasure(PlotModel plm, double x1, double y1, double x2, double y2, double offset, string txt, OxyColor dimlinecolor, OxyColor txtcolor)
        {
            double p1x, p1y, p2x, p2y;

            //swap points, first point must be at left
            if (x1 <= x2)
            {
                // Putting the leftmost point first keeps Dx at zero or above, so a positive offset
                // moves the dimension to the side of the normal (-Dy, Dx), whatever order the
                // caller passes the points in.
                p1x = x1;
                p1y = y1;
                p2x = x2;
                p2y = y2;
            }
            else
            {
                p1x = x2;
                p1y = y2;
                p2x = x1;
                p2y = y1;
            }

            // calculate distances between points
            double Dx = p2x - p1x;
            double Dy = p2y - p1y;
            double Dist = System.Math.Sqrt(System.Math.Pow(Dx, 2) + System.Math.Pow(Dy, 2));

            if (Dist > 0)
            {
                // Example: points (0,0) and (4,3) with offset 1 give Dist 5 and unit normal (-0.6,
                // 0.8), so p3 = (-0.6, 0.8), p4 = (3.4, 3.8) and the midpoint is (1.4, 2.3).
                double p3x = p1x - offset * Dy / Dist;
                double p3y = p1y + offset * Dx / Dist;
                double p4x = p2x - offset * Dy / Dist;
                double p4y = p2y + offset * Dx / Dist;
                double pmx = 0.5 * (p3x + p4x);
                double pmy = 0.5 * (p3y + p4y);

                //dimension lines 
                {
                    var la1 = new ArrowAnnotation();
                    {
                        la1.Color = dimlinecolor;
                        la1.EndPoint = new DataPoint(p3x, p3y);
                        la1.StartPoint = new DataPoint(pmx, pmy);
                        la1.StrokeThickness = 1;
                        plm.Annotations.Add(la1);
                        //----
                        var la2 = new ArrowAnnotation();
                        {
                            la2.Color = dimlinecolor;
                            la2.EndPoint = new DataPoint(p4x, p4y);
                            la2.StartPoint = new DataPoint(pmx, pmy);
                            la2.StrokeThickness = 1;
                            plm.Annotations.Add(la2);
                            //text
                            var textannotation = new TextAnnotation();
                            textannotation.FontSize = 12;
                            textannotation.Stroke = txtcolor;
                            textannotation.Text = txt;
                            textannotation.TextPosition = new DataPoint(pmx, pmy);
                            textannotation.TextHorizontalAlignment = OxyPlot.HorizontalAlignment.Center;
                            // The angle comes from data units, so the text follows the line on
                            // screen only when both axes share a scale; with Dx at zero or above
                            // it stays between -90 and 90 degrees.
                            textannotation.TextRotation = -System.Math.Atan2(Dy, Dx) * 180 / System.Math.PI;
                            textannotation.StrokeThickness = 0;
                            plm.Annotations.Add(textannotation);
                            //----
                        }
                    }
                }

                //connection lines 
                {
                    // The extension lines are added as line series rather than annotations, so
                    // they join the model's series collection.
                    var s1 = new OxyPlot.Series.LineSeries();
                    {
                        s1.Color = dimlinecolor;
                        s1.StrokeThickness = 1;
                        s1.Points.Add(new DataPoint(p1x, p1y));
                        s1.Points.Add(new DataPoint(p3x, p3y));
                        plm.Series.Add(s1);
                        //----
                        var s2 = new OxyPlot.Series.LineSeries();
                        {
                            s2.Color = dimlinecolor;
                            s2.StrokeThickness = 1;
                            s2.Points.Add(new DataPoint(p2x, p2y));
                            s2.Points.Add(new DataPoint(p4x, p4y));
                            plm.Series.Add(s2);
                            //----
                        }
                    }
                }
            }//Dist >0
        }

        public static void OxyC_AlignedMeasure(PlotModel plm, double x1, double y1, double x2, double y2, double offset, string txt)
        {
            // Uses red dimension lines and black text.
            OxyC_AlignedMeasure(plm, x1, y1, x2, y2, offset, txt, OxyColors.Red, OxyColors.Black);
        }
    }
}
