/*
 * Holds summary values for one TieBack: a force maximum and three ratio maxima, each with a string
 * field. fmax starts at -10^33. The ratios start at 0, and their strings start empty.
 */
using ParatiePlusModel.Model.ModelObject;
using System;

namespace ParatiePlus.TransferObject.Results
{
    public class OverallTiebackResultSummary
    {        
        public double fmax { get; set; }
        public string Sfmax { get; set; }
        public double GEO_ratio_max { get; set; }
        public string SGEO_ratio_max { get; set; }
        public double STR_ratio_max { get; set; }
        public string SSTR_ratio_max { get; set; }
        public double waler_ratio_max { get; set; }
        public string Swaler_ratio_max { get; set; }
        public TieBack element;

        public OverallTiebackResultSummary()
        {
            // Sfmax is not initialised here, so it stays null until it is assigned.
            double raiseToInfinity = -Math.Pow(10, 33);
            this.fmax = raiseToInfinity;
            this.GEO_ratio_max = 0;
            this.STR_ratio_max = 0; 
            this.SGEO_ratio_max = string.Empty;
            this.SSTR_ratio_max = string.Empty; 
            this.waler_ratio_max = 0; 
            this.Swaler_ratio_max = string.Empty; 
        }
    }
}
