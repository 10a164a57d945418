/*
 * Converts annular ring sections between the model type and a transfer type that inherits from it.
 * It provides factories in both directions, a list converter, a cloner and a field-by-field
 * content comparison. CreateTO, CreateMO and Clone copy the same eight properties: Id, Name,
 * section type, concrete and steel material, steel profile, Height and Width. The materials and
 * profile are assigned directly, and no new instances of them are created.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using log4net;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// TransferObject per AnnularRingSection.
    /// Questo tipo di oggetto ha la caratteristica di poter esser legato facilmente a componenti grafici 
    /// di ParatiePlus (come il DataGrid).
    /// Contiene tutte le proprietà modificabili di AnnularRingSection.
    /// </summary>
    public class AnnularRingSectionTO : AnnularRingSection
    {
        /// <summary>
        /// Logger di sistema
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(AnnularRingSectionTO));

        /// <summary>
        /// Default constructor
        /// </summary>
        public AnnularRingSectionTO()
            : base() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">Identificativo della sezione</param>
        public AnnularRingSectionTO(int id)
            : base(id) { }

        #region FactoryMethod
        /// <summary>
        /// Each property is assigned straight from the model. A null modelObject throws
        /// NullReferenceException on its first read.
        /// </summary>
        public static AnnularRingSectionTO CreateTO(AnnularRingSection modelObject)
        {
            AnnularRingSectionTO to = new AnnularRingSectionTO();
            to.Id = modelObject.Id;
            to.Name = modelObject.Name;            
            to.AnnularRingSectionType = modelObject.AnnularRingSectionType;
            to.ConcreteMaterial = modelObject.ConcreteMaterial;
            to.SteelMaterial = modelObject.SteelMaterial;
            to.SteelProfile = modelObject.SteelProfile;
            to.Height = modelObject.Height;
            to.Width = modelObject.Width;
            return to;
        }
        /// <summary>
        /// Uses an object initializer on a new model object that receives the same eight values, so
        /// CreateMO(CreateTO(m)) reproduces the values of m.
        /// </summary>
        public static AnnularRingSection CreateMO(AnnularRingSectionTO transferObject)
        {
            AnnularRingSection modelObject =  new AnnularRingSection
            {
                Id = transferObject.Id,
                Name = transferObject.Name,                
                AnnularRingSectionType = transferObject.AnnularRingSectionType,
                ConcreteMaterial = transferObject.ConcreteMaterial,
                SteelMaterial = transferObject.SteelMaterial,
                SteelProfile = transferObject.SteelProfile,
                Height = transferObject.Height,
                Width = transferObject.Width

            };
            return modelObject;
        }
        public static AnnularRingSectionTO Clone(AnnularRingSectionTO original)
        {
            // The Id goes in through the constructor, and the other seven properties are assigned
            // afterwards.
            AnnularRingSectionTO clone = new AnnularRingSectionTO(original.Id);

            clone.Name = original.Name;            
            clone.AnnularRingSectionType = original.AnnularRingSectionType;
            clone.SteelMaterial = original.SteelMaterial;
            clone.SteelProfile = original.SteelProfile;
            clone.ConcreteMaterial = original.ConcreteMaterial;
            clone.Height = original.Height;
            clone.Width = original.Width;

            return clone;
        }
        /// <summary>
        /// Returns null, not an empty list, for a null input. Otherwise it returns one CreateTO
        /// result per element in the same order; for example, three sections give a three-element
        /// list and an empty list gives an empty one.
        /// </summary>
        public static List<AnnularRingSectionTO> CreateTOList(List<AnnularRingSection> modelObjectList)
        {
            if (modelObjectList == null)
                return null;

            List<AnnularRingSectionTO> toList = new List<AnnularRingSectionTO>();
            foreach (AnnularRingSection modelObject in modelObjectList)
            {
                toList.Add(CreateTO(modelObject));
            }

            return toList;
        }
        #endregion

        #region EqualByContent
        /// <summary>
        /// Compares Id, Name, type, the two materials, the profile, Height and Width in that order,
        /// returning false at the first difference. Only the profile uses Equals; the rest use the
        /// != operator of their types.
        /// </summary>
        public bool EqualsByContent(AnnularRingSectionTO otherObject)
        {

            //controllo del parametro
            if (otherObject == null)
                return false;

            if (this.Id != otherObject.Id)
                return false;


            if (this.Name != otherObject.Name)
                return false;

            if (this.AnnularRingSectionType != otherObject.AnnularRingSectionType)
                return false;

            if (this.ConcreteMaterial != otherObject.ConcreteMaterial)
                return false;

            if (this.SteelMaterial != otherObject.SteelMaterial)
                return false;

            // The profiles are compared only when both are set. When one is null and the other is
            // not, the sections differ.
            if ((this.SteelProfile == null) != (otherObject.SteelProfile == null))
                return false;
            if (this.SteelProfile != null && otherObject.SteelProfile != null)
                if (!this.SteelProfile.Equals ( otherObject.SteelProfile))                
                    return false;

            if (this.Height != otherObject.Height)
                return false;

            if (this.Width != otherObject.Width)
                return false;

            return true;
        }
        #endregion //equal by content


        /// <summary>
        /// ToString (for DEBUG)
        /// </summary>
        /// <returns>stringa di rappresentazione di ToSting</returns>
        public override string ToString()
        {
            string strTO = string.Empty;
            // Wraps the base text with the Id, in the same format as
            // AnalysisStratigraphyTO.ToString.
            strTO = "[AnnularRingSectionTO -" +
                    " Id:" + Id.ToString() + " base:" +
                    base.ToString()
                    + "]";

            return strTO;
        }
    }
}
