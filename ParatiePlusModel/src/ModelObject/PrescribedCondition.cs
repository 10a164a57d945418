/*
 * Condition applied to a wall at an elevation, holding an angle, a length and a flag for absolute
 * values; new instances point in the lateral direction.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{
    public class PrescribedCondition : BaseModelObject, IBaseLoadOnWall
    {
        public PrescribedCondition()
        {
            Direction = LoadDirectionEnum.Lateral;
        }

        public PrescribedCondition(int id) : this()
        {
            Id = id;
        }

        public string Name { get; set; }
        public Wall Wall { get; set; }
        public PhysicalLength Elevation { get; set; }
        public LoadDirectionEnum Direction { get; set; }
        public PhysicalAngle RotationValue { get; set; }
        public PhysicalLength LinearValue { get; set; }
        public bool IsConditionAbsolute { get; set; }

        public override string ToString()
        {
            // base.ToString is object's and gives the full type name, e.g. "[PrescribedCondition -
            // Name:P1 obj:ParatiePlusModel.Model.ModelObject.PrescribedCondition]"; a null Name
            // prints as empty.
            return "[PrescribedCondition - Name:" + Name + " obj:" + base.ToString() + "]";
        }
    }
}
