/*
 * Shows a panel only for the concrete section type named by its parameter (Solid, Tangent, Secant
 * or Tshape), and collapses it otherwise. The match works like a boolean check and is then mapped
 * to Visible or Collapsed. A null value or parameter collapses the panel, and ConvertBack returns
 * null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using ParatiePlusModel.Model;

namespace ParatiePlus.UI.Converter {
    internal class WallSectionTypeBooleanVisibilityConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var isConverted = false;
            if (null != value && null != parameter) {
                // A value of another type makes this cast throw; nothing catches it.
                var value_ = (ConcreteSectionTypeEnum)value;
                switch (parameter.ToString()) {
                    case "Solid":
                        isConverted = value_ == ConcreteSectionTypeEnum.Solid;
                        break;
                    case "Tangent":
                        isConverted = value_ == ConcreteSectionTypeEnum.Tangent;
                        break;
                    case "Secant":
                        isConverted = value_ == ConcreteSectionTypeEnum.Secant;
                        break;
                    case "Tshape":
                        isConverted = value_ == ConcreteSectionTypeEnum.Tshape;
                        break;
                }
            }
            
            if (isConverted) {
                return Visibility.Visible;
            } else {
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return null;
        }
    }
}
