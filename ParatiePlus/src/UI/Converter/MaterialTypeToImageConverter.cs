using ParatiePlusModel.Model.ModelObject;
using System;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
    /// <summary>
    /// Returns a pack URI string for the material icon; the binding target converts it to an image.
    /// </summary>
    public class MaterialTypeToImageConverter : IValueConverter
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
            // An empty string counts as no selection, giving no icon.
            if (value == null || value is string && (string)value == string.Empty) return null;
            // Exact types are tested in this order, so a subclass of one of these materials takes
            // the first matching icon.
            if (value is SteelMaterial) return "/ParatiePlus;component/UI/Skin/Icon/Material/steel.png";
            if (value is ConcreteMaterial) return "/ParatiePlus;component/UI/Skin/Icon/Material/concrete.png";
            if (value is SteelRebarMaterial) return "/ParatiePlus;component/UI/Skin/Icon/Material/steelRebar.png";
            if (value is WoodMaterial) return "/ParatiePlus;component/UI/Skin/Icon/Material/wood.png";
            if (value is UserMaterial) return "/ParatiePlus;component/UI/Skin/Icon/Material/user.png";
            // Any other material type shows no icon.
            return null;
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
