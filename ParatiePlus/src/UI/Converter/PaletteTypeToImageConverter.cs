using static ParatiePlus.UI.ViewModel.XYplotsViewModel;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
    /// <summary>
    /// Returns a pack URI string for the preview image of each colour palette.
    /// </summary>
    public class PaletteTypeToImageConverter : IValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Anything other than an AvailableColorOptions gives no image, so a null or wrongly
            // typed binding does not throw.
            if (value == null || !(value is AvailableColorOptions))
            {
                return null;
            }

            switch ((AvailableColorOptions)value)
            {
                    case AvailableColorOptions.COLORS_PALETTE_1:
                        return "/ParatiePlus;component/UI/Skin/Icon/XYPalettes/Palette_1.png";
                   
                    case AvailableColorOptions.COLORS_PALETTE_2:
                       return "/ParatiePlus;component/UI/Skin/Icon/XYPalettes/Palette_2.png";
                    

                    case AvailableColorOptions.GRAY_SCALE:
                        return "/ParatiePlus;component/UI/Skin/Icon/XYPalettes/grey6.png";
              
                    case AvailableColorOptions.RAINBOW:
                        return "/ParatiePlus;component/UI/Skin/Icon/XYPalettes/Rainbow.png";

                    // Palette options added later show no image until they get a case here.
                    default:
                        return null;
            }
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
          return null;
        }
    }
}
