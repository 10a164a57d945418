/*
 * Maps a SeismicMethodEnum to a bool for a pair of buttons that choose between the automatic and
 * the manual seismic method, each binding with its method name as the converter parameter. Convert
 * tells whether the bound method is the button's method, and ConvertBack turns the checked button
 * into its method.
 */
using log4net;
using ParatiePlusModel.Model;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
    public class SeismicMethodBooleanConverter : IValueConverter
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(SeismicMethodBooleanConverter));

        public object Convert(object? value, Type? targetType, object? parameter, CultureInfo? culture)
        {
            // Stays false for a null value or parameter, for a parameter other than exactly
            // "AUTOMATIC" or "MANUAL", or for a value that fails the cast to the enum, which is
            // logged.
            bool result = false;
            if (value != null && parameter != null)
            {
                try
                {
                    SeismicMethodEnum methodEnum = (SeismicMethodEnum)value;

                    switch (parameter.ToString())
                    {
                        case "AUTOMATIC":
                            result = methodEnum == SeismicMethodEnum.AUTOMATIC;
                            break;
                        case "MANUAL":
                            result = methodEnum == SeismicMethodEnum.MANUAL;
                            break;
                    }
                }
                catch (Exception e)
                {
                    Logger.Error("error during seismic method conversion", e);
                }
            }
            Logger.Debug("SeismicMethodBooleanConverter from:" + value + " to:" + result);
            return result;
        }

        public object ConvertBack(object value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Only the checked button writes its method; the button WPF clears writes nothing.
            if (!(value is bool useVisible && useVisible)) return Binding.DoNothing;
            // AUTOMATIC is the result when the parameter is null or unknown, so a checked button
            // with a bad parameter selects the automatic method.
            SeismicMethodEnum seismicMethodEnum = SeismicMethodEnum.AUTOMATIC;

            if (parameter != null)
            {
                switch (parameter.ToString())
                {
                    case "AUTOMATIC":
                        seismicMethodEnum = SeismicMethodEnum.AUTOMATIC;
                        break;
                    case "MANUAL":
                        seismicMethodEnum = SeismicMethodEnum.MANUAL;
                        break;
                }
            }
            return seismicMethodEnum;
        }
    }
}
