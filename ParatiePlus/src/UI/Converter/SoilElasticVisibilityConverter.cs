/*
 * Shows or collapses a panel of elastic soil inputs. The converter parameter names the panel
 * ("ElasticConstant", "ElasticVariable" or "ElasticWinkler"), and the bound value supplies the
 * elastic property type. A Soil is Visible only when it is clay and its ElasticProperty matches
 * the panel. A bare SoilElasticPropertyEnum value skips the clay check. Every other case,
 * including a null value or a null or non-string parameter, collapses.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Windows;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
    class SoilElasticVisibilityConverter:IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return Visibility.Collapsed;

            var stringParam = parameter as string;
            if(null == stringParam)
                return Visibility.Collapsed;


            SoilElasticPropertyEnum elasticPropertyType;
            // behavior starts true so that a raw enum value, which carries no soil behaviour, is
            // judged by the property match alone.
            bool behavior = true, visibilityEnabled=false;
            Soil soil = value as Soil;

            // A value that is not a Soil is unboxed directly to SoilElasticPropertyEnum.
            if(null != soil)
            {
                elasticPropertyType = soil.ElasticProperty;
                behavior = soil.Behaviour == SoilBehaviourEnum.CLAY;
            }
            else
                elasticPropertyType  = (SoilElasticPropertyEnum)value;

            #region tabular match
            // Each parameter string pairs with one enum member. For example, parameter
            // "ElasticWinkler" with WINKLER_CONSTANTS on a clay soil gives Visible, while the same
            // pair on a sand soil collapses.
            if (stringParam == "ElasticConstant" && elasticPropertyType == SoilElasticPropertyEnum.CONSTANT_MODULI)
                visibilityEnabled = true;
            else if (stringParam == "ElasticVariable" && elasticPropertyType == SoilElasticPropertyEnum.VARIABLE_MODULI)
                visibilityEnabled = true;
            else if (stringParam == "ElasticWinkler" && elasticPropertyType == SoilElasticPropertyEnum.WINKLER_CONSTANTS)
                visibilityEnabled = true;
            #endregion

            if(behavior && visibilityEnabled)
                return Visibility.Visible;

            return Visibility.Collapsed;
        }

        /// <summary>
        /// Visibility cannot be mapped back to a soil, so this direction returns null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
