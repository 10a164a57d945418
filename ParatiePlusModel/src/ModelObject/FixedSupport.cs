/*
 * A fixed support adds no state to BaseStructuralElement; it only overrides ToString to wrap its
 * Name and the base text.
 */
namespace ParatiePlusModel.Model.ModelObject
{
    public class FixedSupport : BaseStructuralElement
    {
        public FixedSupport() : base() { }

        public FixedSupport(int id) : base(id) { }

        public override string ToString() {
            return "[Fixed support - Name:" + this.Name + " obj:" + base.ToString() + "]";
        }
    }
}
