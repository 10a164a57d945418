/*
 * Converts enum values to strings by using their DescriptionAttribute text. When a member has no
 * description, or an empty one, the member name is used instead. Because
 * LocalizedDescriptionAttribute derives from DescriptionAttribute, it is found here as well and
 * gives localized text. Conversions to any other type go to EnumConverter.
 */
using System;
using System.ComponentModel;

namespace ParatiePlusModel
{
    public class EnumDescriptionTypeConverter : EnumConverter
    {
        public EnumDescriptionTypeConverter(Type type)
            : base(type)
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value != null)
                {
                    // A field exists only for a single named member. A combined flags value or an
                    // undefined number gives null here and falls through to an empty string.
                    var fi = value.GetType().GetField(value.ToString());
                    if (fi != null)
                    {
                        // Attributes inherited from elsewhere are not looked at. Only the first
                        // attribute found is used.
                        var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

                        if (attributes.Length == 0 || String.IsNullOrEmpty(attributes[0].Description))
                        {
                            return value.ToString();
                        }

                        return attributes[0].Description;
                    }
                }

                // A null value, or a value with no matching field, gives an empty string and not
                // the member name.
                return string.Empty;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
