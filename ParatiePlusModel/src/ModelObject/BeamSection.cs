/*
 * Describes a catalogued steel beam section: its Code, standard and type, plus geometric and
 * stiffness properties as physical quantities. Equals and GetHashCode use only Code. The ==
 * operator compares every property, so two sections can be Equals-equal while == returns false
 * when any dimension differs.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System;

namespace ParatiePlusModel.Model.ModelObject
{

    public class BeamSection
    {
        public string Code { get; set; }

        public PhysicalLoad W { get; set; }

        public int Standard { get; set; }
        
        public BeamTypeEnum Type { get; set; }

        public PhysicalArea A { get; set; }

        public PhysicalLength D { get; set; }

        public PhysicalLength Bf { get; set; }

        public PhysicalLength Tw { get; set; }

        public PhysicalLength Tf { get; set; }

        public PhysicalLength Thk { get; set; }

        public PhysicalLength Kdes { get; set; }

        // moment of inertia according to x-axis (double averse axis)
        public PhysicalMomentOfInertia Ix { get; set; }

        public PhysicalPlasticModulus Zx { get; set; }

        public PhysicalSectionModulus Sx { get; set; }

        public PhysicalLength Rx { get; set; }

        // moment of inertia according to y-axis (transverse axis)
        public PhysicalMomentOfInertia Iy { get; set; }

        public PhysicalPlasticModulus Zy { get; set; }

        public PhysicalSectionModulus Sy { get; set; }

        public PhysicalLength Ry { get; set; }

        public PhysicalTorsionalConstant J { get; set; }

        public PhysicalWarpingConstant Cw { get; set; }

        /// <summary>
        /// Identity is the Code string alone; all other properties are ignored here, and a
        /// non-BeamSection argument gives false.
        /// </summary>
        public override bool Equals(object obj) {
            var other = obj as BeamSection;

            if (other is null)
                return false;

            if (this.Code != other.Code)
                return false;

            return true;
        }
        /// <summary>
        /// Two null references are equal and one null against one non-null is not; after these
        /// checks both operands are non-null.
        /// </summary>
        public static bool operator ==(BeamSection a, BeamSection b)
        {
            if (Object.ReferenceEquals(a, null) && !Object.ReferenceEquals(b, null))
                return false;
            if (!Object.ReferenceEquals(a, null) && Object.ReferenceEquals(b, null))
                return false;
            if (Object.ReferenceEquals(a, null) && Object.ReferenceEquals(b, null))
                return true;

            // Each property is compared with its own type's != operator, and the first difference
            // returns false.
            if (a.A != b.A)
                return false;
            if (a.Bf != b.Bf)
                return false;
            if (a.Code != b.Code)
                return false;
            if (a.Cw != b.Cw)
                return false;
            if (a.D != b.D)
                return false;
            if (a.Ix != b.Ix)
                return false;
            if (a.Iy != b.Iy)
                return false;
            if (a.J != b.J)
                return false;
            if (a.Kdes != b.Kdes)
                return false;
            if (a.Rx != b.Rx)
                return false;
            if (a.Ry != b.Ry)
                return false;
            if (a.Standard != b.Standard)
                return false;
            if (a.Sx != b.Sx)
                return false;
            if (a.Sy != b.Sy)
                return false;
            if (a.Tf != b.Tf)
                return false;
            if (a.Thk != b.Thk)
                return false;
            if (a.Tw != b.Tw)
                return false;
            if (a.Type != b.Type)
                return false;
            if (a.W != b.W)
                return false;
            if (a.Zx != b.Zx)
                return false;
            if (a.Zy != b.Zy)
                return false;

            return true;
        }

        public static bool operator !=(BeamSection a, BeamSection b)
        {
            // Defined as the exact negation of == so the two operators never disagree.
            return !(a == b);
        }

        public override int GetHashCode()
        {
            // Hashes the same Code that Equals compares, so sections equal under Equals land in
            // the same hash bucket.
            return this.Code.GetHashCode();
        }
    }
}
