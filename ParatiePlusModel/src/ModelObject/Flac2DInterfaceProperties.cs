/*
 * Groups numeric settings and a data file path for an interface model, each quantity typed by its
 * unit kind. The parameterless constructor supplies the defaults, and the id constructor runs it
 * before assigning Id.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{
    public class Flac2DInterfaceProperties : BaseModelObject
    {
        public PhysicalLength ZoneLengthDefault { get; set; }
        public string DataFilePathName { get; set; }
        public PhysicalAcceleration Gravity { get; set; }
        public FLACScriptSoilModelEnum GranuralSoilModel { get; set; }
        public PhysicalLength TypicalGroutMovement { get; set; }
        public PhysicalPressure WaterPressure { get; set; }
        public PhysicalPressure BulkModulus { get; set; }
        public PhysicalAngle DefaultDeltaForConcrete { get; set; }
        public PhysicalAngle DefaultDeltaForSteel { get; set; }

        public bool UseFlacBefore2024 { get; set; }

        public PhysicalPure ModelSolveRatio { get; set; }
        public PhysicalPure ModelSolveRatioFlow { get; set; }

        /// <summary>
        /// TypicalGroutMovement, DefaultDeltaForConcrete and DefaultDeltaForSteel are not set here
        /// and stay null until assigned, and the boolean flag starts false.
        /// </summary>
        public Flac2DInterfaceProperties()
        {
            ZoneLengthDefault = new PhysicalLength(0);
            Gravity = new PhysicalAcceleration(0);
            DataFilePathName = string.Empty;
            GranuralSoilModel = FLACScriptSoilModelEnum.ELASTIC;
            WaterPressure = new PhysicalPressure(0.1);
            BulkModulus = new PhysicalPressure(2);
            // Both solve ratios default to 1E-5 as dimensionless values.
            ModelSolveRatio = new PhysicalPure(1E-5);
            ModelSolveRatioFlow = new PhysicalPure(1E-5);
        }

        public Flac2DInterfaceProperties(int id) : this()
        {
            Id = id;
        }
    }
}
