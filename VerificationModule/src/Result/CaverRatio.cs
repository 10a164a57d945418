/*
 * Plain holders for ratio results: one for moment checks with stirrup areas, crack width and two
 * text reports, and one for shear by direction and torsion with its own report.
 */
namespace VerificationModule.Result
{
    public class CaverRatioMoment
    {
        public float AreaForTorsion { get; set; }
        public float Safety { get; set; }
        public float Axial { get; set; }
        public float Bending2 { get; set; }
        public float SafetyConcrete { get; set; }
        public float SafetyRebar { get; set; }
        public float StirrAreaDir2 { get; set; }
        public float StirrAreaDir3 { get; set; }
        public float CrackWidth { get; set; }

        public string SafetyReport { get; set; }
        public string CrackWidthReport { get; set; }
    }

	/// <summary>
	/// A stage element keeps a list of these (RatioShearList) but only a single CaverRatioMoment.
	/// </summary>
	public class CaverRatioShear
	{
		public float ShearDir2 { get; set; }
		public float ShearDir3 { get; set; }
		public float Torsion { get; set; }

        public float StirrAreaDir2 { get; set; }
        public float StirrAreaDir3 { get; set; }
        public string Report { get; set; }
	}
}
