/*
 * Structural element between its Wall and a SecondWall, carrying a section, a moment-connection
 * percentage, a Winkler constant and an attachment flag.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{
    public class Slab : BaseStructuralElement
    {
        public Slab() : base()
        {
        }

        public Slab(int id) : base(id)
        {
        }

        [RecurseBlock]
        public PhysicalLength Length
        {
            get
            {
                // Computed on every read from the two walls' X values: Wall at 2 and SecondWall at
                // 10 give 8, and the result is negative if SecondWall lies at a smaller X. Both
                // walls and their X values must be set.
                return new PhysicalLength(SecondWall.X.Value.Value - Wall.X.Value.Value);
            }
        }
        public GeneralSection Section { get; set; }
        public Wall SecondWall { get; set; }
        public PhysicalPure EndMomentConnectionEffectivePercent { get; set; }
        public PhysicalUnitWeight WinklerConstant { get; set; }
        public bool Flac_IsAttachedToWall { get; set; }


        public override string ToString()
        {
            return "[Slab - Name:" + Name + " obj:" + base.ToString() + "]";
        }
    }
}
