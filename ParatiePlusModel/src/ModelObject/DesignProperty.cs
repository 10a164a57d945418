using ParatiePlusModel.Model.PhysicalQuantities;


namespace ParatiePlusModel.Model.ModelObject
{
	/// <summary>
	/// Class <c>DesignProperty</c> represent a set of value of type <see cref="PhysicalBase"/>
	/// used for describing parameter to use in a stratigraphy calculation.
	/// </summary>
	public class DesignProperty : BaseModelObject
	{
		/// <summary>
		/// TiebackSafetyCode and GeosyntheticsSafetyCode keep their enum defaults.
		/// WallSafetyFactor, TiebackSafetyFactor, CustomStrFactor, Xsi_a3 and gammaS stay at 0;
		/// gammaS is separate from ca_gammaS, which is set to 1.15 below.
		/// </summary>
		public DesignProperty()
		{
			SteelDesignDominium = SteelDesignDominium.NONE;
			ConcreteDesignDominium = ConcreteDesignDominium.NONE;

			// These four crack-width coefficients are plain doubles with no unit wrapper.
			CrackWidthKt = 0.4;//-Factor dependent on the duration of the load dominant= 0.4 (long term) , 0.4 (short term)
			CrackWidthK1 = 0.8;//-Bond coefficient = 0.8 (high bond reinforcement, 0.4 (plain reinforcement)
			CrackWidthK3 = 3.4;//-Coeff for crack strain = 3.4
			CrackWidthK4 = 0.425;////-Coeff for crack strain = 0.425

			SteelwDetailLevel = SteelwDetailLevel.LEVEL1 ;
			
			// Both bools start true, and so does AxialChecks below, while ShearChecks stays false.
			CaverQuickLogic = true;
			NoTieBackHierarchy = true;
            Theta = 0d;
			// These are partial safety factors: gammaC is 1.5 and the gammaM values are 1.05, 1.05
			// and 1.25.
			gammaC = 1.5;
			ca_gammaS = 1.15;
			gammaM0 = 1.05;
			gammaM1 = 1.05;
			gammaM2 = 1.25;
			// These strain limits are dimensionless ratios: 0.002 is 2 per mille and 0.0035 is 3.5
			// per mille.
			epscc = 0.002;
			epscu = 0.0035;
			epssu = 0.0675;
			beta = 0.8;
			alfacc = 0.85;
			m = 0d;
			
			GeosyntheticsSafetyFactor = 1.25;
			// BondLengthRatio is an int, so any fractional ratio is not representable.
			BondLengthRatio = 35;
			AxialChecks = true;
			
			factorFak = 0.8;
			factorFckFrequent = 0.6;
			factorFckRare = 0.45;
			CoefficienteDcore = 0d;
			NoMinimumStirrups = false;
		}
		/// <summary>
		/// Class <c>DesignProperty</c> Constructor
		/// </summary>
		/// <param name="id">Identifier of this design property</param>
		public DesignProperty(int id) : this()
		{
			Id = id;
		}
		
		public ConcreteDesignDominium ConcreteDesignDominium {get; set;}
		public SteelDesignDominium SteelDesignDominium {get; set;}
		public TiebackSafetyCode TiebackSafetyCode {get; set;}
		public GeosyntheticsSafetyCode GeosyntheticsSafetyCode {get; set;}
		public SteelwDetailLevel SteelwDetailLevel {get; set;}
		
		public bool CaverQuickLogic {get; set;}
		public bool NoTieBackHierarchy {get; set;}
		public bool AxialChecks {get; set;}
		public bool ShearChecks {get; set;}
		public double CoefficienteDcore {get; set;}
		public bool NoMinimumStirrups {get; set;}
		public bool IsDivideUltimateWallCapacityActive {get; set;}
		
		public bool IsIncludeAxialLoadOnWallActive {	get; set;		}
		public double WallSafetyFactor {	get; set;	}
		
		public bool IsTiebackSafetyActive {	get; set;	}
		public bool IsCustomGeoFsActive {	get; set;	}
		public double TiebackSafetyFactor {	get; set;}
		public bool IsCustomStrActive {get; set;}
		public double CustomStrFactor {get; set;}
		public double Xsi_a3 {get; set;}
		public double gammaS {get; set;}
		public double GeosyntheticsSafetyFactor {get; set;}
		public double CrackWidthKt {get; set;}
		public double CrackWidthK1 {get; set;}
		public double CrackWidthK3 {get; set;}
		public double CrackWidthK4 {get; set;}
		public double Theta {get; set;}
		public double gammaM0 {get; set;}
		public double gammaM1 {get; set;}
		public double gammaM2 {get; set;}
		public double ca_gammaS {get; set;}
		public double gammaC {get; set;}
		public double epscc {get; set;}
		public double epscu {get; set;}
		public double epssu {get; set;}
		public double beta {get; set;}
		public double alfacc {get; set;}
		public double m {get; set;}
		public int BondLengthRatio {get; set;}
		public double factorFckRare {get; set;}
		public double factorFckFrequent {get; set;}
		public double factorFak {get; set;}		
	}
}
