/*
 * Shows a panel for one response factor regulation method and hides it otherwise. Each element
 * binds to the method value and passes its method name as the parameter, so only the panel whose
 * name matches the current method becomes Visible. The fallback is Hidden, not Collapsed, so
 * hidden panels still take up layout space. The conversion is one-way, and ConvertBack returns
 * null.
 */
using log4net;
using ParatiePlusModel.Model;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
    public class ResponseFactorRegulationMethodVisibilityConverter : IValueConverter
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ResponseFactorRegulationMethodBooleanConverter));

        public object Convert(object? value, Type? targetType, object? parameter, CultureInfo? culture)
        {
            // Stays Hidden for a null value or parameter, an unknown parameter, or a value that
            // cannot be unboxed as the enum; the failed cast is logged, not thrown.
            Visibility result = Visibility.Hidden;
            if (value != null && parameter != null)
            {
                try
                {
                    ResponseFactorRegulationMethodsEnum methodEnum = (ResponseFactorRegulationMethodsEnum)value;

                    switch (parameter.ToString())
                    {
                        case "Eurocode":
                            if (methodEnum == ResponseFactorRegulationMethodsEnum.Eurocode)
                            {
                                result = Visibility.Visible;
                            }
                            break;
                        case "Ntc":
                            if (methodEnum == ResponseFactorRegulationMethodsEnum.Ntc)
                            {
                                result = Visibility.Visible;
                            }
                            break;
                        case "Other":
                            if (methodEnum == ResponseFactorRegulationMethodsEnum.Other)
                            {
                                result = Visibility.Visible;
                            }
                            break;
                    }
                }
                catch (Exception e)
                {
                    Logger.Error("error during response factor method conversion", e);
                }
            }
            // Logged on every call, so a binding that re-evaluates often writes one debug line
            // each time.
            Logger.Debug("ResponseFactorRegulationMethodVisibilityConverter from:" + value + " to:" + result);
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
