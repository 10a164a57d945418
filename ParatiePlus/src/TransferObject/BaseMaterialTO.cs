/*
 * Converts materials between model objects and transfer objects, clones and compares them by
 * checking the runtime type against five concrete material kinds and handing the work to that
 * kind's own static method. Each dispatcher tests the types in a fixed order, so the first
 * matching branch wins, and any other type, including null, ends in NotSupportedException. Clone
 * can also give the copy a fresh Guid id, and clonename builds a name that is unused in a given
 * list.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Classe base per tutti i materiali, definisce le proprietà comuni.
    /// </summary>
    public class BaseMaterialTO : BaseMaterial
    {
        public override PhysicalPressure Elastic 
        {
            get;
set; 
        }
        public override string MaterialType
        {
            get;
        }
        /// <summary>
        /// Checks model types, not TO types; a null argument matches no branch and throws.
        /// </summary>
        public static BaseMaterial CreateTO(BaseMaterial modelObject)
        {
            BaseMaterial transferObject = null;
            if (modelObject is ConcreteMaterial)
                transferObject = ConcreteMaterialTO.CreateTO((ConcreteMaterial)modelObject);
            else if (modelObject is SteelMaterial)
                transferObject = SteelMaterialTO.CreateTO((SteelMaterial)modelObject);
            else if (modelObject is SteelRebarMaterial)
                transferObject = SteelRebarMaterialTO.CreateTO((SteelRebarMaterial)modelObject);
            else if (modelObject is WoodMaterial)
                transferObject = WoodMaterialTO.CreateTO((WoodMaterial)modelObject);
            else if (modelObject is UserMaterial)
                transferObject = UserMaterialTO.CreateTO((UserMaterial)modelObject);
            else
                throw new System.NotSupportedException("Unsupported material type");

            return transferObject;
        }

        /// <summary>
        /// Expects a TO subclass: a plain model object of the same material kind matches no branch
        /// and throws.
        /// </summary>
        public static BaseMaterial CreateMO(BaseMaterial transferObject)
        {
            BaseMaterial modelObject = null;
            if (transferObject is ConcreteMaterialTO)
                modelObject = ConcreteMaterialTO.CreateMO((ConcreteMaterialTO)transferObject);
            else if (transferObject is SteelMaterialTO)
                modelObject = SteelMaterialTO.CreateMO((SteelMaterialTO)transferObject);
            else if (transferObject is SteelRebarMaterialTO)
                modelObject = SteelRebarMaterialTO.CreateMO((SteelRebarMaterialTO)transferObject);
            else if (transferObject is WoodMaterialTO)
                modelObject = WoodMaterialTO.CreateMO((WoodMaterialTO)transferObject);
            else if (transferObject is UserMaterialTO)
                modelObject = UserMaterialTO.CreateMO((UserMaterialTO)transferObject);
            else
                throw new System.NotSupportedException("Unsupported material type");

            return modelObject;
        }

        /// <summary>
        /// Without NoNewId the copy gets a new Guid from GuidGenerator, so it can sit beside the
        /// original; passing true keeps the id set by the subclass Clone.
        /// </summary>
        public static BaseMaterial Clone(BaseMaterial original, bool NoNewId = false)
        {
            BaseMaterial clone = null;
            if (original is ConcreteMaterialTO)
                clone = ConcreteMaterialTO.Clone((ConcreteMaterialTO)original);
            else if (original is SteelMaterialTO)
                clone = SteelMaterialTO.Clone((SteelMaterialTO)original);
            else if (original is SteelRebarMaterialTO)
                clone = SteelRebarMaterialTO.Clone((SteelRebarMaterialTO)original);
            else if (original is WoodMaterialTO)
                clone = WoodMaterialTO.Clone((WoodMaterialTO)original);
            else if (original is UserMaterialTO)
                clone = UserMaterialTO.Clone((UserMaterialTO)original);
            else
                throw new System.NotSupportedException("Unsupported material type");

            if (NoNewId == false)
                clone.Id = GuidGenerator.GenerateNewGuid();
            return clone;
        }

        /// <summary>
        /// Appends the suffix (default "_cloned") until no entry in existing has the same Name.
        /// Example: cloning "Steel" when existing holds "Steel_cloned" first tries "Steel_cloned",
        /// finds it taken, then returns "Steel_cloned_cloned". With for_first_occurence false the
        /// name is only changed if it is already taken.
        /// </summary>
        public static string clonename(System.Collections.Generic.List<BaseMaterial> existing, BaseMaterial tobecloned, string addition = null, bool for_first_occurence = true)
        {
            string toadd = "_cloned";
            if (addition is not null)
                toadd = addition;

            string newname = tobecloned.Name;
            if (for_first_occurence)
                newname += toadd;
            bool nameTaken = false;
            do
            {
                nameTaken = false;

                // The scan restarts after every append, so a longer name is checked again against
                // all entries, including those earlier in the list.
                foreach (var secondmat in existing)
                {
                    if (newname == secondmat.Name)
                    {
                        newname += toadd;
                        nameTaken = true;
                        break;
                    }
                }
            } while (nameTaken);
            return newname;
        }

        public static System.Collections.Generic.List<BaseMaterial> CreateMOList(System.Collections.Generic.List<BaseMaterial> transferObjectList)
        {
            // A null list gives null rather than an empty list; an empty list gives a new empty
            // list.
            if (transferObjectList == null)
                return null;

            System.Collections.Generic.List<BaseMaterial> modelObjectList = new System.Collections.Generic.List<BaseMaterial>();
            foreach (BaseMaterial transferObject in transferObjectList)
            {
                modelObjectList.Add(CreateMO(transferObject));
            }

            return modelObjectList;
        }

        /// <summary>
        /// Dispatches on the type of first only; second is cast to the same TO type, so a second of
        /// another material type raises InvalidCastException instead of returning false.
        /// </summary>
        public static bool EqualsByContent(BaseMaterial first, BaseMaterial second)
        {
            bool equal = false;
            if (first is ConcreteMaterialTO)
                equal = ((ConcreteMaterialTO)first).EqualsByContent((ConcreteMaterialTO)second);
            else if (first is SteelMaterialTO)
                equal = ((SteelMaterialTO)first).EqualsByContent((SteelMaterialTO)second);
            else if (first is SteelRebarMaterialTO)
                equal = ((SteelRebarMaterialTO)first).EqualsByContent((SteelRebarMaterialTO)second);
            else if (first is UserMaterialTO)
                equal = ((UserMaterialTO)first).EqualsByContent((UserMaterialTO)second);
            else if (first is WoodMaterialTO)
                equal = ((WoodMaterialTO)first).EqualsByContent((WoodMaterialTO)second);
            else
                throw new System.NotSupportedException("Unsupported material type");

            return equal;
        }
    }

}
