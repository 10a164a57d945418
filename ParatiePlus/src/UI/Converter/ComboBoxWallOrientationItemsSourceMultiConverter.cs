/*
 * Builds the list of side labels, Left and/or Right, offered by a wall orientation combo box from
 * two bound Wall objects. values[0] controls the Left option and values[1] the Right option. A
 * missing or disabled wall removes its side, and when both walls are present and enabled both
 * labels are returned. Conversion is one-way.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusLocalization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
    /// <summary>
    /// ComboBox Wall Orientation ItemsSource Multi Converter
    /// </summary>
    class ComboBoxWallOrientationItemsSourceMultiConverter : IMultiValueConverter
    {
        /// <summary>
        /// convert to a value
        /// </summary>
        /// <param name="values">values</param>
        /// <param name="targetType">target types</param>
        /// <param name="parameter">parameters</param>
        /// <param name="culture">culture information</param>
        /// <returns>objects</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            List<string> lst = new List<string>();

            // While either binding is still unresolved, null is returned, so the combo gets no
            // items yet.
            if (values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
            {
                return null;
            }
            
            // The checks run in this order, so when both walls are null or disabled only Right is
            // offered and the list is never empty.
            if (values[0] == null)
            {
                lst.Add(SoilLayerStageDependentDataRes.Right);
                return lst;
            }
            if (values[1] == null)
            {
                lst.Add(SoilLayerStageDependentDataRes.Left);
                return lst;
            }
            // Reaching this point means both values are non-null, and each is read as a Wall to
            // check IsEnabled.
            if (values[0] != null && (values[0] as Wall).IsEnabled == false)
            {
                lst.Add(SoilLayerStageDependentDataRes.Right);
                return lst;
            }
            if (values[1] != null && (values[1] as Wall).IsEnabled == false)
            {
                lst.Add(SoilLayerStageDependentDataRes.Left);
                return lst;
            }

            // Both walls are present and enabled, and Left is listed first.
            lst.Add(SoilLayerStageDependentDataRes.Left);
            lst.Add(SoilLayerStageDependentDataRes.Right);
            return lst;
        }

        /// <summary>
        /// ConvertBack
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            //Dont use convert back
            throw new NotSupportedException();
        }
    }
}
