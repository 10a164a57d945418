/*
 * Maps a ResponseFactorRegulationMethodsEnum to a bool for a group of buttons, one per method,
 * each binding with its method name as the converter parameter. Convert reports whether the bound
 * value equals the button's method, and ConvertBack turns a checked button back into that method.
 * The parameter strings must match the case labels exactly, because the comparison is
 * case-sensitive.
 */
using log4net;
using ParatiePlusModel.Model;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
    public class ResponseFactorRegulationMethodBooleanConverter : IValueConverter
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ResponseFactorRegulationMethodBooleanConverter));

        /// <summary>
        /// Returns false for a null value or parameter, for a parameter that matches no case label,
        /// and when the value cannot be unboxed as the enum; that last case is logged as an error
        /// instead of being thrown.
        /// </summary>
        public object Convert(object? value, Type? targetType, object? parameter, CultureInfo? culture)
        {
            bool result = false;
            if (value != null && parameter != null)
            {
                try
                {
                    ResponseFactorRegulationMethodsEnum methodEnum = (ResponseFactorRegulationMethodsEnum)value;

                    switch (parameter.ToString())
                    {
                        case "Eurocode":
                            result = methodEnum == ResponseFactorRegulationMethodsEnum.Eurocode;
                            break;
                        case "Ntc":
                            result = methodEnum == ResponseFactorRegulationMethodsEnum.Ntc;
                            break;
                        case "Other":
                            result = methodEnum == ResponseFactorRegulationMethodsEnum.Other;
                            break;
                    }
                }
                catch (Exception e)
                {
                    Logger.Error("error during response factor method conversion", e);
                }
            }
            // Every call is logged at debug level, including the false fallback.
            Logger.Debug("ResponseFactorRegulationMethodBooleanConverter from:" + value + " to:" + result);
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the checked button writes its method; the button WPF clears writes nothing.
            if (!(value is bool visible && visible)) return Binding.DoNothing;
            // Other is the result when the parameter is null or names no method, so a lower-case
            // parameter such as "eurocode" on a checked button writes Other.
            ResponseFactorRegulationMethodsEnum methodEnum = ResponseFactorRegulationMethodsEnum.Other;

            if (parameter != null)
            {
                switch (parameter.ToString())
                {
                    case "Eurocode":
                        methodEnum = ResponseFactorRegulationMethodsEnum.Eurocode;
                        break;
                    case "Ntc":
                        methodEnum = ResponseFactorRegulationMethodsEnum.Ntc;
                        break;
                    case "Other":
                        methodEnum = ResponseFactorRegulationMethodsEnum.Other;
                        break;
                }
            }
            return methodEnum;
        }
    }
}
