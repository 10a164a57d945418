/*
 * Decides whether a tieback verification input is enabled, using the DesignProperty's
 * TiebackSafetyCode and a parameter naming the input. "FS_GEO" is enabled only under NTC, "XsiA3"
 * under TRADITIONAL or EC7, and "gammaS" under any of those three codes. "FS_STR" is never
 * enabled. An unknown parameter, a null parameter or a value that is not a DesignProperty gives
 * false.
 */
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
    class TiebackSafetyVerificationParametersEnableConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || !(value is DesignProperty) || parameter == null)
                return false;

            var desProp = value as DesignProperty;
            // The parameter is matched by its ToString text, exactly and case-sensitively.
            switch (parameter.ToString())
            {
                case "FS_GEO":
                    return desProp.TiebackSafetyCode == TiebackSafetyCode.NTC;
                case "FS_STR":
                    return false;
                case "XsiA3":
                    return desProp.TiebackSafetyCode == TiebackSafetyCode.TRADITIONAL ||
                        desProp.TiebackSafetyCode == TiebackSafetyCode.EC7;
                case "gammaS":
                    return desProp.TiebackSafetyCode == TiebackSafetyCode.TRADITIONAL ||
                        desProp.TiebackSafetyCode == TiebackSafetyCode.EC7 || desProp.TiebackSafetyCode == TiebackSafetyCode.NTC;
            }
            return false;
        }

        /// <summary>
        /// This direction returns null and does not write to the DesignProperty.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
