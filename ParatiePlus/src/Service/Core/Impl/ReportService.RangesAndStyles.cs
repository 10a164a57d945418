/*
 * Provides report-building helpers: value and Z ranges over result lists, a check for whether a
 * wall has a reinforcement cage in a design section, and a lookup from display names to style
 * names. Range helpers return a DoubleMinMax computed in one pass over the list. The style lookup
 * falls back to "Standard" and reports each unmatched name on the console and in a message box.
 */
using log4net;
using ParatieAnalysis.Result;
using ParatiePlus.Drawing.Util;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.Windows;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class ReportService : IReportService
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ReportService));

        private bool ignoreIncremental = true;

        public ReportService()
        {
        }

        /// <summary>
        /// The range always includes zero because Min and Max both start at 0.0. For example,
        /// values 3 and 5 give Min 0 and Max 5, and an empty list gives 0 and 0.
        /// </summary>
        private DoubleMinMax GetMinMaxOfResultList(List<XValuePair> resultList)
        {
            DoubleMinMax doubleMinMax = new DoubleMinMax(0.0, 0.0);
            foreach (XValuePair result in resultList)
            {
                double value = result.Value;
                if (value > doubleMinMax.Max)
                {
                    doubleMinMax.Max = value;
                }
                if (value < doubleMinMax.Min)
                {
                    doubleMinMax.Min = value;
                }
            }
            return doubleMinMax;
        }

        /// <summary>
        /// True as soon as a WallElement or CombinedWallElement of this section matches the wall
        /// and has a non-null cage. An empty element list, or one with no match, gives false.
        /// </summary>
        private bool IsConcreteReinforcement(Wall wall, DesignSection designSection)
        {
            foreach (BaseStructuralElement structuralElement in designSection.StructuralElementList)
            {
                if (structuralElement is WallElement wallElement && wallElement.Wall == wall && wallElement.ReinforcementCage != null)
                {
                    return true;
                }
                if (structuralElement is CombinedWallElement combinedWallElement && combinedWallElement.Wall == wall && combinedWallElement.ReinforcementCage != null)
                {
                    return true;
                }
            }
            return false;
        }

        private DoubleMinMax GetMinMaxZOfResultList(List<ZValuePair> resultList)
        {
            // Starting from opposite extremes lets the first Z set both bounds, so zero need not
            // be in the range. For example, Z values -2 and -8 give Min -8 and Max -2.
            DoubleMinMax doubleMinMax = new DoubleMinMax(double.MaxValue, double.MinValue);
            foreach (ZValuePair result in resultList)
            {
                double z = result.Z;
                if (z > doubleMinMax.Max)
                {
                    doubleMinMax.Max = z;
                }
                if (z < doubleMinMax.Min)
                {
                    doubleMinMax.Min = z;
                }
            }
            // Only an empty list leaves a bound at its start value, and these two checks turn that
            // case into 0 and 0.
            if (doubleMinMax.Min == double.MaxValue)
            {
                doubleMinMax.Min = 0.0;
            }
            if (doubleMinMax.Max == double.MinValue)
            {
                doubleMinMax.Max = 0.0;
            }
            return doubleMinMax;
        }

        /// <summary>
        /// Returns null when the dictionary is null or empty, the mapped style when the name is a
        /// key, and otherwise "Standard".
        /// </summary>
        private string getStyle(string displayName)
        {
            if (paratieStyles == null || paratieStyles.Count == 0)
            {
                new NotSupportedException("empty paratieStyles dictionary");
                return null;
            }
            if (paratieStyles.ContainsKey(displayName))
            {
                return paratieStyles[displayName];
            }
            // Reported names are appended to one string and tested by substring, so a name is
            // shown at most once, and not at all if an earlier name already contains it.
            if (unknownStyles == null || !unknownStyles.Contains(displayName))
            {
                unknownStyles += displayName;
                Console.WriteLine("");
                Console.WriteLine("");
                Console.WriteLine("display-style name <" + displayName + "> not found in paratieStyles dictionary");
                Console.WriteLine("");
                Console.WriteLine("");
                MessageBox.Show("display-style name <" + displayName + "> not found in paratieStyles dictionary");
            }
            return "Standard";
        }
    }
}
