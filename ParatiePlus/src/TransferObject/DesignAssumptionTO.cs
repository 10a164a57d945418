/*
 * Converts design assumptions between the model type and this transfer type, carrying their
 * properties as DesignAssumptionPropertyTO items in PropertyTOList while the inherited
 * PropertyList is blocked for callers. Both constructors call CreatePropertyTOList, so every
 * instance starts with a non-null PropertyTOList built from whatever the base PropertyList holds;
 * CreateTO then replaces it when the model has properties. CreateMO goes the other way, and Clone
 * copies a transfer object with cloned properties. EqualsByContent compares scalar fields, the
 * Flac2D interface settings, the property list and FlagName, while SetPropertyTOByName edits a
 * property value in place.
 */
using log4net;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ParatiePlus.TransferObject
{
    public class DesignAssumptionTO : DesignAssumption
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(DesignAssumptionTO));

        /// <summary>
        /// Hides the inherited property for any code holding a DesignAssumptionTO reference: both
        /// get and set log an error and throw NotSupportedException. Code that reaches the object
        /// as a DesignAssumption still uses the base property, as does this class through
        /// base.PropertyList, which is how CreatePropertyTOList reads it.
        /// </summary>
        public new List<DesignAssumptionProperty> PropertyList
        {
            get
            {
                logger.Error("Don't use DesignAssumptionTO.PropertyList properties: use DesignAssumptionTO.PropertyTOList instead.");
                throw new NotSupportedException("Don't use DesignAssumptionTO.PropertyList properties: use DesignAssumptionTO.PropertyTOList instead.");
            }
            set
            {
                logger.Error("Don't use DesignAssumptionTO.PropertyList properties: use DesignAssumptionTO.PropertyTOList instead.");
                throw new NotSupportedException("Don't use DesignAssumptionTO.PropertyList properties: use DesignAssumptionTO.PropertyTOList instead.");
            }
        }

        /// <summary>
        /// Transfer-side property list; CreateMO, Clone, EqualsByContent and SetPropertyTOByName
        /// all work on this list rather than on PropertyList.
        /// </summary>
        public List<DesignAssumptionPropertyTO> PropertyTOList { get; set; }

        /// <summary>
        /// Create the transfert object from a modelobject
        /// ModelObject => TransfertObject
        /// </summary>
        /// <param name="modelObject">the modelObject</param>
        /// <returns>the transfert object</returns>
        public static DesignAssumptionTO CreateTO(DesignAssumption modelObject)
        {
            // A null model gives null rather than an exception, so CreateTOList yields a null
            // entry for each null element.
            if (modelObject != null)
            {
                // The parameterless constructor has already filled PropertyTOList from the base
                // list. Flac2DInterfaceProperties is assigned by reference, so the model and the
                // transfer object share one settings instance and a change through either is seen
                // by both.
                var TO = new DesignAssumptionTO
                {
                    Id = modelObject.Id,
                    Name = modelObject.Name,
                    Collection = modelObject.Collection,
                    Description = modelObject.Description,
                    IsStandard = modelObject.IsStandard,
                    IsEditedByUser = modelObject.IsEditedByUser,
                    IsActive = modelObject.IsActive,
                    IsNominal = modelObject.IsNominal,
                    LimitState = modelObject.LimitState,
                    Flac2DInterfaceProperties = modelObject.Flac2DInterfaceProperties
                };
                // When the model has no property list, the TO keeps the list the constructor
                // created rather than null. Each model property becomes a new
                // DesignAssumptionPropertyTO that keeps its Id.
                if (modelObject.PropertyList != null)
                {
                    TO.PropertyTOList = new List<DesignAssumptionPropertyTO>();
                    foreach (var mo in modelObject.PropertyList)
                    {
                        TO.PropertyTOList.Add(DesignAssumptionPropertyTO.CreateTO(mo));
                    }
                }

                TO.FlagName = modelObject.FlagName;

                return TO;
            }
            return null;
        }

        /// <summary>
        /// Create the modelobject from a transfert object
        /// TransfertObject => MO
        /// </summary>
        /// <param name="transferObject">the transfer over the wire object</param>
        /// <returns>the model object</returns>
        public static DesignAssumption CreateMO(DesignAssumptionTO transferObject)
        {
            // There is no null check here, so a null argument throws NullReferenceException on the
            // first field read, unlike CreateTO. A null PropertyTOList leaves the model's
            // PropertyList as the DesignAssumption constructor set it.
            var MO = new DesignAssumption
            {
                Id = transferObject.Id,
                Name = transferObject.Name,
                Collection = transferObject.Collection,
                Description = transferObject.Description,
                IsStandard = transferObject.IsStandard,
                IsEditedByUser = transferObject.IsEditedByUser,
                IsActive = transferObject.IsActive,
                IsNominal = transferObject.IsNominal,
                LimitState = transferObject.LimitState,
                Flac2DInterfaceProperties = transferObject.Flac2DInterfaceProperties
            };
            if (transferObject.PropertyTOList != null)
            {
                MO.PropertyList = new List<DesignAssumptionProperty>();
                foreach (var to in transferObject.PropertyTOList)
                {
                    MO.PropertyList.Add(DesignAssumptionPropertyTO.CreateMO(to));
                }
            }

            MO.FlagName = transferObject.FlagName;

            return MO;
        }

        /// <summary>
        /// Creates a clone of the given <c>DesignAssumptionTO</c> object
        /// by copying all fields and cloning the contained property list.
        /// </summary>
        /// <param name="original">The original DesignAssumptionTO instance to clone.</param>
        /// <returns>
        /// A new DesignAssumptionTO instance that is a copy of the original.
        /// </returns>
        public static DesignAssumptionTO Clone(DesignAssumptionTO original)
        {
            // The clone keeps the original Id through the id constructor, which first builds a
            // PropertyTOList from the new object's base list; that list is replaced below when the
            // original has properties. Flac2DInterfaceProperties is shared by reference with the
            // original, not copied.
            var cloned = new DesignAssumptionTO(original.Id)
            {
                Name = original.Name,
                Collection = original.Collection,
                Description = original.Description,
                IsStandard = original.IsStandard,
                IsEditedByUser = original.IsEditedByUser,
                IsActive = original.IsActive,
                IsNominal = original.IsNominal,
                LimitState = original.LimitState,
                Flac2DInterfaceProperties = original.Flac2DInterfaceProperties
            };

            // Clone PropertyTOList (list of DesignAssumptionPropertyTO)
            if (original.PropertyTOList != null)
            {
                // Each property goes through DesignAssumptionPropertyTO.Clone, which assigns it a
                // new Id. The cloned assumption therefore keeps its own Id while its properties
                // get fresh ones.
                cloned.PropertyTOList = new List<DesignAssumptionPropertyTO>();
                foreach (var prop in original.PropertyTOList)
                {
                    cloned.PropertyTOList.Add(DesignAssumptionPropertyTO.Clone(prop));
                }
            }

            cloned.FlagName = original.FlagName;

            return cloned;
        }

        /// <summary>
        /// Determines whether the specified object contains the same content this object.
        /// </summary>
        /// <param name="otherObject">The object to compare with.</param>
        /// <returns>
        ///   <c>true</c> if the contents of the specified object are equal to the contents of this object; otherwise, <c>false</c>.
        /// </returns>
        public bool EqualsByContent(DesignAssumptionTO otherObject)
        {
            if (otherObject == null)
            {
                return false;
            }

            // Scalar fields are checked in turn; the first mismatch returns false without looking
            // at the rest.
            if (this.Id != otherObject.Id)
                return false;

            if (this.Name != otherObject.Name)
                return false;

            if (this.Collection != otherObject.Collection)
                return false;

            if (this.Description != otherObject.Description)
                return false;

            if (this.IsStandard != otherObject.IsStandard)
                return false;

            if (this.IsEditedByUser != otherObject.IsEditedByUser)
                return false;

            if (this.IsActive != otherObject.IsActive)
                return false;

            if (this.IsNominal != otherObject.IsNominal)
                return false;

            if (this.LimitState != otherObject.LimitState)
                return false;

            // Inside this block the model fields are compared with Equals, which throws
            // if this side's value is null; the data file path is compared null-safely.
            if (this.Flac2DInterfaceProperties != null && otherObject.Flac2DInterfaceProperties != null)
            {
                // ZoneLengthDefault
                if (!this.Flac2DInterfaceProperties.ZoneLengthDefault.EqualsByContent(
                        otherObject.Flac2DInterfaceProperties.ZoneLengthDefault))
                    return false;

                // Gravity
                if (!this.Flac2DInterfaceProperties.Gravity.EqualsByContent(
                        otherObject.Flac2DInterfaceProperties.Gravity))
                    return false;

                // DataFilePathName
                if (!object.Equals(this.Flac2DInterfaceProperties.DataFilePathName,
                        otherObject.Flac2DInterfaceProperties.DataFilePathName))
                    return false;

                // GranuralSoilModel
                if (!this.Flac2DInterfaceProperties.GranuralSoilModel.Equals(
                        otherObject.Flac2DInterfaceProperties.GranuralSoilModel))
                    return false;

                // DefaultDeltaForConcrete
                if (!this.Flac2DInterfaceProperties.DefaultDeltaForConcrete.EqualsByContent(
                        otherObject.Flac2DInterfaceProperties.DefaultDeltaForConcrete))
                    return false;

                // DefaultDeltaForSteel
                if (!this.Flac2DInterfaceProperties.DefaultDeltaForSteel.EqualsByContent(
                        otherObject.Flac2DInterfaceProperties.DefaultDeltaForSteel))
                    return false;

                // ModelSolveRatio
                if (!this.Flac2DInterfaceProperties.ModelSolveRatio.EqualsByContent(
                        otherObject.Flac2DInterfaceProperties.ModelSolveRatio))
                    return false;

                // ModelSolveRatioFlow
                if (!this.Flac2DInterfaceProperties.ModelSolveRatioFlow.EqualsByContent(
                        otherObject.Flac2DInterfaceProperties.ModelSolveRatioFlow))
                    return false;

                // UseFlacBefore2024
                if (this.Flac2DInterfaceProperties.UseFlacBefore2024 != otherObject.Flac2DInterfaceProperties.UseFlacBefore2024)
                    return false;

            }
            else if (this.Flac2DInterfaceProperties != null || otherObject.Flac2DInterfaceProperties != null)
            {
                // one is null and the other isn't, -> not equal.
                return false;
            }

            // Property lists are compared through ContentListComparer after the Flac2D settings.
            // FlagName is checked last with ordinal string equality, where two nulls count as
            // equal.
            if (!ContentListComparer.AreEqualByContents(this.PropertyTOList, otherObject.PropertyTOList))
                return false;

            // FlagName

            if (this.FlagName != otherObject.FlagName)
                return false;

            return true;
        }

        /// <summary>
        /// Create a list of TO file a list of MO
        /// </summary>
        /// <param name="modelObjectList">the given list of model objets</param>
        /// <returns>the list of TO</returns>
        public static List<DesignAssumptionTO> CreateTOList(List<DesignAssumption> modelObjectList)
        {
            // A null list maps to null; an empty list gives an empty list, and element order is
            // kept.
            if (modelObjectList == null)
            {
                return null;
            }

            var transferObjectList = new List<DesignAssumptionTO>();
            foreach (var mo in modelObjectList)
            {
                transferObjectList.Add(CreateTO(mo));
            }

            return transferObjectList;
        }

        /// <summary>
        /// Create the PropertyList of TO (in PropertyTOList).
        /// NOTE: do not use Property List
        /// </summary>
        private void CreatePropertyTOList()
        {
            // Always replaces PropertyTOList with a new list, even an empty one, so anything
            // already in it is lost. It reads base.PropertyList because this class's hidden
            // PropertyList throws; each element is converted with
            // DesignAssumptionPropertyTO.CreateTO.
            this.PropertyTOList = new List<DesignAssumptionPropertyTO>();
            if (base.PropertyList != null)
            {
                foreach (var mo in base.PropertyList)
                {
                    PropertyTOList.Add(DesignAssumptionPropertyTO.CreateTO(mo));
                }
            }
        }

        public void SetPropertyTOByName(string name, double newValue)
        {
            if (PropertyTOList != null)
            {
                // Finds the first property whose Name equals the given name, using case-sensitive
                // ordinal comparison, and overwrites its Value. Example: with properties named
                // "A", "B", "B", a call for "B" changes only the second item. A null list or no
                // match changes nothing and reports nothing.
                for (int i = 0; i <= PropertyTOList.Count - 1; i++)
                {
                    if (PropertyTOList[i].Name == name)
                    {
                        PropertyTOList[i].Value = newValue;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Runs after the base constructor, so CreatePropertyTOList sees whatever PropertyList the
        /// base constructor set.
        /// </summary>
        public DesignAssumptionTO()
        {
            this.CreatePropertyTOList();
        }

        /// <summary>
        /// Constructor with parameter.
        /// </summary>
        /// <param name="id">ID of DesignAssumption</param>

        public DesignAssumptionTO(int id) : base(id)
        {
            // Id is assigned again after base(id) has passed it to the base constructor;
            // CreatePropertyTOList then builds the initial transfer property list.
            this.Id = id;
            this.CreatePropertyTOList();
        }        
    }
}
