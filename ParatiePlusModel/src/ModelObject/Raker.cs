/*
 * Structural element with a length, a section and a waler whose use is flagged by HasWaler; the id
 * constructor passes the id on to BaseStructuralElement.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{
    public class Raker : BaseStructuralElement
    {
        public Raker() : base()
        {
        }

        public Raker(int id) : base(id)
        {
        }

        public PhysicalLength Length { get; set; }
        public GeneralSection Section { get; set; }
        public bool HasWaler { get; set; }
        public Waler Waler { get; set; }


        public override string ToString()
        {
            // A null Name concatenates as empty text.
            return "[Raker - Name:" + Name + " obj:" + base.ToString() + "]";
        }
    }
}
