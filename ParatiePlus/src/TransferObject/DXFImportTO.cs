using System.Collections.Generic;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Model representing the configuration of the DXF Import.
    /// </summary>
    public class DXFImportTO
    {
        public DXFImportTO()
        {
            // Every length and the mapping list start non-null, so callers can read or assign
            // through them on a fresh instance without null checks.
            this.LayerMapping = new List<DXFImportMapTO>();
            // The datacloud bounds (XMin to ZMax) hold what the drawing contains; the *User set
            // below holds the displayed range, kept separately so narrowing the view leaves the
            // imported extent intact.
            this.XMin = new PhysicalLength();
            this.XMax = new PhysicalLength();
            this.ZMin = new PhysicalLength();
            this.ZMax = new PhysicalLength();
            // User bounds start as fresh lengths rather than sharing the datacloud instances, so
            // editing one set never changes the other.
            this.XMinUser = new PhysicalLength();
            this.XMaxUser = new PhysicalLength();
            this.ZMinUser = new PhysicalLength();
            this.ZMaxUser = new PhysicalLength();
            // Wall positions are allocated even when UseLeftWall or UseRightWall is false; the
            // flags, not a null position, decide whether a wall is created.
            this.LeftWallPosition = new PhysicalLength();
            this.RightWallPosition = new PhysicalLength();
        }

        /// <summary>
        /// Spceifies the needed Project Units.
        /// </summary>
        public UomSystemEnum ProjectUom { get; set; }

        /// <summary>
        /// Represents the minimal point in X axis of the imported datacloud.
        /// </summary>
        public PhysicalLength XMin { get; set; }

        /// <summary>
        /// Represents the maximal point in X axis of the imported datacloud.
        /// </summary>
        public PhysicalLength XMax { get; set; }

        /// <summary>
        /// Represents the minimal point in Z axis of the imported datacloud.
        /// </summary>
        public PhysicalLength ZMin { get; set; }

        /// <summary>
        /// Represents the maximal point in Z axis of the imported datacloud.
        /// </summary>
        public PhysicalLength ZMax { get; set; }

        /// <summary>
        /// Represents the User preference for minimal point in X axis of the displayed datacloud.
        /// </summary>
        public PhysicalLength XMinUser { get; set; }

        /// <summary>
        /// Represents the User preference for maximal point in X axis of the displayed datacloud.
        /// </summary>
        public PhysicalLength XMaxUser { get; set; }

        /// <summary>
        /// Represents the User preference for minimal point in Z axis of the displayed datacloud.
        /// </summary>
        public PhysicalLength ZMinUser { get; set; }

        /// <summary>
        /// Represents the User preference for maximal point in Z axis of the displayed datacloud.
        /// </summary>
        public PhysicalLength ZMaxUser { get; set; }

        /// <summary>
        /// States if must create the left wall. Otherwise, the wall position will be the datacloud minimun.
        /// Also states if the return for some generatrix is necessary (case FLAGS is empty for one layer).
        /// </summary>
        public bool UseLeftWall { get; set; }

        /// <summary>
        /// Represents the X position of the left wall.
        /// </summary>
        public PhysicalLength LeftWallPosition { get; set; }

        /// <summary>
        /// States if must create the right wall. Otherwise, the wall position will be the datacloud maximun.
        /// Also states if the return for some generatrix is necessary (case FLAGS is empty for one layer).
        /// </summary>
        public bool UseRightWall { get; set; }

        /// <summary>
        /// Represents the X position of the right wall.
        /// </summary>
        public PhysicalLength RightWallPosition { get; set; }

        /// <summary>
        /// List of Mappings between layers and project components with properties.
        /// </summary>
        public List<DXFImportMapTO> LayerMapping { get; set; }
    }
}
