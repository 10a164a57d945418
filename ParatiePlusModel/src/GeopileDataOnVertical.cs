/*
 * Collects the results for one vertical at coordinate Y under a given design assumption and stage.
 * These are the soil levels on each side, a BetaDataAtZeta entry for each depth, and the outcrop
 * points on the left and right. Both constructors create the three lists empty. The parameterised
 * constructor also sets DA, Stage, Y and zero soil levels.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlusModel.Model
{
    public class GeopileDataOnVertical
    {
        public GeopileDataOnVertical()
        {
            BetaData = new List<BetaDataAtZeta>();
            Left_outcrop = new List<PointXZ>();
            Right_outcrop = new List<PointXZ>();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the lists already exist before the
        /// other members are set.
        /// </summary>
        public GeopileDataOnVertical(DesignAssumption d, Stage s, PhysicalLength coord) : this()
        {
            this.DA = d;
            this.Stage = s;
            // Y gets a new PhysicalLength built from the value of coord. coord and its Value must
            // be non-null, and later changes to coord do not reach Y.
            this.Y = new PhysicalLength(coord.Value.Value);
            // Both soil levels start at 0 here, but they stay null when the parameterless
            // constructor is used.
            this.Left_Zsoil = new PhysicalLength(0);
            this.Right_Zsoil = new PhysicalLength(0);
        }

        public Stage Stage { get; set; }
        public DesignAssumption DA { get; set; }

        /// <summary>
        /// Coordinata Y di questo calcolo
        /// </summary>
        public PhysicalLength Y { get; set; }

        public PhysicalLength Left_Zsoil { get; set; }
        public PhysicalLength Right_Zsoil { get; set; }
        public List<BetaDataAtZeta> BetaData { get; set; }
        public List<PointXZ> Left_outcrop { get; set; }
        public List<PointXZ> Right_outcrop { get; set; }
    }
}
