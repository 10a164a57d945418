using log4net;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Transfer object for a concrete material; it inherits every field from the model class, so
    /// CreateTO, CreateMO and Clone must each be updated when a field is added.
    /// </summary>
    public class ConcreteMaterialTO : ConcreteMaterial
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ConcreteMaterialTO));

        public ConcreteMaterialTO()
        {
        }

        public ConcreteMaterialTO(int id)
            : base(id)
        {
        }

        public override string ToString()
        {
            // Keeps the Id visible in log output even when the base ToString does not print it.
            return "" + "[ConcreteMaterialTO -" + " Id:" + Id + " base:" + base.ToString() + "]";
        }

        /// <summary>
        /// Create the transfert object from a modelobject
        /// ModelObject => TransfertObject
        /// </summary>
        /// <param name="modelObject">the modelObject</param>
        /// <returns>the transfert object</returns>
        public static ConcreteMaterialTO CreateTO(ConcreteMaterial modelObject)
        {
            // Values are assigned field by field, so reference-typed fields end up shared with the
            // model object and are not copied.
            ConcreteMaterialTO concreteMaterialTO = new ConcreteMaterialTO()
            {
                Id = modelObject.Id,
                Density = modelObject.Density,
                Elastic = modelObject.Elastic,
                Name = modelObject.Name,
                Strength = modelObject.Strength,
                CharacteristicTensionStrength = modelObject.CharacteristicTensionStrength,
                SourceJob = modelObject.SourceJob,
                Birthdate = modelObject.Birthdate
            };

            return concreteMaterialTO;
        }

        /// <summary>
        /// Create the modelobject from a transfert object
        /// TransfertObject => MO
        /// </summary>
        /// <param name="transferObject">the transfer over the wire object</param>
        /// <returns>the model object</returns>
        public static ConcreteMaterial CreateMO(ConcreteMaterialTO transferObject)
        {
            ConcreteMaterial mo;
            // Builds a plain ConcreteMaterial, not a transfer object, so the result no longer
            // carries the transfer-object members.
            mo = new ConcreteMaterial
            {
                Id = transferObject.Id,  
                Density = transferObject.Density,
                Elastic = transferObject.Elastic,
                Name = transferObject.Name,
                Strength = transferObject.Strength,
                CharacteristicTensionStrength = transferObject.CharacteristicTensionStrength,
                SourceJob = transferObject.SourceJob,
                Birthdate = transferObject.Birthdate
            };

            return mo;
        }

        /// <summary>
        /// Clone the ConcreteMaterialTO
        /// </summary>
        /// <param name="original">the origianl object</param>
        /// <returns>the cloned object</returns>
        public static ConcreteMaterialTO Clone(ConcreteMaterialTO original)
        {
            // The clone keeps the original Id, so the copy counts as the same material for
            // EqualsByContent.
            ConcreteMaterialTO clonedObject = new ConcreteMaterialTO(original.Id)
            {              
                Density = original.Density,
                Elastic = original.Elastic,
                Name = original.Name,
                Strength = original.Strength,
                CharacteristicTensionStrength = original.CharacteristicTensionStrength,
                SourceJob = original.SourceJob,
                Birthdate = original.Birthdate
            };

            return clonedObject;
        }

        /// <summary>
        /// Create a list of TO file a list of MO
        /// </summary>
        /// <param name="modelObjectList">the given list of model objets</param>
        /// <returns>the list of TO</returns>
        public static List<ConcreteMaterialTO> CreateTOList(List<ConcreteMaterial> modelObjectList)
        {
            // A null input gives null, not an empty list, so callers can tell "no list" apart from
            // "empty list".
            if (modelObjectList == null)
            {
                return null;
            }

            var transferObjectList = new List<ConcreteMaterialTO>();
            // A null element would make CreateTO throw, because it reads modelObject.Id.
            foreach (var mo in modelObjectList)
            {
                transferObjectList.Add(CreateTO(mo));
            }

            return transferObjectList;
        }
        /// <summary>
        /// Determines whether the specified object contains the same content this object.
        /// </summary>
        /// <param name="otherObject">The object to compare with.</param>
        /// <returns>
        ///   <c>true</c> if the contents of the specified object are equal to the contents of this object; otherwise, <c>false</c>.
        /// </returns>
        public bool EqualsByContent(ConcreteMaterialTO otherObject)
        {
            // Id and Name are compared by value; the other fields use their own EqualsByContent,
            // which throws if this object's field is null.
            if (otherObject == null)
            {
                return false;
            }

            if (Id != otherObject.Id)
                return false;

            if (!Density.EqualsByContent(otherObject.Density)) 
                return false;

            if (!Elastic.EqualsByContent(otherObject.Elastic))
                return false;

            if (Name != otherObject.Name)
                return false;

            if (!Strength.EqualsByContent(otherObject.Strength))
                return false;

            // SourceJob and Birthdate are not compared, so two materials that differ only in
            // origin still count as equal.
            if (!CharacteristicTensionStrength.EqualsByContent(otherObject.CharacteristicTensionStrength)) 
                return false;

            return true;
        }
    }
}
