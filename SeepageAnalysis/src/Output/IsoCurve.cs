/*
 * Describes one iso-curve as a list of points with the pressure value and curve type it stands
 * for; new instances default to the total-pressure type, a fresh pressure and no points.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;

namespace SeepageAnalysis.Output
{
    public class IsoCurve
    {
        public IsoCurve()
        {
            Type = IsoCurveTypeEnum.TOTAL_PRESSURE;
            Pressure = new PhysicalPressure();
            Points = new List<PointXZ>();
        }
        public IsoCurveTypeEnum Type { get; set; }
        public PhysicalPressure Pressure { get; set; }
        public List<PointXZ> Points { get; set; }
    }
}
