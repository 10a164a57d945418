using System;

namespace ParatiePlusModel.Model.ModelObject
{
    /// <summary>
    /// A ring-beam element that uses an AnnularRingSection.
    /// </summary>
    public class AnnularRing : BaseStructuralElement
    {
        public AnnularRing()
        {
        }

        public AnnularRing(Int32 id)
            : base(id)
        {
            
        }

        public AnnularRingSection Section { get; set; }

        /// <summary>
        /// True if the Step mean that the AnnularRing internal forces should be cheked
        /// </summary>
        public bool Verification { get; set; }

        /// <summary>
        /// Used for diagnostic text; it includes the base ToString output.
        /// </summary>
        public override string ToString()
        {
            return "[Annular Ring - Name:" + Name + " obj:" + base.ToString() + "]";
        }
    }
}
