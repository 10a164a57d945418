/*
 * Converts steel materials between the model type and this transfer subclass in both directions,
 * and copies one transfer object into another. CreateTO, CreateMO and Clone follow the same steps.
 * They copy the scalar fields, then build a fresh StrengthByThickness list whose rows get new
 * quantity objects made from the source values. The result's list and rows can therefore be edited
 * without touching the source's. CreateTOList applies CreateTO element by element, and
 * EqualsByContent compares the fields that define a material's content.
 */
using log4net;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlus.TransferObject
{
    public class SteelMaterialTO : SteelMaterial
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SteelMaterialTO));

        public SteelMaterialTO()
        {
        }

        public SteelMaterialTO(int id) : base(id)
        {
        }

        /// <summary>
        /// Produces text such as "[SteelMaterialTO - Id:7 base:...]", with the base part supplied
        /// by SteelMaterial.ToString.
        /// </summary>
        public override string ToString()
        {
            string result = string.Empty;
            result += "[SteelMaterialTO -";
            result += " Id:" + Id;
            result += " base:" + base.ToString();
            result += "]";
            return result;
        }

        /// <summary>
        /// Expects modelObject and its StrengthByThickness list to be non-null, and every row to
        /// have Thickness, Strength and Fu set. A null anywhere here throws NullReferenceException.
        /// </summary>
        public static SteelMaterialTO CreateTO(SteelMaterial modelObject)
        {
            SteelMaterialTO transferObject = new SteelMaterialTO
            {
                Id = modelObject.Id,
                Density = modelObject.Density,
                Elastic = modelObject.Elastic,
                Name = modelObject.Name,
            };
            // A two-row source yields two new rows in the same order, each rebuilt from the
            // source's Value numbers rather than sharing the source's objects.
            transferObject.StrengthByThickness = new List<SteelStrengthByThickness>();
            foreach (SteelStrengthByThickness item in modelObject.StrengthByThickness)
            {
                SteelStrengthByThickness based = new SteelStrengthByThickness
                {
                    Thickness = new PhysicalLength(item.Thickness.Value),
                    Strength = new PhysicalPressure(item.Strength.Value),
                    Fu = new PhysicalPressure(item.Fu.Value)
                };
                transferObject.StrengthByThickness.Add(based);
            }
            // SourceJob and Birthdate are assigned as they are, like Density and Elastic, unlike
            // the rows rebuilt above.
            transferObject.SourceJob = modelObject.SourceJob;
            transferObject.Birthdate = modelObject.Birthdate;
            return transferObject;
        }

        /// <summary>
        /// Mirror of CreateTO that returns the plain model type, with the same copy steps and the
        /// same non-null requirements on transferObject.
        /// </summary>
        public static SteelMaterial CreateMO(SteelMaterialTO transferObject)
        {
            SteelMaterial modelObject = new SteelMaterial
            {
                Id = transferObject.Id,
                Density = transferObject.Density,
                Elastic = transferObject.Elastic,
                Name = transferObject.Name,
            };
            modelObject.StrengthByThickness = new List<SteelStrengthByThickness>();
            foreach (SteelStrengthByThickness item in transferObject.StrengthByThickness)
            {
                SteelStrengthByThickness based = new SteelStrengthByThickness
                {
                    Thickness = new PhysicalLength(item.Thickness.Value),
                    Strength = new PhysicalPressure(item.Strength.Value),
                    Fu = new PhysicalPressure(item.Fu.Value)
                };
                modelObject.StrengthByThickness.Add(based);
            }
            modelObject.SourceJob = transferObject.SourceJob;
            modelObject.Birthdate = transferObject.Birthdate;
            return modelObject;
        }

        /// <summary>
        /// Builds through the id constructor instead of setting Id afterwards, then repeats the
        /// same field and row copy as CreateTO.
        /// </summary>
        public static SteelMaterialTO Clone(SteelMaterialTO original)
        {
            SteelMaterialTO result = new SteelMaterialTO(original.Id)
            {
                Density = original.Density,
                Elastic = original.Elastic,
                Name = original.Name,
            };
            result.StrengthByThickness = new List<SteelStrengthByThickness>();
            foreach (SteelStrengthByThickness item in original.StrengthByThickness)
            {
                SteelStrengthByThickness based = new SteelStrengthByThickness
                {
                    Thickness = new PhysicalLength(item.Thickness.Value),
                    Strength = new PhysicalPressure(item.Strength.Value),
                    Fu = new PhysicalPressure(item.Fu.Value)
                };
                result.StrengthByThickness.Add(based);
            }
            result.SourceJob = original.SourceJob;
            result.Birthdate = original.Birthdate; 
            return result;
        }

        /// <summary>
        /// A null list returns null, not an empty list. An empty list returns a new empty list, and
        /// element order is kept because each element is converted in turn.
        /// </summary>
        public static List<SteelMaterialTO> CreateTOList(List<SteelMaterial> modelObjectList)
        {
            if (modelObjectList == null)
            {
                return null;
            }
            else
            {
                List<SteelMaterialTO> result = new List<SteelMaterialTO>();
                foreach (SteelMaterial element in modelObjectList)
                {
                    result.Add(CreateTO(element));
                }
                return result;
            }
        }
        
        /// <summary>
        /// Returns false at the first difference, checking Id, Name, Density, Elastic and then the
        /// strength rows. SourceJob and Birthdate are not compared. This instance's Density and
        /// Elastic must be non-null, since EqualsByContent is called on them.
        /// </summary>
        public bool EqualsByContent(SteelMaterialTO otherObject)
        {
            if (otherObject == null)
            {
                return false;
            }
            if (Id != otherObject.Id)
            {
                return false;
            }
            if (Name != otherObject.Name)
            {
                return false;
            }
            if (!Density.EqualsByContent(otherObject.Density))
            {
                return false;
            }
            if (!Elastic.EqualsByContent(otherObject.Elastic))
            {
                return false;
            }
            // How order and nulls in the two lists are treated is left to ContentListComparer.
            if (!ContentListComparer.AreEqualByContents(StrengthByThickness, otherObject.StrengthByThickness))
            {
                return false;
            }
            return true;
        }
    }
}
