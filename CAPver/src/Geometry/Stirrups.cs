/*
 * Holds a stirrup set's area, spacing, inclination in degrees and steel.
 */
using System;
using CAPver.Materials;

namespace CAPver.Geometry
{
    public class Stirrups
    {
        public double Asw { get; set; }
        public double Step { get; set; }
        /// <summary>
        /// inclination in degs
        /// </summary>
        public double Alpha { get; set; }
        public Steel Material { get; set; }

        public Stirrups(double asw, double step, double alpha, Steel steel)
        {
            Asw = asw;
            Step = step;
            Alpha = alpha;
            Material = steel;
            // Exactly 0 or 180 degrees is rejected after the fields are set, so no object is
            // returned for those angles.
            if (alpha == 0 || alpha == 180) throw new Exception("Stirrups angle = 0 not allowd");
        }
    }
}
