/*
 * Small helpers: a unique-name generator, a numeric-text check and a search for an unused Z
 * position along a wall.
 */
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ParatiePlus.Util
{
    public class UtilityHelper
    {
        public static string GenerateNewName(string oldName, string[] existingNames)
        {
            // The marker check ignores case, so "Pile_new" keeps its name, while the existing-name
            // matches below are case-sensitive.
            if (!oldName.ToUpper().Contains("_NEW"))
            {
                oldName += "_New";
            }

            string nameToSet = oldName;
            int count = 1;
            bool found = false;
            // Example: "Wall" with existing "Wall_New" and "Wall_New1" tries Wall_New, then
            // Wall_New1, then returns Wall_New2.
            while (!found)
            {
                if (!existingNames.Contains(nameToSet))
                {
                    found = true;
                }
                else
                {
                   // Resetting to the base before appending keeps digits from piling up, giving
                   // Wall_New2 rather than Wall_New12.
                   if(!nameToSet.Equals(oldName))
                    {
                        nameToSet = oldName;
                    }
                    
                    nameToSet += count.ToString();
                    count += 1;
                }
            }

            return nameToSet;
        }

        public static bool CheckIsNumerical(string value)
        {
            try
            {
                // Parsing follows the current culture; null, empty or non-numeric text returns
                // false.
                double.Parse(value);
                return true;
            }
            catch(Exception exc)
            {
                return false;
            }
        }

        public static double GetNextFreeZ(List<BaseStructuralElement> elements, BaseStructuralElement structuralElement, Wall wall, double passPerElement)
        {

            // Only elements of exactly the same runtime type compete. The element itself may be in
            // the list, so its own Z counts as taken when it sits on a wall with the same
            // placement.
            elements = elements.Where(x => x.GetType() == structuralElement.GetType()).ToList();
            double freePosition = structuralElement.Z.Value.Value;

            bool exist = true;
            while (exist)
            {
                // Example: starting at Z -2 with a step of 0.5, and -2 and -2.5 taken on that
                // placement, gives -3; positions match only when exactly equal.
                exist = elements.Any(x => x.Wall.WallPlacement.Equals(wall.WallPlacement) && x.Z.Value.Value == freePosition);
                if (exist)
                {
                    freePosition = freePosition - passPerElement;
                }
            }

            return freePosition;
        }
    }
}
