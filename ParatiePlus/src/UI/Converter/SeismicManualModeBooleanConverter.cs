/*
 * Maps a SeismicManualModeEnum to a bool for a set of buttons, one per manual seismic mode, each
 * binding with the mode name as the converter parameter. Convert tells whether the bound mode is
 * the button's mode, and ConvertBack turns a checked button into its mode. The parameter strings
 * are matched case-sensitively against WOOD, MONONOBE_OKABE and SEMIRIGID.
 */
using log4net;
using ParatiePlusModel.Model;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
    public class SeismicManualModeBooleanConverter : IValueConverter
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(SeismicManualModeBooleanConverter));

        /// <summary>
        /// Falls back to false for a null value or parameter, a parameter matching no case, or a
        /// value that cannot be unboxed as the enum; that last case is logged as an error, not
        /// thrown.
        /// </summary>
        public object Convert(object? value, Type? targetType, object? parameter, CultureInfo? culture)
        {
            bool result = false;
            if (value != null && parameter != null)
            {
                try
                {
                    SeismicManualModeEnum manualModality = (SeismicManualModeEnum)value;

                    switch (parameter.ToString())
                    {
                        case "WOOD":
                            result = manualModality == SeismicManualModeEnum.WOOD;
                            break;
                        case "MONONOBE_OKABE":
                            result = manualModality == SeismicManualModeEnum.MONONOBE_OKABE;
                            break;
                        case "SEMIRIGID":
                            result = manualModality == SeismicManualModeEnum.SEMIRIGID;
                            break;
                    }
                }
                catch (Exception e)
                {
                    Logger.Error("error during seismic manual mode conversion", e);
                }
            }
            Logger.Debug("SeismicManualModeBooleanConverter from:" + value + " to:" + result);
            return result;
        }
        public object ConvertBack(object value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Only the checked button writes its mode; the button WPF clears writes nothing.
            if (!(value is bool useVisible && useVisible)) return Binding.DoNothing;
            // WOOD is the result when the parameter is null or names no mode, so a mistyped
            // parameter such as "Wood" on a checked button writes WOOD.
            SeismicManualModeEnum manualModalityEnum = SeismicManualModeEnum.WOOD;

            if (parameter != null)
            {
                switch (parameter.ToString())
                {
                    case "WOOD":
                        manualModalityEnum = SeismicManualModeEnum.WOOD;
                        break;
                    case "MONONOBE_OKABE":
                        manualModalityEnum = SeismicManualModeEnum.MONONOBE_OKABE;
                        break;
                    case "SEMIRIGID":
                        manualModalityEnum = SeismicManualModeEnum.SEMIRIGID;
                        break;
                }
            }
            return manualModalityEnum;
        }
    }
}
