/*
 * Turns an EdgeBoundaryConditionEnum into a bool for a pair of toggle buttons, and turns a checked
 * button back into the enum. The converter parameter holds the member name, "HYDROSTATIC" or
 * "SYMMETRIC", and picks which button a binding serves. Convert gives true only when the bound
 * value is that member. Every Convert call is logged at debug level.
 */
using log4net;
using ParatiePlusModel.Model;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
    public class EdgeBoundaryConditionEnumConverter : IValueConverter
    {
        /// <summary>
        /// A single static logger, shared by all instances, used only for the debug trace in
        /// Convert.
        /// </summary>
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(EdgeBoundaryConditionEnumConverter));

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool visibilityResult = false;
            // A null value or null parameter, or a parameter naming neither member, leaves the
            // result false.
            if (value != null && parameter != null)
            {
                // Unboxing throws if the bound value is not an EdgeBoundaryConditionEnum.
                EdgeBoundaryConditionEnum type = (EdgeBoundaryConditionEnum)value;
                switch (parameter.ToString())
                {
                    case "HYDROSTATIC":
                        visibilityResult = (type == EdgeBoundaryConditionEnum.HYDROSTATIC ? true : false);
                        break;
                    case "SYMMETRIC":
                        visibilityResult = (type == EdgeBoundaryConditionEnum.SYMMETRIC ? true : false);
                        break;
                }
            }
            // Logs the input and the bool it gave, so mismatched bindings can be traced.
            Logger.Debug("EdgeBoundaryConditionEnumConverter from:" + (value != null ? value.ToString() : null) + " to:" + visibilityResult.ToString());
            return visibilityResult;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the checked button writes: the parameter picks the condition, and the button WPF
            // clears writes nothing. A null parameter throws here.
            if (!(value is bool isChecked && isChecked)) return Binding.DoNothing;
            switch (parameter.ToString())
            {
                case "HYDROSTATIC":
                    return EdgeBoundaryConditionEnum.HYDROSTATIC;
                case "SYMMETRIC":
                    return EdgeBoundaryConditionEnum.SYMMETRIC;
                // A checked button with any other parameter writes null back to the source.
                default:
                    return null;
            }
        }
    }
}
