/*
 * Collects summary values for one Slab: force extremes, a bending maximum and two ratio maxima,
 * each numeric value with a matching string field. The constructor sets sentinel start values, and
 * IsValid reports whether any numeric field has moved away from them.
 */
using ParatiePlusModel.Model.ModelObject;
using System;

namespace ParatiePlus.TransferObject.Results
{
    public class OverallSlabElementResultSummary
    {        
        public double fmax { get; set; }
        public string Sfmax { get; set; }
        public double fmin { get; set; }
        public string Sfmin { get; set; }
        public double bendmax { get; set; }
        public string Sbendmax { get; set; }
        public double caver_ratiomax { get; set; }
      
        public string Scaver_ratiomax { get; set; }


        public double stw_ratiomax { get; set; }

        public string Sstw_ratiomax { get; set; }
        public Slab element;

        public OverallSlabElementResultSummary()
        {
            // -10^33 is the start for the maxima, and its negation (+10^33) is the start for fmin;
            // the ratio maxima start at -1.
            double raiseToInfinity = -Math.Pow(10, 33);
            this.fmax = raiseToInfinity;
            this.fmin = -raiseToInfinity;
            this.bendmax = raiseToInfinity;
            this.caver_ratiomax = -1.0;
            this.stw_ratiomax = -1.0; 
        }

        /// <summary>
        /// Returns true as soon as any numeric field differs from its constructor value, and false
        /// only when none do. A new object gives false; setting only caver_ratiomax to 0.3 gives
        /// true. The exact double comparisons match because the sentinel is computed the same way
        /// here as in the constructor.
        /// </summary>
        public bool IsValid()
        {
            double raiseToInfinity = -Math.Pow(10, 33);
            if (this.fmax != raiseToInfinity)
            {
                return true;
            }
            if (this.fmin != -raiseToInfinity)
            {
                return true;
            }
            if (this.bendmax != raiseToInfinity)
            {
                return true;
            }
            if (this.caver_ratiomax != -1)
            {
                return true;
            }
            if (this.stw_ratiomax != -1)
            {
                return true;
            }
            return false;
        }
    }
}
