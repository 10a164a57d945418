/*
 * Binds radio buttons, one per wall behaviour with "FLEXIBLE" or "RIGID" as parameter, to a
 * WallBehaviorEnum property. Convert checks the button whose parameter names the current value,
 * and ConvertBack writes that button's behaviour back.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using log4net;
using ParatiePlusModel.Model;

namespace ParatiePlus.UI.Converter {
    public class WallBehaviourEnumConverter : IValueConverter {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(WallBehaviourEnumConverter));


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var isConverted = false;
            if (null != value && null != parameter) {
                // A value that is not a WallBehaviorEnum makes the cast throw; the error is logged
                // and the button stays unchecked instead of breaking the binding.
                try {
                    var value_ = (WallBehaviorEnum)value;
                    // An unrecognised parameter leaves the result false.
                    switch (parameter.ToString()) {
                        case "FLEXIBLE":
                            isConverted = value_ == WallBehaviorEnum.FLEXIBLE;
                            break;
                        case "RIGID":
                            isConverted = value_ == WallBehaviorEnum.RIGID;
                            break;
                    }
                }
                catch (Exception e) {
                    Logger.Error("error during wall behavior conversion", e);
                }
            }

            // Each call logs its input and result at debug level, including null input.
            Logger.Debug("WallBehaviourEnumConverter from:" + value?.ToString() + " to:" +
                         isConverted.ToString());
            return isConverted;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            // Only the checked button writes its behaviour; the button WPF clears writes nothing. A
            // missing or unknown parameter gives RIGID.
            if (!(value is bool bool_ && bool_)) return Binding.DoNothing;
            var conv_ = WallBehaviorEnum.RIGID; // default value
            if (null != parameter) {
                switch (parameter.ToString()) {
                    case "FLEXIBLE":
                        conv_ = WallBehaviorEnum.FLEXIBLE;
                        break;
                    case "RIGID":
                        conv_ = WallBehaviorEnum.RIGID;
                        break;
                }
            }

            return conv_;
        }
    }
}
