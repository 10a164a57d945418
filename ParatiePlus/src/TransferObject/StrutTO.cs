/*
 * Copies struts between the model type and an editing subclass, and compares them. CreateTO gives
 * every physical quantity a new instance and wraps the walls as WallTO copies, but passes Section
 * and the walers through as references. CreateMO goes the other way and resolves walls and walers
 * by Id through the MainModelService and WalerService in ServiceLocator, so those services must
 * already hold the matching objects when it runs. Clone does the same within the editing layer.
 * EqualsByContent compares values directly and compares linked objects only by their Id.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.Util;
using System.Collections.Generic;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Editing-layer strut. Walls become transfer objects, but walers stay as the model's own
    /// references.
    /// </summary>
    public class StrutTO : Strut
    {

        public StrutTO()
        {
        }

        public StrutTO(int id) : base(id)
        {
        }

        /// <summary>
        /// A null Angle, PreStress, Z or HorizontalSpacing becomes zero, so the transfer object
        /// always holds non-null quantities. Wall must be non-null; SecondWall may be null.
        /// </summary>
        public static StrutTO CreateTO(Strut modelObject)
        {
            // New quantities are built from .Value so that editing the transfer object's Angle or
            // Z does not change the model's. A null Angle and an Angle of 0 give the same result
            // here, so that difference is lost, and CreateMO then writes 0 back.
            StrutTO strutTO = new StrutTO(modelObject.Id)
            {
                Angle = modelObject.Angle != null ? new PhysicalAngle(modelObject.Angle.Value) : new PhysicalAngle(0),
                Name = modelObject.Name,
                PreStress = modelObject.PreStress != null ? new PhysicalForce(modelObject.PreStress.Value) : new PhysicalForce(0),
                Z = modelObject.Z != null ? new PhysicalLength(modelObject.Z.Value) : new PhysicalLength(0),
                HorizontalSpacing = modelObject.HorizontalSpacing != null ? new PhysicalLength(modelObject.HorizontalSpacing.Value) : new PhysicalLength(0),
                IsConnectedToSlaveNode = modelObject.IsConnectedToSlaveNode,
                Section = modelObject.Section,
                IsTensionAllowed = modelObject.IsTensionAllowed,
                Wall = WallTO.CreateTO(modelObject.Wall),
                SecondWall = modelObject.SecondWall != null ? WallTO.CreateTO(modelObject.SecondWall) : null,
                HasLeftWaler = modelObject.HasLeftWaler,
                HasRightWaler = modelObject.HasRightWaler,
                Waler = modelObject.Waler,
                SecondWaler = modelObject.SecondWaler
            };
            return strutTO;
        }

        /// <summary>
        /// Walls and walers are looked up by Id in the running services, so the returned strut
        /// points to the live model instances and not to the copies held here. The Ids must exist
        /// there.
        /// </summary>
        public static Strut CreateMO(StrutTO transferObject)
        {
            // The same null-to-zero rule as CreateTO applies, so a model strut with a null Z comes
            // back with a Z of 0 after a round trip. Reading transferObject.Wall.Id throws if Wall
            // is null, before any lookup is made.
            Strut strut = new Strut(transferObject.Id)
            {
                Angle = transferObject.Angle != null ? new PhysicalAngle(transferObject.Angle.Value) : new PhysicalAngle(0),
                Name = transferObject.Name,
                PreStress = transferObject.PreStress != null ? new PhysicalForce(transferObject.PreStress.Value) : new PhysicalForce(0),
                Z = transferObject.Z != null ? new PhysicalLength(transferObject.Z.Value) : new PhysicalLength(0),
                HorizontalSpacing = transferObject.HorizontalSpacing != null ? new PhysicalLength(transferObject.HorizontalSpacing.Value) : new PhysicalLength(0),
                IsConnectedToSlaveNode = transferObject.IsConnectedToSlaveNode,
                Section = transferObject.Section,
                IsTensionAllowed = transferObject.IsTensionAllowed,
                Wall = ServiceLocator.MainModelService.GetWallById(transferObject.Wall.Id),
                SecondWall = transferObject.SecondWall != null ? ServiceLocator.MainModelService.GetWallById(transferObject.SecondWall.Id) : null,
                HasLeftWaler = transferObject.HasLeftWaler,
                HasRightWaler = transferObject.HasRightWaler
            };

            // Walers are set after the initializer only when present; otherwise they keep whatever
            // default Strut gives them.
            if (transferObject.Waler != null)
            {
                // Only the Id of the held Waler is used. The instance stored in the transfer
                // object, which CreateTO took from the model, is not put into the returned strut;
                // the service's result is used instead.
                Waler waler = ServiceLocator.WalerService.GetWalerById(transferObject.Waler.Id);
                strut.Waler = waler;
            }
            if (transferObject.SecondWaler != null)
            {
                Waler waler = ServiceLocator.WalerService.GetWalerById(transferObject.SecondWaler.Id);
                strut.SecondWaler = waler;
            }
            return strut;
        }

        /// <summary>
        /// Unlike the other lists, a null input throws here instead of returning null.
        /// </summary>
        public static List<StrutTO> CreateTOList(List<Strut> modelObjects)
        {
            // One entry is made per strut, in input order. Each strut must have a non-null Wall,
            // because CreateTO passes it to WallTO.CreateTO with no null check.
            List<StrutTO> strutsTO = new List<StrutTO>();
            foreach (Strut strutModelObject in modelObjects)
            {
                StrutTO strutTO = CreateTO(strutModelObject);
                strutsTO.Add(strutTO);
            }
            return strutsTO;
        }

        /// <summary>
        /// Walls are cloned but Waler, SecondWaler and Section stay shared with the original.
        /// </summary>
        public static StrutTO Clone(StrutTO strutTO)
        {
            // A clone of a strut made by CreateTO or Clone gets new quantity objects with equal
            // values. Later edits to the clone's Angle, PreStress, Z or HorizontalSpacing
            // therefore do not reach the original.
            return new StrutTO(strutTO.Id)
            {
                Angle = strutTO.Angle != null ? new PhysicalAngle(strutTO.Angle.Value) : new PhysicalAngle(0),
                Name = strutTO.Name,
                PreStress = strutTO.PreStress != null ? new PhysicalForce(strutTO.PreStress.Value) : new PhysicalForce(0),
                Z = strutTO.Z != null ? new PhysicalLength(strutTO.Z.Value) : new PhysicalLength(0),
                HorizontalSpacing = strutTO.HorizontalSpacing != null ? new PhysicalLength(strutTO.HorizontalSpacing.Value) : new PhysicalLength(0),
                IsConnectedToSlaveNode = strutTO.IsConnectedToSlaveNode,
                Section = strutTO.Section,
                IsTensionAllowed = strutTO.IsTensionAllowed,
                Wall = WallTO.Clone(strutTO.Wall),
                SecondWall = strutTO.SecondWall != null ? WallTO.Clone(strutTO.SecondWall) : null,
                HasLeftWaler = strutTO.HasLeftWaler,
                HasRightWaler = strutTO.HasRightWaler,
                Waler = strutTO.Waler,
                SecondWaler = strutTO.SecondWaler
            };
        }

        /// <summary>
        /// Links to walls, sections and walers are compared by Id only. Two nulls count as equal,
        /// and null against non-null counts as different.
        /// </summary>
        public bool EqualsByContent(StrutTO otherObject)
        {
            // Checks run in order and the first mismatch returns false, so the later fields are
            // never read once one differs.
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
            // The quantity comparisons are called on this object's values, so a null Angle,
            // HorizontalSpacing, Length, PreStress, X or Z here throws. CreateTO and Clone rule
            // this out only for Angle, PreStress, Z and HorizontalSpacing.
            if (!Angle.EqualsByContent(otherObject.Angle))
            {
                return false;
            }
            if (!HorizontalSpacing.EqualsByContent(otherObject.HorizontalSpacing))
            {
                return false;
            }
            if (IsConnectedToSlaveNode != otherObject.IsConnectedToSlaveNode)
            {
                return false;
            }
            if (IsTensionAllowed != otherObject.IsTensionAllowed)
            {
                return false;
            }
            // Length and X are compared even though the copy methods never set them, so they hold
            // whatever Strut computes or defaults to.
            if (!Length.EqualsByContent(otherObject.Length))
            {
                return false;
            }
            if (!PreStress.EqualsByContent(otherObject.PreStress))
            {
                return false;
            }
            // Different instances with the same Id count as equal. A cloned SecondWall with Id 4
            // matches the original's wall with Id 4, while Ids 4 and 5 return false.
            if (SecondWall != null && otherObject.SecondWall == null)
            {
                return false;
            }
            if (SecondWall == null && otherObject.SecondWall != null)
            {
                return false;
            }
            if (SecondWall != null && otherObject.SecondWall != null && SecondWall.Id != otherObject.SecondWall.Id)
            {
                return false;
            }
            // Clone shares the same Section instance, so a clone always passes this check until
            // its Section is replaced.
            if (Section != null && otherObject.Section == null)
            {
                return false;
            }
            if (Section == null && otherObject.Section != null)
            {
                return false;
            }
            if (Section != null && otherObject.Section != null && Section.Id != otherObject.Section.Id)
            {
                return false;
            }
            // Wall gets the same three-way null and Id check as SecondWall, even though CreateTO
            // and CreateMO both need a non-null Wall to run.
            if (Wall != null && otherObject.Wall == null)
            {
                return false;
            }
            if (Wall == null && otherObject.Wall != null)
            {
                return false;
            }
            if (Wall != null && otherObject.Wall != null && Wall.Id != otherObject.Wall.Id)
            {
                return false;
            }
            // X is checked after the links and before Z. A null X on this object throws here, as
            // with the other quantities.
            if (!X.EqualsByContent(otherObject.X))
            {
                return false;
            }
            if (!Z.EqualsByContent(otherObject.Z))
            {
                return false;
            }
            // The paired checks amount to requiring that both flags are the same.
            if (HasLeftWaler && !otherObject.HasLeftWaler)
            {
                return false;
            }
            if (!HasLeftWaler && otherObject.HasLeftWaler)
            {
                return false;
            }
            if (HasRightWaler && !otherObject.HasRightWaler)
            {
                return false;
            }
            if (!HasRightWaler && otherObject.HasRightWaler)
            {
                return false;
            }
            // CreateTO and Clone keep the same Waler reference, so a clone fails this check only
            // if its Waler is later replaced by one with a different Id, or set to or from null.
            if (Waler != null && otherObject.Waler == null)
            {
                return false;
            }
            if (Waler == null && otherObject.Waler != null)
            {
                return false;
            }
            if (Waler != null && otherObject.Waler != null && Waler.Id != otherObject.Waler.Id)
            {
                return false;
            }
            // SecondWaler follows the same null and Id pattern as Waler, and it is the last check
            // before the objects count as equal.
            if (SecondWaler != null && otherObject.SecondWaler == null)
            {
                return false;
            }
            if (SecondWaler == null && otherObject.SecondWaler != null)
            {
                return false;
            }
            if (SecondWaler != null && otherObject.SecondWaler != null && SecondWaler.Id != otherObject.SecondWaler.Id)
            {
                return false;
            }
            return true;
        }
    }
}
