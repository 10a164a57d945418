/*
 * Converts tie-back sections between the model class and this transfer subclass, copies transfer
 * instances and compares them. CreateTO, CreateMO and Clone copy the same fields. The strand area
 * is rebuilt as a new area, or set to zero when it is absent, while materials, diameters, bar
 * count and section type are assigned directly. CreateTOList maps each model item through
 * CreateTO. EqualsByContent treats materials and diameters as equal when both are null or when
 * their Ids match. The option lists of available materials and diameters exist only on the
 * transfer type, and no method here copies them.
 */
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using ParatiePlusModel.Model.PhysicalQuantities;
using log4net;

namespace ParatiePlus.TransferObject
{
    public class TieBackSectionTO : TieBackSection
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(TieBackSectionTO));

        #region Constructors

        /// <summary>
        /// Starts the concrete and steel option lists empty but leaves AvailableRebarDiameters
        /// null, so a caller must assign it before using it.
        /// </summary>
        public TieBackSectionTO() : base()
        {
            AvailableConcreteMaterials = new List<ConcreteMaterial>();
            AvailableSteelRebarMaterials = new List<SteelRebarMaterial>();
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one leaves all three option lists null. Clone
        /// uses it, so a clone has no option lists.
        /// </summary>
        public TieBackSectionTO(int id) : base(id)
        {
        }

        #endregion Constructors

        #region Instance Properties
        /// <summary>
        /// These option lists are filled by callers; CreateMO does not pass them to the model
        /// object.
        /// </summary>
        public List<ConcreteMaterial> AvailableConcreteMaterials { get; set; }
        public List<SteelRebarMaterial> AvailableSteelRebarMaterials { get; set; }
        public List<RebarDiameter> AvailableRebarDiameters { get; set; }

        #endregion Instance Properties

        #region Static Methods

        /// <summary>
        /// Uses the parameterless constructor, so the result starts with empty concrete and steel
        /// lists and then receives its Id through the initializer. For example, a model whose
        /// StrandArea is null, or whose StrandArea.Value is null, gives a new area of 0, and a
        /// value of 1.5 gives a new area of 1.5.
        /// </summary>
        public static TieBackSectionTO CreateTO(TieBackSection modelObject)
        {
            TieBackSectionTO transferObject = new TieBackSectionTO()
            {
                Id = modelObject.Id,
                Name = modelObject.Name,
                GroutConcreteMaterial = modelObject.GroutConcreteMaterial,
                StrandRebarMaterial = modelObject.StrandRebarMaterial,
                StrandArea = new PhysicalArea(modelObject.StrandArea != null ? modelObject.StrandArea.Value ?? 0 : 0),
                BarNumber = modelObject.BarNumber,
                TiebackSectionType = modelObject.TiebackSectionType,
                SolidBarDiameter = modelObject.SolidBarDiameter,
                StrandBarDiameter = modelObject.StrandBarDiameter
            };
            return transferObject;
        }

        /// <summary>
        /// Builds the model object with the same field rules as CreateTO; the option lists stay
        /// behind on the transfer object.
        /// </summary>
        public static TieBackSection CreateMO(TieBackSectionTO transferObject)
        {
            TieBackSection modelObject = new TieBackSection()
            {
                Id = transferObject.Id,
                Name = transferObject.Name,
                GroutConcreteMaterial = transferObject.GroutConcreteMaterial,
                StrandRebarMaterial = transferObject.StrandRebarMaterial,
                StrandArea = new PhysicalArea(transferObject.StrandArea != null ? transferObject.StrandArea.Value ?? 0 : 0),
                BarNumber = transferObject.BarNumber,
                TiebackSectionType = transferObject.TiebackSectionType,
                SolidBarDiameter = transferObject.SolidBarDiameter,
                StrandBarDiameter = transferObject.StrandBarDiameter
            };
            return modelObject;
        }

        /// <summary>
        /// Passes the Id through the constructor rather than the initializer, which is why the
        /// clone's option lists are null instead of empty as they are after CreateTO.
        /// </summary>
        public static TieBackSectionTO Clone(TieBackSectionTO original)
        {
            TieBackSectionTO clone = new TieBackSectionTO(original.Id)
            {
                Name = original.Name,
                GroutConcreteMaterial = original.GroutConcreteMaterial,
                StrandRebarMaterial = original.StrandRebarMaterial,
                StrandArea = new PhysicalArea(original.StrandArea != null ? original.StrandArea.Value ?? 0 : 0),
                BarNumber = original.BarNumber,
                TiebackSectionType = original.TiebackSectionType,
                SolidBarDiameter = original.SolidBarDiameter,
                StrandBarDiameter = original.StrandBarDiameter
            };
            return clone;
        }

        /// <summary>
        /// A null list gives null rather than an empty list, so callers must handle both cases. An
        /// empty list gives an empty list, and the order is kept.
        /// </summary>
        public static List<TieBackSectionTO> CreateTOList(List<TieBackSection> modelObjectList)
        {
            if (modelObjectList == null)
                return null;

            List<TieBackSectionTO> transferObjectList = new List<TieBackSectionTO>();
            foreach (var modelObject in modelObjectList)
            {
                transferObjectList.Add(CreateTO(modelObject));
            }
            return transferObjectList;
        }

        #endregion Static Methods

        #region Other methods

        public bool EqualsByContent(TieBackSectionTO otherObject)
        {
            if (otherObject == null)
            {
                return false;
            }

            if ((Id != otherObject.Id))
            {
                return false;
            }

            if (Name != otherObject.Name)
            {
                return false;
            }

            // Null on exactly one side counts as a difference, and null on both sides passes. The
            // Id check below runs only when both sides are set, so two materials with the same Id
            // count as equal even if their other fields differ.
            if (GroutConcreteMaterial != null && otherObject.GroutConcreteMaterial == null)
            {
                return false;
            }
            if (GroutConcreteMaterial == null && otherObject.GroutConcreteMaterial != null)
            {
                return false;
            }

            if (GroutConcreteMaterial != null && otherObject.GroutConcreteMaterial != null &&
                GroutConcreteMaterial.Id != otherObject.GroutConcreteMaterial.Id)
            {
                return false;
            }
            // StrandArea is read on this object without a null check, which is safe here only
            // because CreateTO, CreateMO and Clone always set it.
            if (!StrandArea.EqualsByContent(otherObject.StrandArea, false))
            {
                return false;
            }

            if (StrandRebarMaterial != null && otherObject.StrandRebarMaterial == null)
            {
                return false;
            }
            if (StrandRebarMaterial == null && otherObject.StrandRebarMaterial != null)
            {
                return false;
            }

            if (StrandRebarMaterial != null && otherObject.StrandRebarMaterial != null &&
                StrandRebarMaterial.Id != otherObject.StrandRebarMaterial.Id)
            {
                return false;
            }

            // The bar count and the section type are compared with plain inequality.
            if (BarNumber != otherObject.BarNumber)
            {
                return false;
            }

            if (TiebackSectionType != otherObject.TiebackSectionType)
            {
                return false;
            }

            // The diameters follow the same null-then-Id rule as the materials above.
            if (SolidBarDiameter != null && otherObject.SolidBarDiameter == null)
            {
                return false;
            }
            if (SolidBarDiameter == null && otherObject.SolidBarDiameter != null)
            {
                return false;
            }

            if (SolidBarDiameter != null && otherObject.SolidBarDiameter != null &&
                SolidBarDiameter.Id != otherObject.SolidBarDiameter.Id)
            {
                return false;
            }

            if (StrandBarDiameter != null && otherObject.StrandBarDiameter == null)
            {
                return false;
            }
            if (StrandBarDiameter == null && otherObject.StrandBarDiameter != null)
            {
                return false;
            }

            if (StrandBarDiameter != null && otherObject.StrandBarDiameter != null &&
                StrandBarDiameter.Id != otherObject.StrandBarDiameter.Id)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// For example, with Id 5 the result is "[TieBackSectionTO - Id:5 base:" followed by the
        /// base class text and a closing "]".
        /// </summary>
        public override string ToString()
        {
            string strReturn = string.Empty + "[TieBackSectionTO -" +
                " Id:" + Id.ToString() +
                " base:" + base.ToString()
                + "]";

            return strReturn;
        }
        #endregion Other methods
    }
}
