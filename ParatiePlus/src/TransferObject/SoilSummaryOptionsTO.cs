/*
 * Stores boolean choices for which soil values a summary should show, as independent
 * auto-properties with no logic tying them together. The constructor turns on only ShowPhi and
 * ShowC, and Clone gives callers a separate copy they can edit without changing the source.
 */
namespace ParatiePlus.TransferObject
{
    public class SoilSummaryOptionsTO
    {
        /// <summary>
        /// Every other flag keeps the bool default of false, so a new instance shows only these
        /// two.
        /// </summary>
        public SoilSummaryOptionsTO() 
        {
            ShowPhi = true;
            ShowC = true;
        }

        public bool ShowGammaSat { get; set; }
        public bool ShowGammaDry { get; set; }
        public bool ShowKx { get; set; }
        public bool ShowKz { get; set; }

        public bool ShowPhiCV { get; set; }
        public bool ShowPhiPeak { get; set; }

        public bool ShowSu { get; set; }
        public bool ShowSuGradient { get; set; }

        public bool ShowKaCV { get; set; }
        public bool ShowKpCV { get; set; }
        public bool ShowKaP { get; set; }
        public bool ShowKpP { get; set; }

        public bool ShowC { get; set; }
        public bool ShowPhi { get; set; }
        public bool ShowStifac { get; set; }
        public bool ShowKa { get; set; }
        public bool ShowKp { get; set; }

        public bool ShowClayBehavior { get; set; }
        public bool ShowElasticModuli { get; set; }

        public bool ShowOnlyName { get; set; }

        /// <summary>
        /// The new instance's constructor first sets ShowPhi and ShowC to true, but the initializer
        /// then overwrites them with the original's values, so an original with both false gives a
        /// copy with both false. A null original throws NullReferenceException on the first
        /// property read.
        /// </summary>
        public static SoilSummaryOptionsTO Clone(SoilSummaryOptionsTO original)
        {
            return new SoilSummaryOptionsTO()
            {
                ShowC = original.ShowC,
                ShowGammaDry = original.ShowGammaDry,
                ShowGammaSat = original.ShowGammaSat,
                ShowKa = original.ShowKa,
                ShowKaCV = original.ShowKaCV,
                ShowKaP = original.ShowKaP,
                ShowKp = original.ShowKp,
                ShowKpCV = original.ShowKpCV,
                ShowKpP = original.ShowKpP,
                ShowKx = original.ShowKx,
                ShowKz = original.ShowKz,
                ShowPhi = original.ShowPhi,
                ShowStifac = original.ShowStifac,
                ShowPhiCV = original.ShowPhiCV,
                ShowPhiPeak = original.ShowPhiPeak,
                ShowSu = original.ShowSu,
                ShowSuGradient = original.ShowSuGradient,
                ShowClayBehavior = original.ShowClayBehavior,
                ShowElasticModuli = original.ShowElasticModuli,
                ShowOnlyName = original.ShowOnlyName
            };
        }
    }
}
