/*
 * Holds summary values for one Strut: force extremes, two ratio maxima and two waler ratios with
 * matching strings. The constructor sets start values: fmax at -10^33, fmin at +10^33, and the
 * ratio maxima at -1.
 */
using ParatiePlusModel.Model.ModelObject;
using System;

namespace ParatiePlus.TransferObject.Results
{
    public class OverallTrussElementResultSummary
    {        
        public double fmax { get; set; }
        public string Sfmax { get; set; }
        public double fmin { get; set; }
        public string Sfmin { get; set; }
        public double caver_ratiomax { get; set; }

        public string Scaver_ratiomax { get; set; }


        public double stw_ratiomax { get; set; }

        public string Sstw_ratiomax { get; set; }

        public double[] waler_ratio_max { get; set; }
        public string[] Swaler_ratio_max { get; set; }
        public Strut element;

        public OverallTrussElementResultSummary()
        {
            double raiseToInfinity = -Math.Pow(10, 33);
            this.fmax = raiseToInfinity;
            this.fmin = -raiseToInfinity;
            // Both waler arrays have exactly two entries (indices 0 and 1), and each starts at 0
            // with an empty string.
            this.waler_ratio_max = new double[2];
            this.Swaler_ratio_max = new string[2]; 
            this.caver_ratiomax = -1.0;
            this.stw_ratiomax = -1.0;
            this.waler_ratio_max[0] = 0;
            this.Swaler_ratio_max[0] = string.Empty;
            this.waler_ratio_max[1] = 0;
            this.Swaler_ratio_max[1] = string.Empty;
        }
    }
}
