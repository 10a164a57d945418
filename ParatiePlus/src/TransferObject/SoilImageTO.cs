/*
 * Pairs a soil texture file name with a bitmap loaded from the application's soil texture folder
 * and a colour. Two instances compare equal when their file names match.
 */
using ParatiePlus.Util;
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using log4net;

namespace ParatiePlus.TransferObject
{
    public class SoilImageTO
    {
         private static readonly ILog logger = LogManager.GetLogger(typeof(SoilImageTO));

        public SoilImageTO(string fileName)
        {
            FileName = fileName;
            // An empty name skips loading and leaves GraphicsImage null.
            if (FileName != "")
            {
                try {
                    GraphicsImage = new BitmapImage(new Uri(ServiceLocator.ApplicationService.SoilTexturePath + @"\" + fileName, UriKind.Absolute));
                } catch (Exception ex)
                {
                    logger.Error("SoilImageTO creation error. ", ex);
                    // The failure is logged and then rethrown, so the constructor still fails for
                    // the caller.
                    throw;
                }
            }
        }
        public string FileName { get; set; }
        public BitmapImage GraphicsImage { get; set; }

        public Color GraphicsColor { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            // Equality depends on FileName alone, which matches the hash below.
            if (obj is SoilImageTO) return FileName.Equals((obj as SoilImageTO).FileName);
            else return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            return FileName != null ? FileName.GetHashCode() : 0;
        }
    }
}
