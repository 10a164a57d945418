/*
 * Stores the reduction settings for one side of the wall: a Zred length, four factors, Active and
 * Available flags, and the Wall that tells which side the settings belong to.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model
{
    public class Dred : IPhysicalQuantityContainer
    {
        #region Costruttore

        public Dred()
        {
            Zred = new PhysicalLength();
            // All four factors start at 1.
            D_efactor = new PhysicalPure(1);
            D_ufactor = new PhysicalPure(1);
            U_efactor = new PhysicalPure(1);
            U_ufactor = new PhysicalPure(1);
            Wall = new Wall();
            // A new Dred starts as not Available, and Active keeps its default of false.
            Available = false;
        }

        #endregion Costruttore

        #region Proprieta

        public PhysicalLength Zred { get; set; }

        public PhysicalPure D_efactor { get; set; }

        public PhysicalPure D_ufactor { get; set; }

        public PhysicalPure U_efactor { get; set; }

        public PhysicalPure U_ufactor { get; set; }

        public bool Active { get; set; }

        public bool Available { get; set; }

        public Wall Wall { get; set; }

        #endregion Proprieta
    }
}
