/*
 * Converts annular rings between the model type and an editable copy, and compares copies so edits
 * can be detected. CreateTO rebuilds each quantity as a new instance and wraps the wall with
 * WallTO.CreateTO. CreateMO goes the other way, but it fetches the wall from the main model
 * service by Id instead of converting the WallTO. Clone rebuilds the quantities and passes the
 * wall through WallTO.Clone, while Section and Verification stay shared references. CreateTOList
 * applies CreateTO to each ring in order, and EqualsByContent relies on the non-null quantities
 * that these factories produce.
 */
using System.Collections.Generic;

using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Editable copy of an AnnularRing. The quantities are copied into new instances, while the
    /// section and verification are kept as shared references.
    /// </summary>
    public class AnnularRingTO : AnnularRing
    {
        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public AnnularRingTO()
            : base() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">Identificativo della sezione</param>
        public AnnularRingTO(int id)
            : base(id) { }

        #endregion

        #region FactoryMethod
        /// <summary>
        /// The Id is passed through the constructor, and the wall is wrapped with WallTO.CreateTO,
        /// so the copy holds a WallTO rather than the model's wall.
        /// </summary>
        public static AnnularRingTO CreateTO(AnnularRing modelObject)
        {
            // Each null quantity becomes zero, so EqualsByContent can call EqualsByContent on them
            // without a null check.
            return new AnnularRingTO(modelObject.Id)
            {
                Angle = modelObject.Angle != null ? new PhysicalAngle(modelObject.Angle.Value) : new PhysicalAngle(0),
                HorizontalSpacing = modelObject.HorizontalSpacing != null ? new PhysicalLength(modelObject.HorizontalSpacing.Value) : new PhysicalLength(0),
                Name = modelObject.Name,
                PreStress = modelObject.PreStress != null ? new PhysicalForce(modelObject.PreStress.Value) : new PhysicalForce(0),
                Z = modelObject.Z != null ? new PhysicalLength(modelObject.Z.Value) : new PhysicalLength(0),
                Section = modelObject.Section,
                IsConnectedToSlaveNode = modelObject.IsConnectedToSlaveNode,
                Verification = modelObject.Verification,
                Wall= WallTO.CreateTO(modelObject.Wall)
            };
        }

        /// <summary>
        /// The wall is not rebuilt from the WallTO. Only its Id is used, to look up the wall
        /// already held by ServiceLocator.MainModelService, so the returned ring points at that
        /// model wall and values edited inside the WallTO are not carried over. A null Wall throws
        /// when its Id is read.
        /// </summary>
        public static AnnularRing CreateMO(AnnularRingTO transferObject)
        {           
            // As in CreateTO, a null quantity becomes zero here, so the ring returned always has
            // Angle, HorizontalSpacing, PreStress and Z set.
            AnnularRing anchor = new AnnularRing(transferObject.Id)
            {
                Angle = transferObject.Angle != null ? new PhysicalAngle(transferObject.Angle.Value) : new PhysicalAngle(0),
                HorizontalSpacing = transferObject.HorizontalSpacing != null ? new PhysicalLength(transferObject.HorizontalSpacing.Value) : new PhysicalLength(0),
                Name = transferObject.Name,
                PreStress = transferObject.PreStress != null ? new PhysicalForce(transferObject.PreStress.Value) : new PhysicalForce(0),
                Z = transferObject.Z != null ? new PhysicalLength(transferObject.Z.Value) : new PhysicalLength(0),
                Section = transferObject.Section,
                IsConnectedToSlaveNode = transferObject.IsConnectedToSlaveNode,
                Verification = transferObject.Verification,
                Wall = ServiceLocator.MainModelService.GetWallById(transferObject.Wall.Id) 
            };           

            return anchor;
        }
        /// <summary>
        /// Unlike AnnularRingSectionTO.CreateTOList, a null list throws here instead of returning
        /// null.
        /// </summary>
        public static List<AnnularRingTO> CreateTOList(List<AnnularRing> modelObjects)
        {
            List<AnnularRingTO> toList = new List<AnnularRingTO>();
            foreach (AnnularRing modelObject in modelObjects)
            {
                AnnularRingTO to = CreateTO(modelObject);
                toList.Add(to);
            }

            return toList;
        }

        /// <summary>
        /// The quantities are rebuilt, so changing Z on the clone leaves the original's Z
        /// unchanged. The wall goes through WallTO.Clone instead of being assigned by reference,
        /// unlike Section and Verification.
        /// </summary>
        public static AnnularRingTO Clone(AnnularRingTO annularRingTO)
        {
            AnnularRingTO anchorTO = new AnnularRingTO(annularRingTO.Id)
            {
                Angle = annularRingTO.Angle != null ? new PhysicalAngle(annularRingTO.Angle.Value) : new PhysicalAngle(0),
                HorizontalSpacing = annularRingTO.HorizontalSpacing != null ? new PhysicalLength(annularRingTO.HorizontalSpacing.Value) : new PhysicalLength(0),
                Name = annularRingTO.Name,
                PreStress = annularRingTO.PreStress != null ? new PhysicalForce(annularRingTO.PreStress.Value) : new PhysicalForce(0),
                Z = annularRingTO.Z != null ? new PhysicalLength(annularRingTO.Z.Value) : new PhysicalLength(0),
                Section = annularRingTO.Section,
                IsConnectedToSlaveNode = annularRingTO.IsConnectedToSlaveNode,
                Verification = annularRingTO.Verification,
                Wall = WallTO.Clone(annularRingTO.Wall)
            };

            return anchorTO;
        }
        #endregion

        #region EqualByContent
        /// <summary>
        /// The section and the wall are compared by Id only, so changes inside them do not count as
        /// edits here; the quantities are compared by content.
        /// </summary>
        public bool EqualsByContent(AnnularRingTO otherObject)
        {
            //controllo del parametro
            if (otherObject == null)
                return false;

            // The checks run in order and the first mismatch returns false, so later fields are
            // not read once a difference is found.
            if (this.Id != otherObject.Id)
                return false;

            if (this.Name != otherObject.Name)
                return false;

            // Angle, HorizontalSpacing and PreStress are read without a null check. On a ring not
            // built by CreateTO or Clone, a null quantity on this object throws here instead of
            // returning false.
            if (!this.Angle.EqualsByContent(otherObject.Angle))
                return false;

            if (!this.HorizontalSpacing.EqualsByContent(otherObject.HorizontalSpacing))
                return false;

            if (this.IsConnectedToSlaveNode != otherObject.IsConnectedToSlaveNode)
                return false;

            if (!this.PreStress.EqualsByContent(otherObject.PreStress))
                return false;

            // Together, these three checks mean that two null sections match and that a null
            // section against a set one counts as a difference. Two set sections match whenever
            // their Ids are equal.
            if (this.Section != null && otherObject.Section == null)
                return false;

            if (this.Section == null && otherObject.Section != null)
                return false;

            if (this.Section != null && otherObject.Section != null && this.Section.Id != otherObject.Section.Id)
                return false;

                        
            // The wall follows the same null and Id rules as Section.
            if (this.Wall != null && otherObject.Wall == null)
                return false;

            if (this.Wall == null && otherObject.Wall != null)
                return false;

            if (this.Wall != null && otherObject.Wall != null && this.Wall.Id != otherObject.Wall.Id)
                return false;

            // controllo X
            if (!this.X.EqualsByContent(otherObject.X))
                return false;
            // controllo Z
            if (!this.Z.EqualsByContent(otherObject.Z))
                return false;

            // Verification is compared with != and not by content, so an equal-looking
            // verification held as a different instance counts as an edit.
            if (this.Verification != otherObject.Verification)
                return false;

            return true;
        }
        #endregion //equal by content
    }


}
