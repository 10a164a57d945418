using System.Data;
using System.Runtime.Serialization;
using ParatieAnalysis.Result;

namespace ParatiePlus.Util
{
    /// <summary>
    /// The DataContract name, namespace and every Order value are part of saved project files.
    /// Members are written in Order sequence, not declaration sequence, so InsertSoilTexture (53)
    /// comes after InsertGrid (51) and InsertMinMax (52). Reusing or renumbering an Order breaks
    /// reading of existing files.
    /// </summary>
    [DataContract(
        Name = "ReportOptions",
        Namespace = "http://www.ParatiePlus.com"
    )]
    public class ReportOptions
    {
        /// <summary>
        /// Project description
        /// </summary>
        [DataMember(Order = 1)]
        public bool InsertProjectDescription { get; set; }

        /// <summary>
        /// Project's descripion
        /// </summary>
        [DataMember(Order = 2)]
        public string ProjectDescription { get; set; }

        /// <summary>
        /// Software description
        /// </summary>
        [DataMember(Order = 3)]
        public bool InsertSoftwareDescription { get; set; }

        /// <summary>
        /// Synthetic Software description
        /// </summary>
        [DataMember(Order = 4)]
        public bool InsertSinteticSoftwareDescription { get; set; }

        /// <summary>
        /// Extended Software description
        /// </summary>
        [DataMember(Order = 5)]
        public bool InsertExtendeedSoftwareDescription { get; set; }

        /// <summary>
        /// Stratigraphy description
        /// </summary>
        [DataMember(Order = 6)]
        public bool InsertStratigraphyDescription { get; set; }

        /// <summary>
        /// Soil property table
        /// </summary>
        [DataMember(Order = 7)]
        public bool InsertSoilPropertyTable { get; set; }

        /// <summary>
        /// Wall description
        /// </summary>
        [DataMember(Order = 8)]
        public bool InsertWallDescription { get; set; }

        /// <summary>
        /// Cage description
        /// </summary>
        [DataMember(Order = 9)]
        public bool InsertCageDescription { get; set; }

        /// <summary>
        /// Section description
        /// </summary>
        [DataMember(Order = 10)]
        public bool InsertSectionDescription { get; set; }

        /// <summary>
        /// Section image
        /// </summary>
        [DataMember(Order = 11)]
        public bool InsertImageSection { get; set; }

        /// <summary>
        /// Stage description
        /// </summary>
        [DataMember(Order = 12)]
        public bool InsertStageDescription { get; set; }

        /// <summary>
        /// Stage image
        /// </summary>
        [DataMember(Order = 13)]
        public bool InsertImageStage { get; set; }

        /// <summary>
        /// Excavation description
        /// </summary>
        [DataMember(Order = 14)]
        public bool InsertExcavDescription { get; set; }

        /// <summary>
        /// Water description
        /// </summary>
        [DataMember(Order = 15)]
        public bool InsertWaterDescription { get; set; }

        /// <summary>
        /// Load description
        /// </summary>
        [DataMember(Order = 16)]
        public bool InsertLoadDescription { get; set; }

        /// <summary>
        /// Structural element description
        /// </summary>
        [DataMember(Order = 17)]
        public bool InsertStructuralElementDescription { get; set; }

        /// <summary>
        /// Wall element description
        /// </summary>
        [DataMember(Order = 18)]
        public bool InsertWallElementDescription { get; set; }

        /// <summary>
        /// Strut description
        /// </summary>
        [DataMember(Order = 19)]
        public bool InsertStrutDescription { get; set; }

        /// <summary>
        /// Raker description
        /// </summary>
        [DataMember(Order = 20)]
        public bool InsertRakerDescription { get; set; }

        /// <summary>
        /// Fixed support description
        /// </summary>
        [DataMember(Order = 21)]
        public bool InsertFixedSupportDescription { get; set; }

        /// <summary>
        /// Spring description
        /// </summary>
        [DataMember(Order = 22)]
        public bool InsertSpringDescription { get; set; }

        /// <summary>
        /// Slab description
        /// </summary>
        [DataMember(Order = 23)]
        public bool InsertSlabDescription { get; set; }

        /// <summary>
        /// Tieback description
        /// </summary>
        [DataMember(Order = 24)]
        public bool InsertTiebackDescription { get; set; }

        /// <summary>
        /// Styfness description
        /// </summary>
        [DataMember(Order = 25)]
        public bool InsertSSDDDescription { get; set; }

        /// <summary>
        /// Analysis description
        /// </summary>
        [DataMember(Order = 26)]
        public bool InsertAnalysisDescription { get; set; }

        /// <summary>
        /// Verification description
        /// </summary>
        [DataMember(Order = 27)]
        public bool InsertVerificDescription { get; set; }

        /// <summary>
        /// Displacement description
        /// </summary>
        [DataMember(Order = 28)]
        public bool InsertDisplacementDescription { get; set; }

        /// <summary>
        /// Moment description
        /// </summary>
        [DataMember(Order = 29)]
        public bool InsertMomentDescription { get; set; }

        /// <summary>
        /// Shear description
        /// </summary>
        [DataMember(Order = 30)]
        public bool InsertShearDescription { get; set; }

        /// <summary>
        /// Wire description
        /// </summary>
        [DataMember(Order = 31)]
        public bool InsertWireDescription { get; set; }

        /// <summary>
        /// SigmaV description
        /// </summary>
        [DataMember(Order = 32)]
        public bool InsertSigmaVDescription { get; set; }

        /// <summary>
        /// SigmaH description
        /// </summary>
        [DataMember(Order = 33)]
        public bool InsertSigmaHDescription { get; set; }

        /// <summary>
        /// SoilPore description
        /// </summary>
        [DataMember(Order = 34)]
        public bool InsertSoilPoreDescription { get; set; }

        /// <summary>
        /// Gradient description
        /// </summary>
        [DataMember(Order = 35)]
        public bool InsertGradientDescription { get; set; }

        /// <summary>
        /// SoilUStar description
        /// </summary>
        [DataMember(Order = 36)]
        public bool InsertSoilUStarDescription { get; set; }

        /// <summary>
        /// Thrust description
        /// </summary>
        [DataMember(Order = 37)]
        public bool InsertThrustDescription { get; set; }

        /// <summary>
        /// OtherResult description
        /// </summary>
        [DataMember(Order = 38)]
        public bool InsertOtherResultDescription { get; set; }

        /// <summary>
        /// Safety description
        /// </summary>
        [DataMember(Order = 39)]
        public bool InsertSafetyDescription { get; set; }

        /// <summary>
        /// RatioMoment description
        /// </summary>
        [DataMember(Order = 40)]
        public bool InsertRatioMomentDescription { get; set; }

        /// <summary>
        /// RatioShear description
        /// </summary>
        [DataMember(Order = 41)]
        public bool InsertRatioShearDescription { get; set; }

        /// <summary>
        /// SpanBuckling description
        /// </summary>
        [DataMember(Order = 42)]
        public bool InsertSpanBucklingDescription { get; set; }

        /// <summary>
        /// SpanBucklingLateral description
        /// </summary>
        [DataMember(Order = 43)]
        public bool InsertSpanBucklingLateralDescription { get; set; }

        /// <summary>
        /// Envelope description
        /// </summary>
        [DataMember(Order = 44)]
        public bool InsertEnvelopeDescription { get; set; }

        /// <summary>
        /// Table result
        /// </summary>
        [DataMember(Order = 45)]
        public bool InsertTableResult { get; set; }

        /// <summary>
        /// Graph result
        /// </summary>
        [DataMember(Order = 46)]
        public bool InsertGraphResult { get; set; }

        /// <summary>
        /// Graph color
        /// </summary>
        [DataMember(Order = 47)]
        public bool InsertGraphColor { get; set; }

        /// <summary>
        /// Stage in graph
        /// </summary>
        [DataMember(Order = 48)]
        public bool InsertStage { get; set; }

        /// <summary>
        /// Soil profile
        /// </summary>
        [DataMember(Order = 49)]
        public bool InsertSoil { get; set; }

        /// <summary>
        /// SoilColor
        /// </summary>
        [DataMember(Order = 50)]
        public bool InsertSoilColor { get; set; }

        /// <summary>
        /// SoilTexture
        /// </summary>
        [DataMember(Order = 53)]
        public bool InsertSoilTexture { get; set; }

        /// <summary>
        /// Grid
        /// </summary>
        [DataMember(Order = 51)]
        public bool InsertGrid { get; set; }

        /// <summary>
        /// Min Max text
        /// </summary>
        [DataMember(Order = 52)]
        public bool InsertMinMax { get; set; }

        /// <summary>
        /// AdditionalFile .d 
        /// </summary>
        [DataMember(Order = 54)]
        public bool InsertDotDFile { get; set; }

        /// <summary>
        /// output file
        /// </summary>
        [DataMember(Order = 55)]
        public bool InsertOutputFile { get; set; }

        /// <summary>
        /// Caver report file
        /// </summary>
        [DataMember(Order = 56)]
        public bool InsertCaverReportFile { get; set; }

        /// <summary>
        /// SteelWorld report file
        /// </summary>
        [DataMember(Order = 57)]
        public bool InsertSteelWorldReportFile { get; set; }

        /// <summary>
        /// Envelope table
        /// </summary>
        [DataMember(Order = 58)]
        public DataTable EnvelopeTable { get; set; }

        /// <summary>
        /// RatioMomentCaver description
        /// </summary>
        [DataMember(Order = 59)]
        public bool InsertRatioMomentCaverDescription { get; set; }

        /// <summary>
        /// RatioShearCaver description
        /// </summary>
        [DataMember(Order = 60)]
        public bool InsertRatioShearCaverDescription { get; set; }

        /// <summary>
        /// RatioMomentSteelWorld description
        /// </summary>
        [DataMember(Order = 61)]
        public bool InsertRatioMomentSteelWorldDescription { get; set; }

        /// <summary>
        /// RatioShearSteelWorld description
        /// </summary>
        [DataMember(Order = 62)]
        public bool InsertRatioShearSteelWorldDescription { get; set; }

        /// <summary>
        /// CrackWidth description
        /// </summary>
        [DataMember(Order = 63)]
        public bool InsertCrackWidthCaverDescription { get; set; }

        /// <summary>
        /// Verification description
        /// </summary>
        [DataMember(Order = 64)]
        public bool InsertStructuralElementVerificationDescription { get; set; }

        /// <summary>
        /// Ratio description Caver
        /// </summary>
        [DataMember(Order = 65)]
        public bool InsertRatioCaverDescription { get; set; }

        /// <summary>
        /// Ratio description SteelWorld
        /// </summary>
        [DataMember(Order = 66)]
        public bool InsertRatioSteelWorldDescription { get; set; }

        /// <summary>
        /// Image in PreviewMesh
        /// </summary>
        [DataMember(Order = 67)]
        public bool InsertImagePreviewDescription { get; set; }

        /// <summary>
        /// Number of columns in PreviewMesh
        /// </summary>
        [DataMember(Order = 68)]
        public int ColumnsPreviewImages { get; set; }

        /// <summary>
        /// Seepage Result description
        /// </summary>
        [DataMember(Order = 69)]
        public bool InsertSeepageResultDescription { get; set; }

        /// <summary>
        /// Graph in Tables
        /// </summary>
        [DataMember(Order = 70)]
        public bool InsertGraphInTables { get; set; }

        /// <summary>
        /// Hoop Force description
        /// </summary>
        [DataMember(Order = 71)]
        public bool InsertHoopForceDescription { get; set; }

        /// <summary>
        /// Synthetic Design Assumptions description
        /// </summary>
        [DataMember(Order = 72)]
        public bool InsertSinteticDesignAssumptionsDescription { get; set; }

        /// <summary>
        /// Extended Design Assumptions description
        /// </summary>
        [DataMember(Order = 73)]
        public bool InsertExtendeedDesignAssumptionsDescription { get; set; }

        /// <summary>
        /// Selected stage id
        /// </summary>
        [DataMember(Order = 74)]
        public int SelectedStageId { get; set; }
        /// <summary>
        /// Automatic numbering for titles
        /// </summary>
        [DataMember(Order = 75)]
        public bool AutomaticNumberingTitles { get; set; }

        /// <summary>
        /// NominalAnalysisResults
        /// </summary>
        [DataMember(Order = 76)]
        public bool InsertNominalAnalysisResults { get; set; }
        /// <summary>
        /// StageConfigurationInTable
        /// </summary>
        [DataMember(Order = 77)]
        public bool InsertStageConfigurationInTable { get; set; }

        /// <summary>
        /// SDD  Material description
        /// </summary>
        [DataMember(Order = 78)]
        public bool InsertMaterialSDDDescription { get; set; }

        /// <summary>
        /// DRED description
        /// </summary>
        [DataMember(Order = 79)]
        public bool InsertDREDDescription { get; set; }

        /// <summary>
        /// Settlements (ZCUT) description
        /// </summary>
        [DataMember(Order = 80)]
        public bool InsertZCUTDescription { get; set; }

        /// <summary>
        /// Annular Ring description
        /// </summary>
        [DataMember(Order = 81)]
        public bool InsertAnnularRingDescription { get; set; }

        /// <summary>
        /// Concrete Wall description
        /// </summary>
        [DataMember(Order = 82)]
        public bool InsertCWallDescription { get; set; }

        /// <summary>
        /// Concrete Wall result description
        /// </summary>
        [DataMember(Order = 83)]
        public bool InsertCWallResultDescription { get; set; }

        /// <summary>
        /// Insert Screen Shots
        /// </summary>
        [DataMember(Order = 84)]
        public bool InsertScreenShots { get; set; }

        /// <summary>
        /// Axial description
        /// </summary>
        [DataMember(Order = 85)]
        public bool InsertAxialDescription { get; set; }


        /// <summary>
        /// draws the critical surface on a generic surface graph
        /// </summary>
        [DataMember(Order = 86)]
        public bool VspDisegnaSuperficeCritica { get; set; }

        /// <summary>
        /// draws all surfaces on a generic surface graph
        /// </summary>
        [DataMember(Order = 87)]
        public bool VspDisegnatuttelesuperfice { get; set; }

        /// <summary>
        /// compression forces between slides on a generic surface graph
        /// </summary>
        [DataMember(Order = 88)]
        public bool VspForzeComprensineConci { get; set; }

        /// <summary>
        /// shear forces between slides on a generic surface graph
        /// </summary>
        [DataMember(Order = 89)]
        public bool VspForzadiTagliFraConci { get; set; }

        /// <summary>
        /// compression stresses on slide bases on a generic surface graph
        /// </summary>
        [DataMember(Order = 90)]
        public bool VspSforziComprensioneNbaseConcio { get; set; }

        /// <summary>
        /// shear stresses on slide bases on a generic surface graph
        /// </summary>
        [DataMember(Order = 91)]
        public bool VspSforziTagliomobilitatobaseConcio { get; set; }

        /// <summary>
        /// Vsp input data
        /// </summary>
        [DataMember(Order = 92)]
        public bool VspDatiInputVsp { get; set; }

        /// <summary>
        /// Table showing vsp results
        /// </summary>
        [DataMember(Order = 93)]
        public DataTable VspTable { get; set; }

        /// <summary>
        /// vsp description
        /// </summary>
        [DataMember(Order = 94)]
        public bool InsertVspDescription { get; set; }

        /// <summary>
        /// Vsp element results
        /// </summary>
        [DataMember(Order = 95)]
        public bool VspElementResults { get; set; }


        /// <summary>
        /// Gantt
        /// </summary>
        [DataMember(Order = 96)]
        public bool InsertGantt { get; set; }


        /// <summary>
        /// Maps a result type to the flag that decides whether its description goes into the
        /// report.
        /// </summary>
        public bool InsertDescription(ResultType type)
        {
            // Only the types listed here are supported; any other ResultType throws, so each new
            // result type that reaches this method needs its own case.
            switch (type)
            {
                case ResultType.BEAM_MOMENT: { return InsertMomentDescription; }
                case ResultType.BEAM_SHEAR: { return InsertShearDescription; }
                case ResultType.BEAM_AXIAL: { return InsertAxialDescription; }
                // SteelWorld moment results share the plain moment flag, so turning off
                // InsertMomentDescription hides both.
                case ResultType.ENVELOPE_MOMENT_CAPACITY_STEELWORLD: { return InsertMomentDescription; }
                // SteelWorld shear results share the plain shear flag, in the same way as the
                // moment case.
                case ResultType.ENVELOPE_SHEAR_CAPACITY_STEELWORLD: { return InsertShearDescription; }
                case ResultType.BEAM_HOOP_FORCE: { return InsertHoopForceDescription; }
                case ResultType.SOIL_SIGMAV: { return InsertSigmaVDescription; }
                case ResultType.SOIL_SIGMAH: { return InsertSigmaHDescription; }
                case ResultType.SOIL_PORE: { return InsertSoilPoreDescription; }
                case ResultType.SOIL_GRADIENT: { return InsertGradientDescription; }
                case ResultType.SOIL_USTAR: { return InsertSoilUStarDescription; }
                // The tangential stress on the wall goes with the normal one.
                case ResultType.SOIL_ZTAU: { return InsertSigmaHDescription; }
                // The soil's wall displacements, horizontal and vertical, follow the displacement flag.
                case ResultType.SOIL_EDISPL: { return InsertDisplacementDescription; }
                case ResultType.SETTLEMENT: { return InsertDisplacementDescription; }
                // The slab charts follow the beam flags they are added under.
                case ResultType.SLAB_MOMENT: { return InsertMomentDescription; }
                case ResultType.SLAB_SHEAR: { return InsertShearDescription; }
                // Displacement follows the displacement flag, like the soil displacements above.
                case ResultType.DISPLACEMENT: { return InsertDisplacementDescription; }

                default: throw new System.NotSupportedException("ReportOptions.InsertDescription");
            }
        }

    }
}
