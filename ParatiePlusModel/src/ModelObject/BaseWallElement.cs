/*
 * Abstract base for wall elements that adds a lower bound length and a reinforcement cage, and
 * starts every instance with a zero angle. The id constructor runs the parameterless one first, so
 * the angle is set before Id is assigned.
 */
using ParatiePlusLocalization;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{
    public abstract class BaseWallElement : BaseStructuralElement
    {
        public PhysicalLength ZMin { get; set; }
        public ReinforcementCage ReinforcementCage { get; set; }

        public BaseWallElement() : base()
        {
            Angle = new PhysicalAngle(0);
        }

        public BaseWallElement(int id) : this()
        {
            Id = id;
        }

        /// <summary>
        /// Returns null unless a subclass overrides it, so callers get no section from a plain wall
        /// element.
        /// </summary>
        public virtual GeneralSection GetSection()
        {
            return null;
        }

        public virtual string ToReportString()
        {
            return null;
        }
    }
}
