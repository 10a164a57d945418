/*
 * Rounds a PhysicalBase quantity for display in a text box and parses the edited text back into
 * the same quantity type. Convert records the runtime type of the bound value in rememberType, and
 * ConvertBack uses that type to rebuild an instance. A ConvertBack before any non-null Convert
 * therefore returns null. One instance shared by bindings of different quantity types rebuilds
 * whichever type it saw last.
 */
using ParatiePlus.Util;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
    public class TextBoxPhysicalBaseRoundConverter : IValueConverter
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

            // An int parameter overrides the default of four decimals. A parameter of any other
            // type, such as a string written in XAML, leaves four.
            if (parameter != null && parameter is int) //if a round decimal digits of converter are passed, set to round digits to display
            {
                decimalDigits = (int)parameter;
            }
            if (value != null)
            {
                this.rememberType = value.GetType();//memorizzo il tipo
                // This needs a public parameterless constructor on the bound type. The instance is
                // created for every non-null value but returned only when the value is a
                // PhysicalBase.
                object intVal = Activator.CreateInstance(rememberType);
                if (value is PhysicalBase)
                {
                    // For a null Value, the default-constructed instance is returned unchanged.
                    // Otherwise the value is rounded; for example, 3.14159265 with four digits
                    // becomes 3.1416.
                    if ((value as PhysicalBase).Value != null)
                    {
                        ((PhysicalBase)intVal).Value = Math.Round((value as PhysicalBase).Value.Value, decimalDigits);
                    }
                    returnValue = intVal;
                }
            }
            return returnValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object returnValue = null;
            // A PhysicalPure arriving from the target is unwrapped to its Value before parsing.
            if (value is PhysicalPure)
                value = ((PhysicalPure)value).Value;

            if (value != null && !String.IsNullOrEmpty(value.ToString()) && rememberType != null)
            {
                double tmpDouble;
                // Spaces are stripped and the text is parsed with the current culture, so "1
                // 250.5" becomes 1250.5 where the dot is the decimal separator. The remembered
                // type is then built through its constructor taking one double. Text that fails to
                // parse leaves null.
                if (double.TryParse(value.ToString().Replace(" ", string.Empty), out tmpDouble))
                {
                    returnValue = Activator.CreateInstance(rememberType, tmpDouble);
                }
            }
            else if (rememberType != null)
            {
                // Null or empty text produces a default instance of the remembered type rather
                // than null.
                returnValue = Activator.CreateInstance(rememberType); //istanzio il tipo
            }
            return returnValue;
        }
        #endregion
    }
}
