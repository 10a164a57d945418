/*
 * Converts Dred values between the model object and a transfer object derived from it, and clones
 * and compares the transfer form. CreateTO, CreateMO and Clone follow one rule: Zred and the four
 * factors are each rebuilt as a new physical value from the source's Value.Value. When the source
 * member is null, a default-constructed value is used instead. Wall is passed on as the same
 * object, or a new Wall when it is null. Objects built by these methods therefore never hold null
 * in those members, which lets EqualsByContent call methods on them.
 */
using System.Collections.Generic;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.TransferObject
{
    public class DredTO : Dred
    {

        #region Constructors
        /// <summary>
        /// Leaves members at Dred's defaults; unlike the converters, it does not apply the null
        /// replacements.
        /// </summary>
        public DredTO()
        {
        }
        #endregion Constructors
        #region CreateTo e CreateMO

        /// <summary>
        /// A null modelObject throws at the first member read; the result shares the source's Wall
        /// instance.
        /// </summary>
        public static DredTO CreateTO(Dred modelObject)
        {
            return new DredTO()
            {
                Active = modelObject.Active,
                Zred = (modelObject.Zred != null) ? new PhysicalLength(modelObject.Zred.Value.Value) : new PhysicalLength(),
                D_efactor = (modelObject.D_efactor != null) ? new PhysicalPure(modelObject.D_efactor.Value.Value) : new PhysicalPure(),
                D_ufactor = (modelObject.D_ufactor != null) ? new PhysicalPure(modelObject.D_ufactor.Value.Value) : new PhysicalPure(),
                U_efactor = (modelObject.U_efactor != null) ? new PhysicalPure(modelObject.U_efactor.Value.Value) : new PhysicalPure(),
                U_ufactor = (modelObject.U_ufactor != null) ? new PhysicalPure(modelObject.U_ufactor.Value.Value) : new PhysicalPure(),

                Wall = (modelObject.Wall != null) ?  modelObject.Wall  : new Wall()               
            };
        }

        public static Dred CreateMO(DredTO transferObject)
        {
            // Applies the same rules as CreateTO in the other direction and returns a plain Dred.
            return new Dred()
            {
                Active = transferObject.Active,
                Zred = (transferObject.Zred != null) ? new PhysicalLength(transferObject.Zred.Value.Value) : new PhysicalLength(),
                D_efactor = (transferObject.D_efactor != null) ? new PhysicalPure(transferObject.D_efactor.Value.Value) : new PhysicalPure(),
                D_ufactor = (transferObject.D_ufactor != null) ? new PhysicalPure(transferObject.D_ufactor.Value.Value) : new PhysicalPure(),
                U_efactor = (transferObject.U_efactor != null) ? new PhysicalPure(transferObject.U_efactor.Value.Value) : new PhysicalPure(),
                U_ufactor = (transferObject.U_ufactor != null) ? new PhysicalPure(transferObject.U_ufactor.Value.Value) : new PhysicalPure(),
                Wall = (transferObject.Wall != null) ? transferObject.Wall : new Wall()

            };
        }
        public static List<DredTO> CreateTOList(List<Dred> modelObjects)
        {
            List<DredTO> dredTOList = new List<DredTO>();
            // Keeps the input order, and an empty list gives an empty result; a null list throws
            // NullReferenceException at the foreach.
            foreach (var item in modelObjects)
            {
                DredTO to = CreateTO(item);
                dredTOList.Add(to);
            }
            return dredTOList;
        }
        #endregion CreateTo e CreateMO
        #region Clone e Comparator

        /// <summary>
        /// Static and given the object to copy as an argument. The physical values are rebuilt, but
        /// Wall stays shared with the source.
        /// </summary>
        public static DredTO Clone(DredTO dredTO)
        {
            return new DredTO()
            {
                Active = dredTO.Active,
                Zred = (dredTO.Zred != null) ? new PhysicalLength(dredTO.Zred.Value.Value) : new PhysicalLength(),
                D_efactor = (dredTO.D_efactor != null) ? new PhysicalPure(dredTO.D_efactor.Value.Value) : new PhysicalPure(),
                D_ufactor = (dredTO.D_ufactor != null) ? new PhysicalPure(dredTO.D_ufactor.Value.Value) : new PhysicalPure(),
                U_efactor = (dredTO.U_efactor != null) ? new PhysicalPure(dredTO.U_efactor.Value.Value) : new PhysicalPure(),
                U_ufactor = (dredTO.U_ufactor != null) ? new PhysicalPure(dredTO.U_ufactor.Value.Value) : new PhysicalPure(),
                Wall = (dredTO.Wall !=null )? dredTO.Wall : new Wall()

            };
        }


        public bool EqualsByContent(DredTO otherObject)
        {
            if (otherObject is null)            
                return false;            

            if (this.Active != otherObject.Active)            
                return false;
            // Each physical value is compared through its own EqualsByContent; objects built by
            // the converters or Clone always have a non-null value here.
            if (!this.Zred.EqualsByContent(otherObject.Zred))            
                return false;
            if (!this.D_efactor.EqualsByContent(otherObject.D_efactor))
                return false;
            if (!this.D_ufactor.EqualsByContent(otherObject.D_ufactor))
                return false;
            if (!this.U_efactor.EqualsByContent(otherObject.U_efactor))
                return false;
            if (!this.U_ufactor.EqualsByContent(otherObject.U_ufactor))
                return false;
            // Wall is compared with Equals rather than by content, unlike the members above.
            if (!this.Wall.Equals(otherObject.Wall))
                return false;

            return true;
        }
        #endregion Clone e Comparator
    }
}
