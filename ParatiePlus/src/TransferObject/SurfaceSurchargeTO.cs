/*
 * Converts surface surcharges between the model class and this transfer subclass, and copies and
 * compares transfer instances. CreateTO, CreateMO and Clone share one field-by-field copy. Each
 * physical quantity is rebuilt as a new object from its Value, and a missing quantity becomes a
 * new zero quantity, so a result never holds a null quantity and never shares a quantity object
 * with its source. CreateTOList runs CreateTO on each item in order. EqualsByContent checks the
 * copied fields one by one and stops at the first difference. The static menu view model is shared
 * by all instances and is not set or copied by any method here.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Windows;
using ParatiePlus.UI.ViewModel;

namespace ParatiePlus.TransferObject
{
    public class SurfaceSurchargeTO : SurfaceSurcharge
    {
        #region Common properties
        /// <summary>
        /// Static, so one value serves every instance in the process; no method in this class reads
        /// or writes it.
        /// </summary>
        public static MenuViewModel menuViewModel { get; set; }
        #endregion

        #region Constructors
        public SurfaceSurchargeTO() : base() { }

        /// <summary>
        /// Keeps the identifier it is given, which is how CreateTO and Clone carry the source Id
        /// across.
        /// </summary>
        public SurfaceSurchargeTO(int id) : base(id) { }
        #endregion

        #region Static Methods

        /// <summary>
        /// Builds a transfer object from a model object, keeping its Id. For example, a model with
        /// StartX null and EndX holding 5 gives a new StartX length of 0 and a new EndX length of
        /// 5. Name, Wall and the boolean flags are assigned directly without being rebuilt. The
        /// model object must not be null, since its Id is read first.
        /// </summary>
        public static SurfaceSurchargeTO CreateTO(SurfaceSurcharge modelObject)
        {
            // Because null maps to zero, a model with a null Quota and a model with a Quota of 0
            // both give a transfer object whose Quota value is 0, and the two can no longer be
            // told apart.
            SurfaceSurchargeTO surfaceSurchargeTO = new SurfaceSurchargeTO(modelObject.Id)
            {
                DispersionAngle = modelObject.DispersionAngle != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(modelObject.DispersionAngle.Value) : new PhysicalAngle(0),
                Name = modelObject.Name,
                StartX = modelObject.StartX != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.StartX.Value) : new PhysicalLength(0),
                EndX = modelObject.EndX != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.EndX.Value) : new PhysicalLength(0),
                Quota = modelObject.Quota != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.Quota.Value) : new PhysicalLength(0),
                StartPressure = modelObject.StartPressure != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure(modelObject.StartPressure.Value) : new PhysicalPressure(0),
                EndPressure = modelObject.EndPressure != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure(modelObject.EndPressure.Value) : new PhysicalPressure(0),
                Resultant = modelObject.Resultant != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLoad(modelObject.Resultant.Value) : new PhysicalLoad(0),
                IsLiveLoad = modelObject.IsLiveLoad,
                PlaceAnyWay = modelObject.PlaceAnyWay,
                Concentrated = modelObject.Concentrated,
                Wall = modelObject.Wall,
                RightLimit = modelObject.RightLimit != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.RightLimit.Value) : new PhysicalLength(0),
                RightLimitPoint = modelObject.RightLimitPoint != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.RightLimitPoint.Value) : new PhysicalLength(0),
                LeftLimit = modelObject.LeftLimit != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.LeftLimit.Value) : new PhysicalLength(0),
                ApplytoBothWalls = modelObject.ApplytoBothWalls
            };

            // The result holds its own quantity objects, so later edits to its quantities leave
            // the model object's quantities unchanged.
            return surfaceSurchargeTO;
        }
        /// <summary>
        /// Does the reverse of CreateTO and builds a plain model object with the same rules: a null
        /// quantity becomes a new zero, and any other quantity becomes a new object of the same
        /// value. The model object therefore holds no reference to the transfer object's
        /// quantities. The static menu view model is not carried over.
        /// </summary>
        public static SurfaceSurcharge CreateMO(SurfaceSurchargeTO transferObject)
        {
            SurfaceSurcharge surfaceSurcharge = new SurfaceSurcharge(transferObject.Id)
            {
                DispersionAngle = transferObject.DispersionAngle != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(transferObject.DispersionAngle.Value) : new PhysicalAngle(0),
                Name = transferObject.Name,
                StartX = transferObject.StartX != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.StartX.Value) : new PhysicalLength(0),
                EndX = transferObject.EndX != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.EndX.Value) : new PhysicalLength(0),
                Quota = transferObject.Quota != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.Quota.Value) : new PhysicalLength(0),
                StartPressure = transferObject.StartPressure != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure(transferObject.StartPressure.Value) : new PhysicalPressure(0),
                EndPressure = transferObject.EndPressure != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure(transferObject.EndPressure.Value) : new PhysicalPressure(0),
                Resultant = transferObject.Resultant != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLoad(transferObject.Resultant.Value) : new PhysicalLoad(0),
                IsLiveLoad = transferObject.IsLiveLoad,
                Wall = transferObject.Wall,
                PlaceAnyWay = transferObject.PlaceAnyWay,
                Concentrated = transferObject.Concentrated,
                RightLimit = transferObject.RightLimit != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.RightLimit.Value) : new PhysicalLength(0),
                RightLimitPoint = transferObject.RightLimitPoint != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.RightLimitPoint.Value) : new PhysicalLength(0),
                LeftLimit = transferObject.LeftLimit != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.LeftLimit.Value) : new PhysicalLength(0),
                ApplytoBothWalls = transferObject.ApplytoBothWalls
            };

            return surfaceSurcharge;
        }
        /// <summary>
        /// Converts each model object with CreateTO and keeps the original order, and an empty list
        /// gives an empty list. The list itself is not checked for null here, so it must not be
        /// null, unlike TieBackSectionTO.CreateTOList, which returns null for a null list.
        /// </summary>
        public static List<SurfaceSurchargeTO> CreateTOList(List<SurfaceSurcharge> modelObjects)
        {
            List<SurfaceSurchargeTO> surfaceSurchargesTO = new List<SurfaceSurchargeTO>();

            foreach (SurfaceSurcharge surfaceSurcharge in modelObjects)
            {
                SurfaceSurchargeTO surfaceSurchargeTO = CreateTO(surfaceSurcharge);

                surfaceSurchargesTO.Add(surfaceSurchargeTO);
            }
            return surfaceSurchargesTO;
        }

        /// <summary>
        /// Makes a separate copy with the same Id, so the copy still passes the Id check in
        /// EqualsByContent against the original. Quantities are rebuilt rather than shared, so
        /// changing a quantity object on the copy does not touch the original. A null quantity on
        /// the original becomes a zero on the copy.
        /// </summary>
        public static SurfaceSurchargeTO Clone(SurfaceSurchargeTO surfaceSurchargeTO)
        {
            SurfaceSurchargeTO newSurface = new SurfaceSurchargeTO(surfaceSurchargeTO.Id)
            {
                DispersionAngle = surfaceSurchargeTO.DispersionAngle != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(surfaceSurchargeTO.DispersionAngle.Value) : new PhysicalAngle(0),
                Name = surfaceSurchargeTO.Name,
                StartX = surfaceSurchargeTO.StartX != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(surfaceSurchargeTO.StartX.Value) : new PhysicalLength(0),
                EndX = surfaceSurchargeTO.EndX != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(surfaceSurchargeTO.EndX.Value) : new PhysicalLength(0),
                Quota = surfaceSurchargeTO.Quota != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(surfaceSurchargeTO.Quota.Value) : new PhysicalLength(0),
                StartPressure = surfaceSurchargeTO.StartPressure != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure(surfaceSurchargeTO.StartPressure.Value) : new PhysicalPressure(0),
                EndPressure = surfaceSurchargeTO.EndPressure != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure(surfaceSurchargeTO.EndPressure.Value) : new PhysicalPressure(0),
                Resultant = surfaceSurchargeTO.Resultant != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLoad(surfaceSurchargeTO.Resultant.Value) : new PhysicalLoad(0),
                IsLiveLoad = surfaceSurchargeTO.IsLiveLoad,
                Wall = surfaceSurchargeTO.Wall,
                PlaceAnyWay = surfaceSurchargeTO.PlaceAnyWay,
                Concentrated = surfaceSurchargeTO.Concentrated,
                RightLimit = surfaceSurchargeTO.RightLimit != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(surfaceSurchargeTO.RightLimit.Value) : new PhysicalLength(0),
                RightLimitPoint = surfaceSurchargeTO.RightLimitPoint != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(surfaceSurchargeTO.RightLimitPoint.Value) : new PhysicalLength(0),
                LeftLimit = surfaceSurchargeTO.LeftLimit != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(surfaceSurchargeTO.LeftLimit.Value) : new PhysicalLength(0),
                ApplytoBothWalls = surfaceSurchargeTO.ApplytoBothWalls
            };

            // No option lists or other members beyond those set above are copied. The static menu
            // view model needs no copying, because the copy sees the same static value.
            return newSurface;
        }
        #endregion
        /// <summary>
        /// Returns false at the first field that differs and true only when every checked field
        /// matches. Id and Name use plain equality. Seven physical quantities use their own
        /// EqualsByContent, which is called on this object's value, so those quantities must be
        /// non-null here. That holds for objects built by CreateTO or Clone.
        /// </summary>
        public bool EqualsByContent(SurfaceSurchargeTO otherObject)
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

            // The second argument, false, is passed unchanged to every quantity comparison in this
            // method.
            if (!DispersionAngle.EqualsByContent(otherObject.DispersionAngle, false))
            {
                return false;
            }

            if (!EndPressure.EqualsByContent(otherObject.EndPressure, false))
            {
                return false;
            }

            if (!Resultant.EqualsByContent(otherObject.Resultant, false))
            {
                return false;
            }

            if (!EndX.EqualsByContent(otherObject.EndX, false))
            {
                return false;
            }

            if (!Quota.EqualsByContent(otherObject.Quota, false))
            {
                return false;
            }

            if (!StartPressure.EqualsByContent(otherObject.StartPressure, false))
            {
                return false;
            }

            // For example, two objects that match up to here but have StartX values of 1 and 2
            // return false at this check, and no later field is examined.
            if (!StartX.EqualsByContent(otherObject.StartX, false))
            {
                return false;
            }

            // The boolean flags are compared by value, so the order of these checks only affects
            // which field ends the comparison first, not the result.
            if (IsLiveLoad != otherObject.IsLiveLoad)
            {
                return false;
            }
            if (PlaceAnyWay != otherObject.PlaceAnyWay)
            {
                return false;
            }
            if (Concentrated != otherObject.Concentrated)
            {
                return false;
            }
            // The limit lengths and Wall are compared with the != operator rather than
            // EqualsByContent, so their outcome follows whatever that operator means for their
            // types.
            if (RightLimit != otherObject.RightLimit)
            {
                return false;
            }
            if (RightLimitPoint != otherObject.RightLimitPoint)
            {
                return false;
            }
            if (LeftLimit != otherObject.LeftLimit)
            {
                return false;
            }
            if (ApplytoBothWalls != otherObject.ApplytoBothWalls)
            {
                return false;
            }
            if (Wall != otherObject.Wall)
            {
                return false;
            }
            return true;
        }
    }
}
