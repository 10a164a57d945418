/*
 * Turns a soil behaviour enum value into its localized display text from SoilPropertyRes, and
 * turns that text back into the enum, so a binding can show and edit behaviour through translated
 * strings. Convert parses value.ToString(), so the source may be the enum itself or a string
 * holding a member name. ConvertBack compares the incoming text against each resource string in
 * turn. A value outside the five listed members maps to the Other text in one direction and to
 * OTHER in the other.
 */
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
    public class SoilBehaviourEnumConverter :IValueConverter
    {
        #region IValueConverter Mebers
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null source gives empty text rather than any behaviour name.
            if (value == null)
            {
                return string.Empty;
            }

            // Parsing the string form accepts either a boxed enum or its name; for example, "SILT"
            // becomes SILT and yields the Silt resource text.
            switch ((SoilBehaviourEnum)Enum.Parse(typeof(SoilBehaviourEnum), value.ToString()))
            {
                case SoilBehaviourEnum.CLAY:
                    return SoilPropertyRes.SoilType_Clay;

                case SoilBehaviourEnum.OTHER:
                    return SoilPropertyRes.SoilType_Other;

                case SoilBehaviourEnum.ROCK:
                    return SoilPropertyRes.SoilType_Rock;

                case SoilBehaviourEnum.SAND_GRAVEL:
                    return SoilPropertyRes.SoilType_SandGravel;

                case SoilBehaviourEnum.SILT:
                    return SoilPropertyRes.SoilType_Silt;

                default:
                    return SoilPropertyRes.SoilType_Other;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The comparison is exact and case-sensitive, so the text must equal the resource
            // string of the current UI language. Anything that matches none of the five resource
            // strings falls to OTHER at the end.
            if (value.ToString() == SoilPropertyRes.SoilType_Clay)
            {
                return SoilBehaviourEnum.CLAY;
            }
            else if (value.ToString() == SoilPropertyRes.SoilType_Other)
            {
                return SoilBehaviourEnum.OTHER;
            }
            else if (value.ToString() == SoilPropertyRes.SoilType_Rock)
            {
                return SoilBehaviourEnum.ROCK;
            }
            else if (value.ToString() == SoilPropertyRes.SoilType_SandGravel)
            {
                return SoilBehaviourEnum.SAND_GRAVEL;
            }
            else if (value.ToString() == SoilPropertyRes.SoilType_Silt)
            {
                return SoilBehaviourEnum.SILT;
            }
            else
            {
                return SoilBehaviourEnum.OTHER;
            }
        }
        #endregion
    }
}
