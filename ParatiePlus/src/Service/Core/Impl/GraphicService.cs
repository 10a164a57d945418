/*
 * Maps model coordinates to the screen and captures WPF elements as images. FitToView turns an X/Z
 * bounding box, a view size and margins into scale factors (PUXS, PUZS) and offsets (POXS, POZS)
 * that centre the box. The Z scale is negative, so Z grows upward on screen. Each capture method
 * draws the element through a VisualBrush onto a DrawingVisual scaled by scale, renders that into
 * a RenderTargetBitmap and encodes it as JPEG or PNG bytes, optionally also putting the bitmap on
 * the clipboard. The capture work runs inside Dispatcher.CurrentDispatcher.Invoke and hands
 * results out through captured locals.
 */
using System;
using System.Linq;
using ParatiePlus.Drawing.Util;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows;
using System.IO;
using System.Windows.Threading;
using System.Windows.Interop;

using log4net;

namespace ParatiePlus.Service.Core.Impl
{
    public class GraphicService : IGraphicService
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(GraphicService));

        /// <summary>
        /// The offsets are chosen so that, under screen = PO + PU × coordinate, the box centre
        /// lands in the middle of the area inside the margins. Example with zoom1_1: X 0..10, Z
        /// 0..5, a 220×70 view and margins of 10 give a 200×50 area, with scaleX 20 and scaleY 10.
        /// The smaller scale, 10, is used for both axes, so POXS = 10 − 50 + 100 = 60 and POZS = 10
        /// + 25 + 25 = 60. That sends X 0..10 to 60..160 and Z 0..5 to 60..10.
        /// </summary>
        public GeometryInfo FitToView(double minX, double maxX, double minZ, double maxZ, double viewWidth, double viewHeight, double marginX, double marginY, bool zoom1_1)
        {
            GeometryInfo geoInfo = new GeometryInfo();
            // This value is the X scale when the box has zero width, which avoids dividing by
            // zero.
            double minZoom = 0.00000000001;
            double viewPortWidth = viewWidth;
            double viewPortHeight = viewHeight;
            double xCenter = (minX + maxX) / 2;
            double yCenter = (minZ + maxZ) / 2;
            // Considera i 2 margini
            viewPortWidth -= (2 * marginX);
            viewPortHeight -= (2 * marginY);
            double scaleX = minZoom; //default ok with minX == maxX  for optimize performace
            if (maxX != minX) scaleX = Math.Abs(viewPortWidth / (maxX - minX));
            double scaleY = Math.Abs(viewPortHeight / (maxZ - minZ));

            // Without zoom1_1 each axis gets its own scale, so the box fills the whole area and
            // its shape is stretched; in the example above PUXS would be 20 and PUZS −10.
            if (zoom1_1 == false)
            {
                geoInfo.PUXS = scaleX;
                geoInfo.PUZS = -scaleY;
                // *** Considera il margine
                geoInfo.POXS = marginX - geoInfo.PUXS * xCenter + viewPortWidth / 2;
                geoInfo.POZS = marginY - geoInfo.PUZS * yCenter + viewPortHeight / 2;
            }
            else
            {
                // With zoom1_1 the smaller scale wins, so the box fits both ways and keeps its
                // aspect ratio, with the spare room on the other axis split evenly.
                if (scaleX < scaleY)
                {
                    geoInfo.PUXS = scaleX;
                    geoInfo.PUZS = -scaleX;
                }
                else
                {
                    geoInfo.PUXS = scaleY;
                    geoInfo.PUZS = -scaleY;
                }
                geoInfo.POXS = marginX - geoInfo.PUXS * xCenter + viewPortWidth / 2;
                geoInfo.POZS = marginY - geoInfo.PUZS * yCenter + viewPortHeight / 2;
            }
            return geoInfo;
        }

        /// <summary>
        /// Captures the element at its current RenderSize, so the element must already be laid out;
        /// the JPEG is at 96 DPI, which is one pixel per unit at scale 1.
        /// </summary>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        public byte[] GetJpgImage(UIElement source, double scale, int quality, bool copyInClipboard)
        {
            byte[] _imageArray = null;
            // Invoke runs the delegate synchronously on the calling thread's dispatcher, so
            // _imageArray is set before the method returns.
            Dispatcher.CurrentDispatcher.Invoke(() =>
            {
                double actualHeight = source.RenderSize.Height;
                double actualWidth = source.RenderSize.Width;

                double renderHeight = actualHeight * scale;
                double renderWidth = actualWidth * scale;

                // The pixel size is the element size times scale, truncated: a 400×300 element at
                // scale 2 gives an 800×600 bitmap.
                RenderTargetBitmap renderTarget = new RenderTargetBitmap((int)(renderWidth), (int)renderHeight, 96, 96, PixelFormats.Pbgra32);
                VisualBrush sourceBrush = new VisualBrush(source);

                DrawingVisual drawingVisual = new DrawingVisual();
                DrawingContext drawingContext = drawingVisual.RenderOpen();

                using (drawingContext)
                {
                    // Drawing in element units under the scale transform makes the drawn rectangle
                    // match the bitmap's pixel size.
                    drawingContext.PushTransform(new ScaleTransform(scale, scale));
                    drawingContext.DrawRectangle(sourceBrush, null, new Rect(new Point(0, 0), new Point(actualWidth, actualHeight)));
                }
                renderTarget.Render(drawingVisual);

                JpegBitmapEncoder jpgEncoder = new JpegBitmapEncoder();
                // JpegBitmapEncoder accepts quality levels from 1 to 100.
                jpgEncoder.QualityLevel = quality;
                jpgEncoder.Frames.Add(BitmapFrame.Create(renderTarget));

                using (MemoryStream stream = new MemoryStream())
                {
                    jpgEncoder.Save(stream);
                    _imageArray = stream.ToArray();
                }
                // The clipboard receives the uncompressed rendered bitmap, not the JPEG bytes.
                if (copyInClipboard)
                {
                    //copia la screenshot in clipboard, per poterla incollare in excel, o word
                    System.Windows.Clipboard.SetImage(renderTarget);
                }
            });
            return _imageArray;
        }

        /// <summary>
        /// Unlike the JPEG capture, this overload first lays the element out at its natural size,
        /// and it reports the image's physical size in centimetres through the ref parameters.
        /// </summary>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        public byte[] GetPngImage(UIElement source, double scale, ref double imageWidth, ref double imageHeight, bool copyInClipBoard)
        {
            // SCREENSHOT
            logger.Debug($"Inizio Creazione ScreenShoot **************************************");
            double width = 0, height = 0;
            byte[] _imageArray = null;
            Dispatcher.CurrentDispatcher.Invoke(() =>
            {
                // Measuring with unbounded space makes DesiredSize the size the element asks for
                // regardless of its container; the element is then arranged at that size before
                // capture.
                source.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                source.UpdateLayout();
                source.Arrange(new Rect(source.DesiredSize));

                double actualHeight = source.DesiredSize.Height;
                double actualWidth = source.DesiredSize.Width;

                 double renderHeight = actualHeight * scale;
                double renderWidth = actualWidth * scale;
                double renderRatio = renderHeight / renderWidth;

                // This is centimetres per 96-DPI unit, that is 2.54 / 96, so a render width of 800
                // reports about 21.17 cm.
                const double CONVERTER_PIXEL_CM = 0.02645833;  // 1 pixel % 0.02645833 cm                
                double imageWidthtemp_cm = renderWidth * CONVERTER_PIXEL_CM;
                double imageHeighttemp_cm = renderHeight * CONVERTER_PIXEL_CM;
                width = imageWidthtemp_cm;
                height = imageHeighttemp_cm;
                // The bitmap is 150 DPI, so its pixel count grows by 150/96 while its physical
                // size stays that of the 96-DPI render: 800 units become 1250 pixels.
                RenderTargetBitmap renderTarget = new RenderTargetBitmap((int)((renderWidth * 150) / 96), (int)(((renderHeight * 150) / 96)), 150, 150, PixelFormats.Pbgra32);

                VisualBrush sourceBrush = new VisualBrush(source);

                DrawingVisual drawingVisual = new DrawingVisual();
                DrawingContext drawingContext = drawingVisual.RenderOpen();

                using (drawingContext)
                {
                    drawingContext.PushTransform(new ScaleTransform(scale, scale));
                    // The rectangle is given in element units and scaled by the pushed
                    // transform, and it is trimmed by 10 units.
                    drawingContext.DrawRectangle(sourceBrush, null, new Rect(new Point(0, 0), new Point(actualWidth - 10, actualHeight - 10)));
                }
                    renderTarget.Render(drawingVisual);

                    PngBitmapEncoder pngEncoder = new PngBitmapEncoder();
                    pngEncoder.Frames.Add(BitmapFrame.Create(renderTarget));

                    using (MemoryStream stream = new MemoryStream())
                    {
                        pngEncoder.Save(stream);
                        _imageArray = stream.ToArray();
                    }
                    if (copyInClipBoard == true)
                    {
                        //copia la screenshot in clipboard, per poterla incollare in excel, o word
                        System.Windows.Clipboard.SetImage(renderTarget);
                    }
            });
            // The ref outputs are written after Invoke returns, from locals set inside the
            // delegate.
            imageWidth = width;
            imageHeight = height;

            // END SCREENSHOT
            return _imageArray;
        }

        /// <summary>
        /// Takes the capture size from width and height instead of measuring the element, so no
        /// layout pass runs and the caller decides the area that is drawn.
        /// </summary>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        public byte[] GetPngImage(UIElement source, double width, double height, double scale, ref double imageWidth, ref double imageHeight, bool copyInClipBoard)
        {
            // SCREENSHOT
            double width_intern = 0, height_intern = 0;
            byte[] _imageArray = null;
            Dispatcher.CurrentDispatcher.Invoke(() =>
            {
                double actualHeight = height;
                double actualWidth = width;

                double renderHeight = actualHeight * scale;
                double renderWidth = actualWidth * scale;
                double renderRatio = renderHeight / renderWidth;

                const double CONVERTER_PIXEL_CM = 0.02645833;  // 1 pixel % 0.02645833 cm                
                double imageWidthtemp_cm = renderWidth * CONVERTER_PIXEL_CM;
                double imageHeighttemp_cm = renderHeight * CONVERTER_PIXEL_CM;
                width_intern = imageWidthtemp_cm;
                height_intern = imageHeighttemp_cm;
                // Uses the same 150 DPI sizing as the other PNG overload: a width of 600 at scale
                // 1 gives 937 pixels after 937.5 is truncated.
                RenderTargetBitmap renderTarget = new RenderTargetBitmap((int)((renderWidth * 150) / 96), (int)(((renderHeight * 150) / 96)), 150, 150, PixelFormats.Pbgra32);

                VisualBrush sourceBrush = new VisualBrush(source);

                DrawingVisual drawingVisual = new DrawingVisual();
                DrawingContext drawingContext = drawingVisual.RenderOpen();

                using (drawingContext)
                {
                    drawingContext.PushTransform(new ScaleTransform(scale, scale));
                    drawingContext.DrawRectangle(sourceBrush, null, new Rect(new Point(0, 0), new Point(actualWidth - 10, actualHeight - 10)));
                }
                renderTarget.Render(drawingVisual);

                PngBitmapEncoder pngEncoder = new PngBitmapEncoder();
                pngEncoder.Frames.Add(BitmapFrame.Create(renderTarget));

                using (MemoryStream stream = new MemoryStream())
                {
                    pngEncoder.Save(stream);
                    _imageArray = stream.ToArray();
                }
                if (copyInClipBoard == true)
                {
                    //copia la screenshot in clipboard, per poterla incollare in excel, o word
                    System.Windows.Clipboard.SetImage(renderTarget);
                }
            });
            // Reports centimetres built from the requested dimensions.
            imageHeight = height_intern;
            imageWidth = width_intern;
            // END SCREENSHOT
            return _imageArray;
        }
    }
}
