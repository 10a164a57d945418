/*
 * Spring support data: stiffnesses and plastic limits for translation and rotation, base shape,
 * size and soil parameters, type and behaviour enums, a rigid-support flag and a waler. The
 * constructors set nothing beyond what BaseStructuralElement does, so every value here has to be
 * assigned by the caller.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{
    public class Spring : BaseStructuralElement
    {
        private SpringTypeEnum _springType;
        public Spring() : base()
        {
        }

        /// <summary>
        /// The id is handed to BaseStructuralElement.
        /// </summary>
        public Spring(int id) : base(id)
        {
        }

        public PhysicalLoad TranslationalStiffness { get; set; }
        public PhysicalRotationStiffness RotationalStiffness { get; set; }
        public PhysicalForce TranslationalPlasticLimit { get; set; }
        public PhysicalMoment RotationalPlasticLimit { get; set; }
        public SpringBaseShapeEnum BaseShape { get; set; }
        public PhysicalLength BaseWidth { get; set; }
        public PhysicalLength BaseLength { get; set; }
        public PhysicalLength BaseDia { get; set; }
        public PhysicalPressure BaseQultimate { get; set; }
        public PhysicalPressure BaseQcritical { get; set; }
        public PhysicalLength BaseYcritical { get; set; }
        public PhysicalPressure BaseGinit { get; set; }
        public PhysicalPure BasePoissonRatio { get; set; }
        public PhysicalTranslationalStiffness BaseKinit { get; set; }
        public PhysicalForce BasePlimit { get; set; }
        public SpringTypeEnum SpringType { get; set; }
        public SimplePlasticBehaviourEnum SpringBehaviour { get; set; }
        public bool IsRigidSupport { get; set; }
        public bool HasWaler { get; set; }
        public Waler Waler { get; set; }


        public override string ToString()
        {
            // A null Name concatenates as empty text.
            return "[Spring - Name:" + Name + " obj:" + base.ToString() + "]";
        }
    }

}
