/*
 * Maps a FLACSoilModelEnum to Visibility, so a panel shows only for the soil model named in its
 * converter parameter. The parameter must be a string equal to the member name. For example,
 * SOFT_SOIL with "SOFT_SOIL" gives Visible, and with "ELASTIC" gives Collapsed. A null value, a
 * non-string parameter, or a member outside the five tested gives Collapsed.
 */
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Windows;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
    internal class FlacModelVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return Visibility.Collapsed;

            string targetModel = parameter as string;
            if (targetModel == null) return Visibility.Collapsed;

            // Unboxing throws if the bound value is not a FLACSoilModelEnum.
            FLACSoilModelEnum flacModel = (FLACSoilModelEnum)value;

            if (flacModel == FLACSoilModelEnum.PLASTIC_HARDENING)
            {
                return targetModel == "PLASTIC_HARDENING" ? Visibility.Visible : Visibility.Collapsed;
            }
            else if (flacModel == FLACSoilModelEnum.MOHR_COULOMB)
            {
                return targetModel == "MOHR_COULOMB" ? Visibility.Visible : Visibility.Collapsed;
            }
            else if (flacModel == FLACSoilModelEnum.ELASTIC)
            {
                return targetModel == "ELASTIC" ? Visibility.Visible : Visibility.Collapsed;
            }
            else if (flacModel == FLACSoilModelEnum.SOFT_SOIL)
            {
                return targetModel == "SOFT_SOIL" ? Visibility.Visible : Visibility.Collapsed;
            }
            else if (flacModel == FLACSoilModelEnum.MODIFIED_CAMCLAY)
            {
                return targetModel == "MODIFIED_CAMCLAY" ? Visibility.Visible : Visibility.Collapsed;
            }

            // Reached for any enum member not tested above.
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; nothing is written back.
            return null;
        }
    }
}
