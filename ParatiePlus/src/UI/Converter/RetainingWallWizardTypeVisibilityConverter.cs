/*
 * Shows or hides wizard content depending on the retaining wall type chosen in the wizard. The
 * converter parameter selects the rule: "tieback" and "strutted" show the element only for the
 * matching multilevel excavation type, while "any" shows it for every type. Binding back is not
 * supported, and ConvertBack returns null.
 */
using log4net;
using ParatiePlus.TransferObject;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
    public class RetainingWallWizardTypeVisibilityConverter : IValueConverter
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(RetainingWallWizardTypeVisibilityConverter));

        public object Convert(object? value, Type? targetType, object? parameter, CultureInfo? culture)
        {
            Visibility result = Visibility.Hidden;
            if (value != null && parameter != null)
            {
                try
                {
                    // The cast runs before the switch, so even with "any" a value that is not a
                    // RetainingWallWizardEnum ends in the catch and stays Hidden.
                    RetainingWallWizardEnum methodEnum = (RetainingWallWizardEnum)value;

                    // The parameter is lower-cased first, so "Tieback" and "TIEBACK" select the
                    // same case; an unknown parameter leaves the result Hidden.
                    switch (parameter.ToString()!.ToLower())
                    {
                        case "tieback":
                            if (methodEnum == RetainingWallWizardEnum.MULTILEVEL_TIEBACK_EXCAVATION)
                            {
                                result = Visibility.Visible;
                            }
                            break;
                        case "strutted":
                            if (methodEnum == RetainingWallWizardEnum.MULTILEVEL_STRUTTED_EXCAVATION)
                            {
                                result = Visibility.Visible;
                            }
                            break;
                        case "any":
                            result = Visibility.Visible;
                            break;
                    }
                }
                catch (Exception e)
                {
                    Logger.Error("error during retaining wall type conversion", e);
                }
            }
            Logger.Debug("RetainingWallWizardTypeVisibilityConverter from:" + value + " to:" + result);
            return result;
        }

        public object? ConvertBack(object value, Type targetType, object? parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
