/*
 * WPF converter between a PhysicalBase quantity and its numeric text. Convert records the runtime
 * type of the quantity it displays. ConvertBack then parses the edited text and builds a new
 * instance of that type through Activator, so Convert must run before ConvertBack can return a
 * quantity. The last accepted input string is remembered and shown once in its typed form, instead
 * of the reformatted number.
 */
#region Using

using System;
using System.Globalization;
using System.Windows.Data;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

#endregion

namespace ParatiePlus.UI.Component.Converter
{
    /// <summary>
    /// Converter which converts the value for all Value based Textboxes
    /// </summary>
    class EfgTextBoxValueConverter : IValueConverter
    {
        /// <summary>
        /// Concrete PhysicalBase type seen by the last Convert. It is used by ConvertBack to
        /// construct the matching quantity.
        /// </summary>
        private Type rememberType;
        /// <summary>
        /// Text that was accepted by ConvertBack. The next Convert shows it verbatim, so typing
        /// "1.50" is not rewritten to "1.5" while the user edits.
        /// </summary>
        private string lastConvertBackString = null;

        /// <summary>
        /// Converts the Physical Base Value for using it in a binding
        /// </summary>
        /// <param name="value">Source</param>
        /// <param name="targetType">TargetType</param>
        /// <param name="parameter">Parameter</param>
        /// <param name="culture">Culture</param>
        /// <returns>Converted metric binding value</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object retValue = null;
            if (value != null && value is PhysicalBase)
            {
                this.rememberType = value.GetType();

                if ((value as PhysicalBase) != null)
                    if ((value as PhysicalBase).Value.HasValue)
                    {
                        // Without remembered text, the value is formatted with up to 15 decimals
                        // and no trailing zeros, using the current culture. For example, 2.50
                        // gives "2.5" and 3.0 gives "3".
                        retValue = lastConvertBackString ?? ((value as PhysicalBase).Value.Value)
                                                                  .ToString("0.###############");
                        // Cleared after one use so later source updates show the formatted number
                        // again.
                        lastConvertBackString = null;
                    }
            }
            return retValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object retValue = null;
            if (value != null && !string.IsNullOrEmpty(value.ToString()) && this.rememberType != null)
            {
                var convertvalue = value.ToString();
                // Spaces are removed and '.' becomes the current culture decimal separator, so a
                // dot is always accepted. For example, in a culture using ',', "1 234.5" becomes
                // "1234,5" and parses as 1234.5.
                convertvalue = convertvalue.Replace(" ", "").Replace(".",
                                                                    CultureInfo.CurrentCulture.NumberFormat
                                                                               .NumberDecimalSeparator);
                double result;
                if (Double.TryParse(convertvalue,out result))
                {
                    if (value is string)
                    {
                        // Only string input is remembered for echoing back by Convert.
                        lastConvertBackString = (string)value;
                    }
                    // The remembered type must have a constructor taking the parsed double.
                    retValue = Activator.CreateInstance(this.rememberType, result);
                }
                else
                {
                    // Unparseable input is returned as the cleaned text, not as a quantity.
                    return convertvalue;
                }
                    
            }
            else
            {
                // Empty input produces a new empty quantity through the parameterless constructor.
                // If Convert never recorded a type, the result stays null.
                if (this.rememberType != null) retValue = Activator.CreateInstance(this.rememberType);
            }

            return retValue;
        }
    }
}
