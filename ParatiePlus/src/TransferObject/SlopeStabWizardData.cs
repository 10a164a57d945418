/*
 * Holds the inputs of a slope-stability wizard as plain settable properties, grouped into
 * embankment, levee and slope sets, with Wizard recording which set applies. The constructor
 * selects EMBANKMENT and gives every embankment property and the live load pattern a fresh
 * default, while the levee and slope properties stay null until a caller assigns them. No member
 * reads or checks the values, so keeping the fields consistent is left to the code that fills and
 * consumes the object.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.TransferObject
{
    public class SlopeStabWizardData
    {
        /// <summary>
        /// Defaulting to the embankment case lets a new instance be read for that wizard without
        /// null checks on its lengths, pressure or soils.
        /// </summary>
        public SlopeStabWizardData()
        {
            Wizard = SlopeStabWizardEnum.EMBANKMENT;
            // Each quantity gets its own instance, so editing one through its reference never
            // changes another.
            Xmin_Embk = new PhysicalLength();
            Xmax_Embk = new PhysicalLength();
            Xwall_Embk = new PhysicalLength ();
            Ztop_Embk = new PhysicalLength ();
            Zwt_Embk = new PhysicalLength ();
            Zbase_Embk = new PhysicalLength ();
            H1_Embk = new PhysicalLength();
            B1_Embk = new PhysicalLength();
            H2_Embk = new PhysicalLength();
            B2_Embk = new PhysicalLength();
            B3_Embk = new PhysicalLength();
            Q_Embk = new PhysicalPressure ();
            Qdistance_Embk = new PhysicalLength ();
            TopSoil_Embk = new Soil();
            BottomSoil_Embk = new Soil();
            // Set here with the embankment values even though the property is declared after the
            // regions.
            LiveLoadPattern_Embk = LiveLoadPatternDistributionOnTop.UNIFORM_20KPA;
        }

        #region Wizard embankment attributes
        public SlopeStabWizardEnum Wizard {  get; set; }
        public PhysicalLength Xmin_Embk { get; set; }
        public PhysicalLength Xmax_Embk { get; set; }
        public PhysicalLength Xwall_Embk { get; set; }
        public PhysicalLength Ztop_Embk { get; set; }
        public PhysicalLength Zwt_Embk { get; set; }
        public PhysicalLength Zbase_Embk { get; set; }
        public PhysicalLength H1_Embk { get; set; }
        public PhysicalLength B1_Embk { get; set; }
        public PhysicalLength H2_Embk { get; set; }
        public PhysicalLength B2_Embk { get; set; }
        public PhysicalLength B3_Embk { get; set; }
        public PhysicalPressure Q_Embk { get; set; }
        public PhysicalLength Qdistance_Embk { get; set; }
        public Soil TopSoil_Embk { get; set; }
        public Soil BottomSoil_Embk { get; set; }
        #endregion

        #region Wizard levee attributes
        /// <summary>
        /// The constructor creates none of the levee values, so a fresh instance returns null for
        /// every property in this region.
        /// </summary>
        public PhysicalLength Xwall_Levee { get; set; }
        public PhysicalLength Zbase_Levee { get; set; }
        public PhysicalLength Zplane_Levee { get; set; }
        public PhysicalLength Zwtriver_Levee { get; set; }
        public PhysicalLength Zwtplane_Levee { get; set; }
        public PhysicalLength Hside_Levee { get; set; }
        public PhysicalLength H1_Levee { get; set; }
        public PhysicalLength H2_Levee { get; set; }
        public PhysicalLength Briver_Levee { get; set; }
        public PhysicalLength Bside_Levee { get; set; }
        public PhysicalLength Bplane_Levee { get; set; }
        public PhysicalLength B1_Levee { get; set; }
        public PhysicalLength B2_Levee { get; set; }
        public PhysicalLength B3_Levee { get; set; }
        public PhysicalLength B4_Levee { get; set; }
        public Soil LeveeSoil_Levee { get; set; }
        public Soil NaturalSoil_Levee { get; set; }
        #endregion

        #region Wizard slope attributes
        /// <summary>
        /// The slope lengths, the three PhysicalPure values and the soil are likewise null on a
        /// fresh instance.
        /// </summary>
        public PhysicalLength Xwall_Slope { get; set; }
        public PhysicalLength Zbase_Slope { get; set; }
        public PhysicalLength Zleft_Slope { get; set; }
        public PhysicalLength Zmid_Slope { get; set; }
        public PhysicalLength Zright_Slope { get; set; }
        public PhysicalLength Zwtleft_Slope { get; set; }
        public PhysicalLength Zwtright_Slope { get; set; }
        public PhysicalLength B1_Slope { get; set; }
        public PhysicalLength B2_Slope { get; set; }
        public PhysicalLength B3_Slope { get; set; }
        public PhysicalPure N1_Slope { get; set; }
        public PhysicalPure N2_Slope { get; set; }
        public PhysicalPure N3_Slope { get; set; }
        public Soil NaturalSoil_Slope { get; set; }
        #endregion

        public LiveLoadPatternDistributionOnTop LiveLoadPattern_Embk { get; set; }
    }
}
