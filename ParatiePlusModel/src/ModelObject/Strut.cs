/*
 * Element spanning from its Wall to a SecondWall, with a section, a tension flag, left and right
 * waler flags and two waler references.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{
    public class Strut : BaseStructuralElement
    {
        public Strut() : base()
        {
        }

        public Strut(int id) : base(id)
        {
        }

        [RecurseBlock]
        public PhysicalLength Length
        {
            get
            {
                // Recomputed on each read as SecondWall.X minus Wall.X, e.g. 12 − 4 = 8; both
                // walls and their X values must be set.
                return new PhysicalLength(SecondWall.X.Value.Value - Wall.X.Value.Value);
            }
        }
        public GeneralSection Section { get; set; }
        public Wall SecondWall { get; set; }
        public bool IsTensionAllowed { get; set; }
        public bool HasLeftWaler { get; set; }
        public bool HasRightWaler { get; set; }
        public Waler Waler { get; set; }
        public Waler SecondWaler { get; set; }
    }

}
