/*
 * Declares the contract that fits a drawing's X and Z extent into a view. It also renders a WPF
 * UIElement to JPEG or PNG bytes, with an option to copy the image to the clipboard.
 */
using ParatiePlus.Drawing.Util;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows;

namespace ParatiePlus.Service.Core
{
    public interface IGraphicService
    {
        GeometryInfo FitToView(
            double minX,
            double maxX,
            double minZ,
            double maxZ,
            double viewWidth,
            double viewHeight,
            double marginX,
            double marginY,
            bool zoom1_1);

        byte[] GetJpgImage(
            UIElement source,
            double scale,
            int quality,
            bool copyInClipBoard);

        /// <summary>
        /// imageWidth and imageHeight are passed by ref, so the caller's variables can be updated
        /// with the image size.
        /// </summary>
        byte[] GetPngImage(
            UIElement source,
            double scale,
            ref double imageWidth,
            ref double imageHeight,
            bool copyInClipBoard);

        /// <summary>
        /// This overload also takes an explicit width and height for the source, on top of the
        /// scale.
        /// </summary>
        byte[] GetPngImage(
            UIElement source,
            double width,
            double height,
            double scale,
            ref double imageWidth,
            ref double imageHeight,
            bool copyInClipBoard);
    }
}
