/*
 * Turns a converter parameter holding a version, written as "major" or "major.minor", into a
 * Visibility. Convert asks ApplicationService whether that version is enabled, and when the bound
 * value is a bool it combines the two with a logical AND. GetVersion does the parsing and reports
 * -1 for any part it cannot read.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using static ParatiePlus.Util.ServiceLocator;

namespace ParatiePlus.UI.Converter
{
    /// <summary>
    /// Converter fir version proprietà
    /// </summary>
    public class CheckVersionConverter : IValueConverter
    {
        /// <summary>
        /// Converter
        /// </summary>
        /// <param name="value">valore di input</param>
        /// <param name="targetType">tipo output</param>
        /// <param name="parameter">eventuale parametro xaml</param>
        /// <param name="culture">info cultura</param>
        /// <returns>results</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int major = -1;
            int minor = -1;
            // A null or unreadable parameter leaves major at -1, so the control ends up Collapsed
            // whatever the bound value is.
            GetVersion(parameter, out major, out minor);
            bool enable = false;
            if (major > -1)
            {
                // Minor is still -1 when the parameter had no dot. For example, "3" checks only
                // major 3, while "3.2" checks major 3 and minor 2.
                if (minor == -1)
                {
                    enable = ApplicationService.EnableForVersion(major);
                }
                else
                {
                    enable = ApplicationService.EnableForVersion(major, minor);
                }
            }


            // A null or non-bool value leaves the version result unchanged, while a bound false
            // hides the control even for an enabled version.
            if (value != null && value is bool)
            {
                enable = enable && (bool)value;
            }


            return enable ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// ConverBack
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>results</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        private static void GetVersion(object value, out int major, out int minor)
        {
            bool success = true;
            major = -1;
            minor = -1;

            if (value != null)
            {
                string candidate = value.ToString();

                if (candidate.Contains("."))
                {
                    // RemoveEmptyEntries drops empty pieces, so "3." yields only {"3"} and fails
                    // the length check. In "3.2.1" only the first two pieces are read.
                    string[] subs = candidate.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                    if (subs.Length > 1)
                    {
                        if (!Int32.TryParse(subs[0], out major))
                        {
                            success = false;
                        }

                        if (!Int32.TryParse(subs[1], out minor))
                        {
                            success = false;
                        }
                    }
                    else
                        success = false;
                }
                else
                {
                    if (!Int32.TryParse(candidate, out major))
                    {
                        success = false;
                    }
                }
            }

            // A partial parse such as "x.2" resets both parts, so a half-read version is never
            // returned.
            if (!success)
            {
                major = -1;
                minor = -1;
            }
        }

    }

}
