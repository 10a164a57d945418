/*
 * Produces a true or false flag from a multi-binding for a tieback's Z input. Any Wall among the
 * values makes the flag true at once. Otherwise, the first PhysicalLength is read as z, and the
 * result of PeldeRo_Utility.TiebackOnVerticalTopLine for the current stage, taken from
 * ServiceLocator.ApplicationService, decides the flag.
 */
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
    class TiebackZEnabledMultiConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool visible = false;
            foreach (var value in values)
            {
                if (value is Wall)
                {
                    if(value != null)
                    {
                        visible = true;
                        break;
                    }
                }

            }
            if(!visible)
            {
                foreach (var value in values)
                {
                    // Only the first PhysicalLength is consulted, because the loop breaks right
                    // after it.
                    if (value is PhysicalLength)
                    {
                        double z = (value as PhysicalLength).Value.Value;
                        visible = QuaveVia.PeldeRo_Utility.PeldeRo_Utility.TiebackOnVerticalTopLine(ServiceLocator.ApplicationService.CurrentStage, z);
                        break;
                    }

                }
            }


            // When the values hold neither a Wall nor a PhysicalLength, the flag stays false.
            return visible;
        }

        /// <summary>
        /// This direction returns null and pushes nothing back to the sources.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;

        }
        #endregion
    }
}
