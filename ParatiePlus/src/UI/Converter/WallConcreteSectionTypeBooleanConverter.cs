/*
 * Checks a radio button when the bound concrete section type equals the one its parameter names
 * (Solid, Tangent, Secant or Tshape). It gives false for a null value, a null parameter or any
 * other name, and ConvertBack returns null.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using log4net;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.UI.Converter {
    internal class WallConcreteSectionTypeBooleanConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var isConverted = false;
            if (null != value && null != parameter) {
                // Nothing catches this cast, so a value that is not a ConcreteSectionTypeEnum
                // throws out of the conversion.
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

            return isConverted;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return null;
        }
    }
}
