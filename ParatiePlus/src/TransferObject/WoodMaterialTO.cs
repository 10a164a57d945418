/*
 * Moves wood material data between WoodMaterial objects and WoodMaterialTO objects in both
 * directions. The same copy and clone methods are used for each direction. It also holds a catalog
 * type that pairs a unit system with a material list. The copy methods assign one set of
 * properties: Id, Name, Density, Elastic, the three ultimate strengths, SourceJob and Birthdate.
 * EqualsByContent compares all of these except SourceJob and Birthdate.
 */
using log4net;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlus.TransferObject
{  
    /// <summary>
    /// The constructor starts Materials as an empty list, never null.
    /// </summary>
    public class WoodMaterialCatalogTO
    {
        public WoodMaterialCatalogTO() : base()
        {
            Materials = new List<WoodMaterial>();
        }

        public UomSystemEnum Uom { get; set; }

        public List<WoodMaterial> Materials { get; set; }
    }

    public class WoodMaterialTO : WoodMaterial
    {
        public WoodMaterialTO() : base() { }
        public WoodMaterialTO(int id) : base(id) { }

        /// <summary>
        /// Prints the Id and then the base class text, for example "[WoodMaterialTO - Id:3
        /// base:...]".
        /// </summary>
        public override string ToString()
        {
            string res = "";
            res += "[WoodMaterialTO -";
            res += " Id:" + Id;
            res += " base:" + base.ToString();
            res += "]";
            return res;
        }

        /// <summary>
        /// Builds a TO by assigning each listed property of the model object to the new TO's
        /// property of the same name.
        /// </summary>
        public static WoodMaterialTO CreateTO(WoodMaterial modelObject)
        {
            return new WoodMaterialTO()
            {
                //BaseModelObject
                Id = modelObject.Id,
                //WoodMaterial
                Density = modelObject.Density,
                Elastic = modelObject.Elastic,
                Name = modelObject.Name,
                UltimateBendingStrength = modelObject.UltimateBendingStrength,
                UltimateShearStrength = modelObject.UltimateShearStrength,
                UltimateTensileStrength = modelObject.UltimateTensileStrength,
                SourceJob = modelObject.SourceJob,
                Birthdate = modelObject.Birthdate,
            };
        }
        /// <summary>
        /// Reverse of CreateTO: assigns the same set of properties from the TO to a new
        /// WoodMaterial.
        /// </summary>
        public static WoodMaterial CreateMO(WoodMaterialTO transferObject)
        {
            return new WoodMaterial()
            {
                Id = transferObject.Id,
                Density = transferObject.Density,
                Elastic = transferObject.Elastic,
                Name = transferObject.Name,
                UltimateBendingStrength = transferObject.UltimateBendingStrength,
                UltimateShearStrength = transferObject.UltimateShearStrength,
                UltimateTensileStrength = transferObject.UltimateTensileStrength,
                SourceJob = transferObject.SourceJob,
                Birthdate = transferObject.Birthdate
            };
        }
        /// <summary>
        /// Passes the Id through the id constructor instead of the initializer; the other
        /// properties are assigned like in CreateTO.
        /// </summary>
        public static WoodMaterialTO Clone(WoodMaterialTO original)
        {
            return new WoodMaterialTO(original.Id)
            {
                //WoodMaterial
                Density = original.Density,
                Elastic = original.Elastic,
                Name = original.Name,
                UltimateBendingStrength = original.UltimateBendingStrength,
                UltimateShearStrength = original.UltimateShearStrength,
                UltimateTensileStrength= original.UltimateTensileStrength,
                SourceJob = original.SourceJob,
                Birthdate = original.Birthdate,
            };
        }
        /// <summary>
        /// A null input returns null rather than an empty list. Otherwise it returns one TO per
        /// item, in the same order.
        /// </summary>
        public static List<WoodMaterialTO> CreateTOList(List<WoodMaterial> modelObjectList)
        {
            if (modelObjectList == null)
            {
                return null;
            }
            List<WoodMaterialTO> list = new List<WoodMaterialTO>();
            foreach (var modelObject in modelObjectList)
            {
                list.Add(CreateTO(modelObject));
            }
            return list;
        }

        private static readonly ILog logger = LogManager.GetLogger(typeof(WoodMaterialTO));
        
        /// <summary>
        /// Stops at the first difference, in this order: Id, Name, density, elastic, then the three
        /// strengths. The quantities are compared with their own EqualsByContent; SourceJob and
        /// Birthdate are not compared.
        /// </summary>
        public bool EqualsByContent(WoodMaterialTO otherObject)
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
            if (!UltimateBendingStrength.EqualsByContent(otherObject.UltimateBendingStrength))
            {
                return false;
            }
            if (!UltimateShearStrength.EqualsByContent(otherObject.UltimateShearStrength))
            {
                return false;
            }
            if (!UltimateTensileStrength.EqualsByContent(otherObject.UltimateTensileStrength))
            {
                return false;
            }
            return true;
        }
    }
}
