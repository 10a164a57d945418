/*
 * Loads a screenshot for display: the bound value is a file name inside the image service's
 * temporary image folder, which is read into a bitmap frame for WPF.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using log4net;
using ParatiePlus.Service.Core.Impl;

namespace ParatiePlus.UI.Converter
{
    public class ScreenshotPathConverter : IValueConverter
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ScreenshotPathConverter));

        public object Convert(object? value, Type? targetType, object? parameter, CultureInfo? culture)
        {
            if (value != null)
                try
                {
                    using var stream = new FileStream(
                        Path.Combine(ImageService.TemporaryBaseFolder!, ImageService.TemporaryImageSubFolder, value.ToString()),
                        FileMode.Open,
                        FileAccess.Read);
                    // OnLoad reads the whole image into memory before returning, so the using
                    // declaration can close the stream without breaking the image.
                    return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                }
                catch (Exception e)
                {
                    logger.Error("Cannot map to image", e);
                }

            // Reached for a null value, or when the file cannot be opened or decoded, including a
            // null base folder, which makes Path.Combine throw.
            return string.Empty;
        }

        public object? ConvertBack(object value, Type targetType, object? parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
