/*
 * Copies wall surcharges between the model object and an editable transfer object, and clones and
 * compares transfer objects. A surcharge carries a top and a lower elevation, each with its own
 * pressure, plus permanence, live-load and slave-node flags. The transfer object is filled by
 * CreateTO, edited as a copy, checked against another copy with EqualsByContent, and written back
 * through CreateMO. Every length and pressure is rebuilt from its Value, with null replaced by
 * zero.
 */
using System.Collections.Generic;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.TransferObject;

public class WallSurchargeTO : WallSurcharge
{
    public WallSurchargeTO()
        : base()
    {
    }

    public WallSurchargeTO(int id)
        : base(id)
    {
    }

    /// <summary>
    /// A null elevation or pressure becomes a zero quantity. For example, a model surcharge with no
    /// SurchargeAtLowerElevation gives a transfer object whose lower pressure is 0, and CreateMO
    /// later stores that 0 in the model. modelObject.Wall must be non-null, because WallTO.CreateTO
    /// reads its Id.
    /// </summary>
    public static WallSurchargeTO CreateTO(WallSurcharge modelObject)
    {
        return new WallSurchargeTO(modelObject.Id)
        {
            Name = modelObject.Name,
            IsLoadPermanent = modelObject.IsLoadPermanent,
            IsLiveLoad = modelObject.IsLiveLoad,
            IsConnectedToSlaveNode=modelObject.IsConnectedToSlaveNode,
            Elevation = modelObject.Elevation != null ? new PhysicalLength(modelObject.Elevation.Value) : new PhysicalLength(0),
            LowerElevation = modelObject.LowerElevation != null ? new PhysicalLength(modelObject.LowerElevation.Value) : new PhysicalLength(0),
            SurchargeAtTopElevation = modelObject.SurchargeAtTopElevation != null ? new PhysicalPressure(modelObject.SurchargeAtTopElevation.Value) : new PhysicalPressure(0),
            SurchargeAtLowerElevation = modelObject.SurchargeAtLowerElevation != null ? new PhysicalPressure(modelObject.SurchargeAtLowerElevation.Value) : new PhysicalPressure(0),
            Wall = WallTO.CreateTO(modelObject.Wall),
        };
    }

    /// <summary>
    /// Wall comes from the main model by the Id of the transfer object's WallTO, not from the
    /// WallTO itself, so only that Id affects the result. transferObject.Wall must be non-null.
    /// </summary>
    public static WallSurcharge CreateMO(WallSurchargeTO transferObject)
    {
        return new WallSurcharge(transferObject.Id)
        {
            Name = transferObject.Name,
            IsLoadPermanent = transferObject.IsLoadPermanent,
            IsLiveLoad = transferObject.IsLiveLoad,
            IsConnectedToSlaveNode=transferObject.IsConnectedToSlaveNode,
            Elevation = transferObject.Elevation != null ? new PhysicalLength(transferObject.Elevation.Value) : new PhysicalLength(0),
            LowerElevation = transferObject.LowerElevation != null ? new PhysicalLength(transferObject.LowerElevation.Value) : new PhysicalLength(0),
            SurchargeAtTopElevation = transferObject.SurchargeAtTopElevation != null ? new PhysicalPressure(transferObject.SurchargeAtTopElevation.Value) : new PhysicalPressure(0),
            SurchargeAtLowerElevation = transferObject.SurchargeAtLowerElevation != null ? new PhysicalPressure(transferObject.SurchargeAtLowerElevation.Value) : new PhysicalPressure(0),
            Wall = ServiceLocator.MainModelService.GetWallById(transferObject.Wall.Id)
        };
    }

    /// <summary>
    /// Converts the elements in order; an empty input gives an empty list.
    /// </summary>
    public static List<WallSurchargeTO> CreateTOList(List<WallSurcharge> modelObjects)
    {
        List<WallSurchargeTO> transferObjects = new List<WallSurchargeTO>();
        foreach (var modelObject in modelObjects)
        {
            var transferObj = CreateTO(modelObject);
            transferObjects.Add(transferObj);
        }
        return transferObjects;
    }

    /// <summary>
    /// The quantities are new instances and Wall is copied through WallTO.Clone, so edits to the
    /// clone do not reach the original.
    /// </summary>
    public static WallSurchargeTO Clone(WallSurchargeTO wallSurchargeTO)
    {
        return new WallSurchargeTO(wallSurchargeTO.Id)
        {
            Name = wallSurchargeTO.Name,
            IsLoadPermanent = wallSurchargeTO.IsLoadPermanent,
            IsLiveLoad = wallSurchargeTO.IsLiveLoad,
            IsConnectedToSlaveNode = wallSurchargeTO.IsConnectedToSlaveNode,
            Elevation = wallSurchargeTO.Elevation != null ? new PhysicalLength(wallSurchargeTO.Elevation.Value) : new PhysicalLength(0),
            LowerElevation = wallSurchargeTO.LowerElevation != null ? new PhysicalLength(wallSurchargeTO.LowerElevation.Value) : new PhysicalLength(0),
            SurchargeAtTopElevation = wallSurchargeTO.SurchargeAtTopElevation != null ? new PhysicalPressure(wallSurchargeTO.SurchargeAtTopElevation.Value) : new PhysicalPressure(0),
            SurchargeAtLowerElevation = wallSurchargeTO.SurchargeAtLowerElevation != null ? new PhysicalPressure(wallSurchargeTO.SurchargeAtLowerElevation.Value) : new PhysicalPressure(0),
            Wall = WallTO.Clone(wallSurchargeTO.Wall),
        };
    }
    /// <summary>
    /// Compares scalar fields directly and quantities by content. This instance's quantities must
    /// be non-null, which the zero fallback in CreateTO and Clone provides.
    /// </summary>
    public bool EqualsByContent(WallSurchargeTO otherObject)
    {
        if (otherObject is null)
        {
            return false;
        }

        if (this.Id != otherObject.Id)
        {
            return false;
        }

        if (this.Name != otherObject.Name)
        {
            return false;
        }


        if (!this.Elevation.EqualsByContent(otherObject.Elevation))
        {
            return false;
        }

        if (this.IsLoadPermanent != otherObject.IsLoadPermanent)
        {
            return false;
        }

        if (this.IsLiveLoad != otherObject.IsLiveLoad)
        {
            return false;
        }

        if (this.IsConnectedToSlaveNode != otherObject.IsConnectedToSlaveNode)
        {
            return false;
        }

        if (!this.LowerElevation.EqualsByContent(otherObject.LowerElevation))
        {
            return false;
        }
        if (!this.SurchargeAtLowerElevation.EqualsByContent(otherObject.SurchargeAtLowerElevation))
        {
            return false;
        }
        if (!this.SurchargeAtTopElevation.EqualsByContent(otherObject.SurchargeAtTopElevation))
        {
            return false;
        }
        // TopElevation is not assigned by CreateTO, CreateMO or Clone; its value comes from the
        // WallSurcharge base, and it is still compared here.
        if (!this.TopElevation.EqualsByContent(otherObject.TopElevation))
        {
            return false;
        }

        // Walls count as equal when both are null or both share an Id. The names and positions of
        // the walls are not compared.
        if (this.Wall != null && otherObject.Wall == null)
        {
            return false;
        }
        else if (this.Wall == null && otherObject.Wall != null)
        {
            return false;
        }
        else if (this.Wall != null && otherObject.Wall != null)
        {
            if (this.Wall.Id != otherObject.Wall.Id)
            {
                return false;
            }
        }
        return true;
    }
}
