/*
 * Converts walers between the model form (Waler) and the transfer form (WalerTO), and also copies
 * and compares transfer objects. CreateTO builds a transfer object from a model waler plus a
 * structural element, which supplies the spacing and Z. CreateMO goes the other way, but it does
 * not convert the wall. It fetches the wall by Id from the main model service, so that wall must
 * already be registered there. CreateTOList applies CreateTO to each waler. Clone and
 * EqualsByContent work only on transfer objects.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Because this class derives from Waler, it carries every model property. It adds only the
    /// conversion helpers and CalculationAssumptionList.
    /// </summary>
    public class WalerTO : Waler
    {
        /// <summary>
        /// The default empty constructor is needed for Json deserialization purpose
        /// </summary>
        public WalerTO() : base() { }

        /// <summary>
        /// Used to create an objects with the same id of the mathematical model
        /// </summary>
        public WalerTO(int id) : base(id) { }

        /// <summary>
        /// Create a TO from a MathModel
        /// </summary>
        /// <param name="modelObject"></param>
        /// <returns></returns>
        public static WalerTO CreateTO(Waler modelObject, BaseStructuralElement structuralElement)
        {
            // HorizontalSpacing and Z are assigned straight from structuralElement, with no null
            // fallback. The other quantities do get one: a null PreStress becomes a zero force,
            // and a null Angle or AxialForce becomes a default-constructed quantity. Section,
            // StructuralElement and the other reference values are shared with the model object,
            // while Wall is converted through WallTO.CreateTO.
            return new WalerTO(modelObject.Id)
            {
                HorizontalSpacing = structuralElement.HorizontalSpacing,
                Name = modelObject.Name,
                PreStress = modelObject.PreStress != null ? new PhysicalForce(modelObject.PreStress.Value) : new PhysicalForce(0),
                Z = structuralElement.Z,
                Section = modelObject.Section,
                IsConnectedToSlaveNode = modelObject.IsConnectedToSlaveNode,
                Alfa1 = modelObject.Alfa1,
                Alfa2 = modelObject.Alfa2,
                CalculationAssumption = modelObject.CalculationAssumption,
                StructuralElement = modelObject.StructuralElement,
                ParatieAnalysis = modelObject.ParatieAnalysis,
                Verification = modelObject.Verification,
                OrientationInherited = modelObject.OrientationInherited,
                Angle = modelObject.Angle != null ? new PhysicalAngle(modelObject.Angle.Value) : new PhysicalAngle(),
                AxialForce = modelObject.AxialForce != null ? new PhysicalForce(modelObject.AxialForce.Value) : new PhysicalForce(),
                Wall = WallTO.CreateTO(modelObject.Wall),
            };
        }

        /// <summary>
        /// Create a MathModel from a TO
        /// </summary>
        /// <param name="transferObject"></param>
        /// <returns></returns>
        public static Waler CreateMO(WalerTO transferObject)
        {
            // Unlike CreateTO, this method gives a null HorizontalSpacing or Z a zero-length
            // fallback. The wall lookup reads transferObject.Wall.Id, so a transfer object with a
            // null Wall throws here rather than producing a waler without a wall.
            return new Waler(transferObject.Id)
            {
                HorizontalSpacing = transferObject.HorizontalSpacing != null ? new PhysicalLength(transferObject.HorizontalSpacing.Value) : new PhysicalLength(0),
                Name = transferObject.Name,
                PreStress = transferObject.PreStress != null ? new PhysicalForce(transferObject.PreStress.Value) : new PhysicalForce(0),
                Z = transferObject.Z != null ? new PhysicalLength(transferObject.Z.Value) : new PhysicalLength(0),
                Section = transferObject.Section,
                IsConnectedToSlaveNode = transferObject.IsConnectedToSlaveNode,
                Alfa1 = transferObject.Alfa1,
                Alfa2 = transferObject.Alfa2,
                CalculationAssumption = transferObject.CalculationAssumption,
                StructuralElement = transferObject.StructuralElement,
                ParatieAnalysis = transferObject.ParatieAnalysis,
                Verification = transferObject.Verification,
                OrientationInherited = transferObject.OrientationInherited,
                Angle = transferObject.Angle != null ? new PhysicalAngle(transferObject.Angle.Value) : new PhysicalAngle(),
                AxialForce = transferObject.AxialForce != null ? new PhysicalForce(transferObject.AxialForce.Value) : new PhysicalForce(),
                Wall = Util.ServiceLocator.MainModelService.GetWallById(transferObject.Wall.Id),
            };
        }

        /// <summary>
        /// Create a List<WalerTO> from a List<Waler>
        /// </summary>
        /// <param name="modelObjects"></param>
        /// <returns></returns>
        public static List<WalerTO> CreateTOList(List<Waler> modelObjects)
        {
            // A null input list throws when the loop starts, while an empty list yields an empty
            // result.
            List<WalerTO> transferObjectList = new List<WalerTO>();
            foreach (Waler modelObject in modelObjects)
            {
                // The waler's own StructuralElement is passed as the source of spacing and Z. A
                // waler whose StructuralElement is null will therefore fail inside CreateTO.
                WalerTO transferObject = WalerTO.CreateTO(modelObject, modelObject.StructuralElement);
                transferObjectList.Add(transferObject);
            }
            return transferObjectList;
        }

        /// <summary>
        /// Clone an object
        /// </summary>
        /// <param name="walerTO"></param>
        /// <returns></returns>
        public static WalerTO Clone(WalerTO walerTO)
        {
            // The physical quantities are rebuilt as new instances, and the wall is copied through
            // WallTO.Clone. Null quantities are handled as in CreateMO: PreStress,
            // HorizontalSpacing and Z fall back to zero. Section, StructuralElement and the other
            // reference properties stay shared between the copy and the original.
            return new WalerTO(walerTO.Id)
            {
                HorizontalSpacing = walerTO.HorizontalSpacing != null ? new PhysicalLength(walerTO.HorizontalSpacing.Value) : new PhysicalLength(0),
                Name = walerTO.Name,
                PreStress = walerTO.PreStress != null ? new PhysicalForce(walerTO.PreStress.Value) : new PhysicalForce(0),
                Z = walerTO.Z != null ? new PhysicalLength(walerTO.Z.Value) : new PhysicalLength(0),
                Section = walerTO.Section,
                IsConnectedToSlaveNode = walerTO.IsConnectedToSlaveNode,
                Alfa1 = walerTO.Alfa1,
                Alfa2 = walerTO.Alfa2,
                CalculationAssumption = walerTO.CalculationAssumption,
                StructuralElement = walerTO.StructuralElement,
                ParatieAnalysis = walerTO.ParatieAnalysis,
                Verification = walerTO.Verification,
                OrientationInherited = walerTO.OrientationInherited,
                AxialForce = walerTO.AxialForce != null ? new PhysicalForce(walerTO.AxialForce.Value) : new PhysicalForce(),
                Angle = walerTO.Angle != null ? new PhysicalAngle(walerTO.Angle.Value) : new PhysicalAngle(),
                Wall = WallTO.Clone(walerTO.Wall),
            };
        }

        /// <summary>
        /// Checks the fields in a fixed order and returns false at the first difference. Physical
        /// quantities are compared with their own EqualsByContent, called on this instance's value,
        /// so those values must be non-null here.
        /// </summary>
        public bool EqualsByContent(WalerTO otherObject)
        {
            if (otherObject == null) { return false; }
            if (this.Id != otherObject.Id) { return false; }
            if (this.Name != otherObject.Name) { return false; }
            if (!this.Angle.EqualsByContent(otherObject.Angle)) { return false; }
            if (!this.HorizontalSpacing.EqualsByContent(otherObject.HorizontalSpacing)) { return false; }
            if (this.IsConnectedToSlaveNode != otherObject.IsConnectedToSlaveNode) { return false; }
            if (!this.PreStress.EqualsByContent(otherObject.PreStress)) { return false; }
            // Sections count as equal when both are null or when both have the same Id. For
            // example, two different Section objects that both have Id 5 pass, and other section
            // fields are not compared. Wall uses the same rule below.
            if (this.Section != null && otherObject.Section == null) { return false; }
            if (this.Section == null && otherObject.Section != null) { return false; }
            if (this.Section != null && otherObject.Section != null && this.Section.Id != otherObject.Section.Id) { return false; }
            if (this.Wall != null && otherObject.Wall == null) { return false; }
            if (this.Wall == null && otherObject.Wall != null) { return false; }
            if (this.Wall != null && otherObject.Wall != null && this.Wall.Id != otherObject.Wall.Id) { return false; }
            // X is compared even though none of the factory methods above assigns it.
            if (!this.X.EqualsByContent(otherObject.X)) { return false; }
            if (!this.Z.EqualsByContent(otherObject.Z)) { return false; }
            if (this.Alfa1 != otherObject.Alfa1) { return false; }
            if (this.Alfa2 != otherObject.Alfa2) { return false; }
            if (this.CalculationAssumption != otherObject.CalculationAssumption) { return false; }
            // Unlike Section and Wall, the structural element is compared with its type's Equals
            // rather than by Id. A null StructuralElement on this instance throws.
            if (!this.StructuralElement.Equals(otherObject.StructuralElement)) { return false; }
            if (this.ParatieAnalysis != otherObject.ParatieAnalysis) { return false; }
            if (this.Verification != otherObject.Verification) { return false; }
            if (this.OrientationInherited != otherObject.OrientationInherited) { return false; }
            if (!this.AxialForce.EqualsByContent(otherObject.AxialForce)) { return false; }
            return true;
        }

        /// <summary>
        /// Builds a new list on every read. It holds every CalculationAssumptionTypeEnum value,
        /// ordered by underlying value as Enum.GetValues returns them.
        /// </summary>
        public List<Waler.CalculationAssumptionTypeEnum> CalculationAssumptionList
        {
            get { return Enum.GetValues(typeof(Waler.CalculationAssumptionTypeEnum)).Cast<Waler.CalculationAssumptionTypeEnum>().ToList(); }
        }
    }
}
