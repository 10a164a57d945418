/*
 * Describes a wall element whose section is a CombinedWallSection. It exposes that section through
 * the base GetSection hook and is labelled "CWall" in reports.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{
    public class CombinedWallElement : BaseWallElement
    {
        /// <summary>
        /// Starts every new element at a zero angle; the id overload chains here, so both
        /// constructors share it.
        /// </summary>
        public CombinedWallElement()
        {
            Angle = new PhysicalAngle(0);
        }
        public CombinedWallElement(int id) : this() { Id = id; }
        /// <summary>
        /// Hides the base property with new but only forwards to it, so reads and writes through
        /// either type reach the same stored value.
        /// </summary>
        public new PhysicalLength ZMin
        {
            get
            {
                return base.ZMin;
            }
            set
            {
                base.ZMin = value;
            }
        }
        public CombinedWallSection Section { get; set; }
        /// <summary>
        /// Like ZMin, this forwards both ways to the base member, so the cage seen through the base
        /// type is the same one.
        /// </summary>
        public new ReinforcementCage ReinforcementCage
        {
            get
            {
                return base.ReinforcementCage;
            }
            set
            {
                base.ReinforcementCage = value;
            }
        }

        /// <summary>
        /// Returns the Section property, so a caller holding the base type gets the combined
        /// section; this is null while Section is unset.
        /// </summary>
        public override GeneralSection GetSection()
        {
            return Section;
        }

        public override string ToReportString()
        {
            return "CWall";
        }
    }
}
