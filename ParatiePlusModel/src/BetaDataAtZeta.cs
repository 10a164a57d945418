/*
 * Groups the soil values found at one depth Z: the angles, the cohesion, the active and passive
 * betas for each side, the soil layer, and the total vertical stress and pore pressure on the left
 * and right.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model
{
    public class BetaDataAtZeta
    {
        #region Costruttore

        public BetaDataAtZeta()
        {
        }

        #endregion Costruttore

        #region Proprieta

        public PhysicalLength Z { get; set; }

        public PhysicalAngle Phi { get; set; }

        public PhysicalAngle Delta { get; set; }
        public PhysicalPressure Cohesion { get; set; }

        public PhysicalAngle ActiveBetaLeftSide { get; set; }

        public PhysicalAngle ActiveBetaRightSide { get; set; }

        public PhysicalAngle PassiveBetaLeftSide { get; set; }

        public PhysicalAngle PassiveBetaRightSide { get; set; }

        public SoilLayer Soil { get; set; }

        public PhysicalPressure SOIL_SIGMAV_LeftSide { get; set; }

        public PhysicalPressure Pore_LeftSide { get; set; }

        public PhysicalPressure SOIL_SIGMAV_RightSide { get; set; }

        public PhysicalPressure Pore_RightSide { get; set; }

        /// <summary>
        /// Computed on every read as total stress minus pore pressure, for example 100 - 40 = 60.
        /// Both pressures must be set and hold a value, or the read throws.
        /// </summary>
        public PhysicalPressure Esigmav_LeftSide { get { return new PhysicalPressure(SOIL_SIGMAV_LeftSide.Value.Value - Pore_LeftSide.Value.Value); } }
        public PhysicalPressure Esigmav_RightSide { get { return new PhysicalPressure(SOIL_SIGMAV_RightSide.Value.Value - Pore_RightSide.Value.Value); } }
    }

    #endregion Proprieta
}
