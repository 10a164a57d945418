/*
 * Converts pile data between the Geopile model object and its GeopileTO transfer object, clones
 * transfer objects and compares two of them field by field. Every factory builds a new instance
 * with the source's Id and rebuilds each physical quantity from its Value, so changing the
 * result's quantities leaves the source untouched. The moment list is rebuilt entry by entry into
 * new MpData objects. Section is assigned as it is, Wall is not carried over, and the list factory
 * simply applies CreateTO to each element.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.TransferObject
{
    public class GeopileTO : Geopile
    {
        #region Constructor
        public GeopileTO() : base()
        {
        }


        /// <summary>
        /// Passes the Id to the base Geopile, so objects made here keep the same identity as their
        /// source.
        /// </summary>
        public GeopileTO(int id) : base(id)
        { }

        #endregion Constructor



        #region Methods


        public static GeopileTO CreateTO(Geopile modelObject)
        {
            // A null quantity becomes a default instead of staying null: length and capacity fall
            // back to 0 and Efficiency to 1. For example, a model pile with no Efficiency produces
            // a transfer object whose Efficiency has value 1.
            var createdObject =
                new GeopileTO(modelObject.Id)
                {
                    Name = modelObject.Name,
                    HorizontalSpacing = modelObject.HorizontalSpacing != null ? new PhysicalLength(modelObject.HorizontalSpacing.Value) : new PhysicalLength(0),
                    Efficiency = modelObject.Efficiency != null ? new PhysicalPure(modelObject.Efficiency.Value) : new PhysicalPure(1),
                    X = modelObject.X != null ? new PhysicalLength(modelObject.X.Value) : new PhysicalLength(0),
                    BottomElevation = modelObject.BottomElevation != null ? new PhysicalLength(modelObject.BottomElevation.Value) : new PhysicalLength(0),
                    TopElevation = modelObject.TopElevation != null ? new PhysicalLength(modelObject.TopElevation.Value) : new PhysicalLength(0),
                    PileCapacity = modelObject.PileCapacity != null ? new PhysicalMoment(modelObject.PileCapacity.Value) : new PhysicalMoment(0),
                    Section = modelObject.Section,

                    Wall = null,
                    MpList =  modelObject.MpList == null ? null : modelObject.MpList!.Select(item => new MpData<PhysicalMoment>(item.Z, item.MpPositive, item.MpNegative, item.Description)).ToList(),
                };
            return createdObject;
        }
        /// <summary>
        /// Mirrors CreateTO in the other direction, with the same defaults, the same null Wall and
        /// the same per-entry rebuild of MpList.
        /// </summary>
        public static Geopile CreateMO(GeopileTO transferObject)
        {
            var createdObject =
                new Geopile(transferObject.Id)
                {
                    Name = transferObject.Name,
                    HorizontalSpacing = transferObject.HorizontalSpacing != null ? new PhysicalLength(transferObject.HorizontalSpacing.Value) : new PhysicalLength(0),
                    Efficiency = transferObject.Efficiency != null ? new PhysicalPure(transferObject.Efficiency.Value) : new PhysicalPure(1),
                    X = transferObject.X != null ? new PhysicalLength(transferObject.X.Value) : new PhysicalLength(0),
                    BottomElevation = transferObject.BottomElevation != null ? new PhysicalLength(transferObject.BottomElevation.Value) : new PhysicalLength(0),
                    TopElevation = transferObject.TopElevation != null ? new PhysicalLength(transferObject.TopElevation.Value) : new PhysicalLength(0),
                    PileCapacity = transferObject.PileCapacity != null ? new PhysicalMoment(transferObject.PileCapacity.Value) : new PhysicalMoment(0),
                    Section = transferObject.Section,

                    Wall = null,
                    MpList = transferObject.MpList == null ? null : transferObject.MpList!.Select(item => new MpData<PhysicalMoment>(item.Z, item.MpPositive, item.MpNegative, item.Description)).ToList(),
                };
            return createdObject;
        }
        /// <summary>
        /// Keeps the input order, and an empty input gives an empty list. A null element would fail
        /// inside CreateTO when it reads the element's Id.
        /// </summary>
        public static List<GeopileTO> CreateTOList(List<Geopile> modelObjects)
        {
            List<GeopileTO> result = new List<GeopileTO>();
            foreach (var modelObject in modelObjects)
            {
                var var = CreateTO(modelObject);
                result.Add(var);
            }
            return result;
        }
        /// <summary>
        /// Copies through the same steps as CreateTO, so the clone keeps the original Id and has a
        /// null Wall even when the original had one.
        /// </summary>
        public static GeopileTO Clone(GeopileTO originTO)
        {
            var clonedTO =
                new GeopileTO(originTO.Id)
                {
                    Name = originTO.Name,
                    HorizontalSpacing = originTO.HorizontalSpacing != null ? new PhysicalLength(originTO.HorizontalSpacing.Value) : new PhysicalLength(0),
                    Efficiency = originTO.Efficiency != null ? new PhysicalPure(originTO.Efficiency.Value) : new PhysicalPure(1),
                    X = originTO.X != null ? new PhysicalLength(originTO.X.Value) : new PhysicalLength(0),
                    BottomElevation = originTO.BottomElevation != null ? new PhysicalLength(originTO.BottomElevation.Value) : new PhysicalLength(0),
                    TopElevation = originTO.TopElevation != null ? new PhysicalLength(originTO.TopElevation.Value) : new PhysicalLength(0),
                    PileCapacity = originTO.PileCapacity != null ? new PhysicalMoment(originTO.PileCapacity.Value) : new PhysicalMoment(0),
                    Section = originTO.Section,

                    Wall = null,
                    MpList = originTO.MpList == null ? null : originTO.MpList!.Select(item => new MpData<PhysicalMoment>(item.Z, item.MpPositive, item.MpNegative, item.Description)).ToList(),
                };
            return clonedTO;
        }
        public bool EqualsByContent(GeopileTO otherObject)
        {
            if (otherObject is null)
            {
                return false;
            }

            // Id and Name must match exactly before any physical quantity is compared.
            if (this.Id != otherObject.Id) { return false; }
            if (this.Name != otherObject.Name) { return false; }
            // Each quantity is compared through its own EqualsByContent with the second argument
            // set to false, rather than with ==.
            if (!this.HorizontalSpacing.EqualsByContent(otherObject.HorizontalSpacing, false)) { return false; }
            if (!this.Efficiency.EqualsByContent(otherObject.Efficiency, false)) { return false; }
            if (!this.X.EqualsByContent(otherObject.X, false)) { return false; }
            if (!this.BottomElevation.EqualsByContent(otherObject.BottomElevation, false)) { return false; }
            if (!this.TopElevation.EqualsByContent(otherObject.TopElevation, false)) { return false; }
            if (!this.PileCapacity.EqualsByContent(otherObject.PileCapacity, false)) { return false; }
            // Sections count as equal when both are null or when both have the same Id. Other
            // Section fields are not compared.
            if (Section != null && otherObject.Section == null) { return false; }
            if (Section == null && otherObject.Section != null) { return false; }
            if (Section != null && otherObject.Section != null) { if (Section.Id != otherObject.Section.Id) { return false; } }
            // A null list and an empty list are different here: null against an empty list returns
            // false.
            if (MpList != null && otherObject.MpList == null) { return false; }
            if (MpList == null && otherObject.MpList != null) { return false; }
            if (MpList != null && otherObject.MpList != null)
            {
                // Entries are compared in order with Equals after the counts match, so lists [a,
                // b] and [b, a] are not equal.
                if (MpList.Count != otherObject.MpList.Count) { return false; }
                for (int i = 0; i < MpList.Count; i++)
                {
                    if (!MpList[i].Equals(otherObject.MpList[i])) { return false; }
                }
            }

            return true;

        }
        #endregion Methods

    }
}
