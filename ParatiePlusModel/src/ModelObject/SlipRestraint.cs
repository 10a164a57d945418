/*
 * Structural element whose only own datum is a stiffness held as a pressure quantity. Both
 * constructors defer to the base.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{
    public class SlipRestraint : BaseStructuralElement
    {
        public SlipRestraint()
            : base()
        {
        }

        public SlipRestraint(int id)
            : base(id)
        {
        }

        public PhysicalPressure Stiffness { get; set; }

        /// <summary>
        /// Produces the same bracketed pattern as Geogrid, with the name followed by the base
        /// string.
        /// </summary>
        public override string ToString()
        {
            return "[SlipRestraint - Name:" + Name + " obj:" + base.ToString() + "]";
        }
    }
}
