/*
 * Works out whether a delta-related input stays enabled (true) or is disabled (false), based on
 * the bound flags, the bound DeltaUse settings and the walls in the project. Any bound bool that
 * is true disables at once, before the walls are read. Otherwise every wall from
 * ServiceLocator.MainModelService is scanned to see whether there are LEFT and/or RIGHT walls.
 * Each side that has walls is then checked against its own DeltaUse value. The result is false
 * only when every side that has walls uses something other than DELTA_PHI.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Util;
using System;
using System.Windows;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
    class DeltaPhiEnableMultiConverter : IMultiValueConverter
    {

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool result = true;
            int countDeltaSet = 0;
            DeltaUse audeltaSet = DeltaUse.DELTA_PHI;
            DeltaUse adeltaSet = DeltaUse.DELTA_PHI;

            foreach (var val in values)
            {
                Type complexType = val.GetType();
                // Types are matched by short Name, so a bool and each DeltaUse are told apart
                // without casting first.
                if (typeof(bool).Name == complexType.Name)
                {
                    if ((bool)val)
                    {
                        result = false;
                        return result;
                    }
                }
                else if (complexType.Name == typeof(DeltaUse).Name)
                {
                    countDeltaSet++;
                    // The first DeltaUse in values belongs to the LEFT side; any later one belongs
                    // to the RIGHT side, and a third would overwrite the second.
                    if (countDeltaSet == 1)
                    {
                        audeltaSet = (DeltaUse)val;
                    }
                    else
                    {
                        adeltaSet = (DeltaUse)val;
                    }
                }
            }

            bool wasActive = false;
            bool passiveActive = false;
            // With no walls, both flags stay false, no branch below matches, and the result stays
            // true.
            foreach (Wall wall in ServiceLocator.MainModelService.GetAllWallsInProject())
            {
                if (wall.WallPlacement == WallPlacementEnum.LEFT)
                {
                    wasActive = true;
                }
                else if (wall.WallPlacement == WallPlacementEnum.RIGHT)
                {
                    passiveActive = true;
                }
            }

            // Example: only LEFT walls, and the first DeltaUse is not DELTA_PHI, so the second
            // branch matches and the result is false. With both sides present, one DELTA_PHI value
            // is enough to keep the input enabled.
            if ((wasActive && passiveActive && (audeltaSet != DeltaUse.DELTA_PHI && (adeltaSet != DeltaUse.DELTA_PHI))) ||
                (wasActive && !passiveActive && (audeltaSet != DeltaUse.DELTA_PHI)) ||
                (passiveActive && !wasActive && (adeltaSet != DeltaUse.DELTA_PHI)))
            {
                result = false;
            }

            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way converter; a binding that writes back gets null.
            return null;
        }
    }
}
