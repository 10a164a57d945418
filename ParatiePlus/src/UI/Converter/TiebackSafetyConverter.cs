/*
 * Chooses a status icon pack URI for a tieback check. The YES icon appears when the absolute
 * reaction is strictly below the smaller of the absolute geotechnical and structural resistances,
 * and NO appears otherwise. A value that is not a TiebackSafety gives null.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Linq;
using System.Windows.Data;
using VerificationModule.Output;

namespace ParatiePlus.UI.Converter
{
    class TiebackSafetyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var TiebackSafety = value as TiebackSafety;
            if (value != null && TiebackSafety!=null)
            {
                // For example, a reaction of -80 against resistances of 120 and 95 compares 80
                // with 95 and gives YES. A reaction equal to the smaller resistance gives NO.
                if (Math.Abs(TiebackSafety.Reaction.Value.Value) < Math.Min(Math.Abs(TiebackSafety.GeotechnicalResistance.Value.Value), Math.Abs(TiebackSafety.StructuralResistance.Value.Value)))
                {
                    return "/ParatiePlus;component/UI/Skin/Icon/StatusTiebackVerification/StatusYES.png";
                }
                else
                {
                    return "/ParatiePlus;component/UI/Skin/Icon/StatusTiebackVerification/StatusNO.png";

                }
            }
            return null;
        }

        /// <summary>
        /// An icon path cannot be turned back into a check, so this returns null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
