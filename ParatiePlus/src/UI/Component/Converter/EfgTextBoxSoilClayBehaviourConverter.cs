/*
 * One-way WPF converter that turns a SoilClayBehaviourEnum value into its localized display text
 * from SoilPropertyRes. Null, UNDEFINED and any value not in the switch produce an empty string.
 * ConvertBack always yields null, so edits cannot flow back to the source.
 */
#region Using

using System;
using System.Globalization;
using System.Windows.Data;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusLocalization;

#endregion

namespace ParatiePlus.UI.Component.Converter
{
    class EfgTextBoxSoilClayBehaviourConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return "";

            // Unboxing cast, so the value must be a boxed SoilClayBehaviourEnum. Any other type
            // throws InvalidCastException here.
            switch ((SoilClayBehaviourEnum)value)
            {
                case SoilClayBehaviourEnum.UNDEFINED:
                    return "";
                case SoilClayBehaviourEnum.DRAINED:
                    return SoilPropertyRes.SoilType_ClayDrained;
                case SoilClayBehaviourEnum.UNDRAINED:
                    return SoilPropertyRes.SoilType_ClayUnrained;
            }
            // Reached for enum values with no case above, such as a numeric value outside the
            // named members.
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
