/*
 * Builds the localized drained or undrained clay label for a multi-binding that supplies two Soil
 * objects. The second Soil decides whether the soil is clay at all, and the first supplies the
 * ClayBehaviour to name. A null, short or non-Soil input array, or a soil that is not clay, gives
 * empty text.
 */
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
    public class SoilClayBehaviourEnumFromSoilConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Mebers

        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }
            if (value.Length < 2)
            {
                return string.Empty;
            }

            if (!(value[0] is Soil) || !(value[1] is Soil))
            {
                return string.Empty;
            }

            // The binding order matters: index 0 is read only for ClayBehaviour and index 1 only
            // for Behaviour, so both may be the same Soil.
            Soil clayBehaviour = value[0] as Soil;
            Soil soil = value[1] as Soil;

            if (soil.Behaviour == SoilBehaviourEnum.CLAY)
            {
                switch (clayBehaviour.ClayBehaviour)
                {
                    case SoilClayBehaviourEnum.DRAINED:

                        return SoilPropertyRes.SoilType_ClayDrained;

                    case SoilClayBehaviourEnum.UNDRAINED:
                        return SoilPropertyRes.SoilType_ClayUnrained;
                }
            }

            else
                return string.Empty;

            // Reached when the soil is clay but ClayBehaviour is neither DRAINED nor UNDRAINED.
            return string.Empty;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            // The label is display-only and cannot be turned back into the two Soil objects.
            throw new NotSupportedException();
        }
        #endregion
    }
}
