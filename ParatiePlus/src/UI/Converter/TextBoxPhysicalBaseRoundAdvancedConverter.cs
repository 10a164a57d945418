using ParatiePlus.Util;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
    /// <summary>
    /// Rounds a physical quantity for display and widens the rounding so that a small non-zero
    /// value does not show as zero.
    /// </summary>
    public class TextBoxPhysicalBaseRoundAdvancedConverter : IValueConverter
    {
        /// <summary>
        /// Ricorda il tipo dell'oggetto convertito in entrata.
        /// </summary>
        private Type rememberType = null;

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object returnValue = null;
            int decimalDigits = 4; //default number of round decimals;

            if (parameter != null && parameter is int) //if a round decimal digits of converter are passed, set to round digits to display
            {
                decimalDigits = (int)parameter;
            }
            if (value != null)
            {
                // The type is kept so that ConvertBack can build the same quantity type; one
                // instance shared by several bindings keeps only the last type converted.
                this.rememberType = value.GetType();//memorizzo il tipo
                // The type needs a public parameterless constructor, or creation throws.
                object intVal = Activator.CreateInstance(rememberType);
                if (value is PhysicalBase)
                {
                    PhysicalBase tmpValue = value as PhysicalBase;
                    if (tmpValue != null && tmpValue.Value != null)
                    {
                        var tmpDouble = tmpValue.Value;

                        ((PhysicalBase)intVal).Value = Math.Round(tmpValue.Value.Value, decimalDigits);
                        returnValue = intVal;

                        //se l'arrotondamento azzera un valore non nullo, aumenta le cifre decimali
                        if (((PhysicalBase)intVal).Value == 0 && tmpDouble != 0)
                        {
                            // The loop stops before 16 because Math.Round accepts at most 15
                            // decimal digits.
                            for (int i = decimalDigits; i++ < 15 && ((PhysicalBase)intVal).Value == 0;)
                            {
                                ((PhysicalBase)intVal).Value = Math.Round(tmpValue.Value.Value, i);
                            }
                        }
                    }
                }
            }
            return returnValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object returnValue = null;
            // Empty text yields a default instance of the remembered type, not null.
            if (value != null && !string.IsNullOrEmpty(value.ToString()) && rememberType != null)
            {
                double tmpDouble;
                // Dots become the current culture's decimal separator before parsing, so with a
                // culture using comma decimals, both 1.5 and 1,5 read as 1.5.
                if (double.TryParse(value.ToString().Replace(" ", string.Empty).Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out tmpDouble))
                {
                    // The type needs a constructor taking a double.
                    returnValue = Activator.CreateInstance(rememberType, tmpDouble);
                }
            }
            else if (rememberType != null)
            {
                returnValue = Activator.CreateInstance(rememberType); //istanzio il tipo
            }
            return returnValue;
        }
        #endregion

    }
}
