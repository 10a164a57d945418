/*
 * Holds summary values for one support element: a force maximum, a moment maximum and a waler
 * ratio, plus whether a waler exists and its id. fmax and mmax start at -10^33, and the waler
 * fields start at false, 0, 0 and empty.
 */
using ParatiePlusModel.Model.ModelObject;
using System;

namespace ParatiePlus.TransferObject.Results
{
    public class OverallUniaxialSupportResultSummary
    {
        public bool HasWaler { get; set; }
        public int WalerId { get; set; }
        public double fmax { get; set; }
        public string Sfmax { get; set; }
        public double mmax { get; set; }
        public string Smmax { get; set; }
        public double waler_ratio_max { get; set; }
        public string Swaler_ratio_max { get; set; }
        public BaseStructuralElement element;

        public OverallUniaxialSupportResultSummary()
        {
            // Sfmax and Smmax are not set here, so they start as null.
            double raiseToInfinity = -Math.Pow(10, 33);
            this.HasWaler = false;
            this.WalerId = 0;
            this.fmax = raiseToInfinity;
            this.mmax = raiseToInfinity;
            this.waler_ratio_max = 0;
            this.Swaler_ratio_max = string.Empty;
        }
    }
}
