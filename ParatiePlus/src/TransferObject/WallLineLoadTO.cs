/*
 * Copies wall line loads between the model object and an editable transfer object, and clones and
 * compares transfer objects. CreateTO and CreateTOList build transfer objects from model data,
 * CreateMO turns one back into a model object, Clone makes an independent copy and EqualsByContent
 * compares two copies. Each quantity is rebuilt as a new instance from its Value, and a missing
 * quantity becomes zero.
 */
using System.Collections.Generic;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.TransferObject;

public class WallLineLoadTO : WallLineLoad
{
    public WallLineLoadTO()
        : base()
    {
    }

    public WallLineLoadTO(int id)
        : base(id)
    {
        
    }

    /// <summary>
    /// A null Elevation, Px, Pz or M becomes a zero quantity: a model load with no Px gives a
    /// transfer object with Px = 0, and CreateMO then writes Px = 0 back. The model's Wall must be
    /// non-null, because WallTO.CreateTO reads its Id.
    /// </summary>
    public static WallLineLoadTO CreateTO(WallLineLoad modelObject)
    {
        return new WallLineLoadTO(modelObject.Id)
        {
            Elevation = modelObject.Elevation != null ? new PhysicalLength(modelObject.Elevation.Value) : new PhysicalLength(0),
            Name = modelObject.Name,
            Px = modelObject.Px != null ? new PhysicalLoad(modelObject.Px.Value) : new PhysicalLoad(0),
            Pz = modelObject.Pz != null ? new PhysicalLoad(modelObject.Pz.Value) : new PhysicalLoad(0),
            M = modelObject.M != null ? new PhysicalMomentPerUnit(modelObject.M.Value) : new PhysicalMomentPerUnit(0),
            IsLiveLoad = modelObject.IsLiveLoad,
            IsConnectedToSlaveNode = modelObject.IsConnectedToSlaveNode,
            Wall = WallTO.CreateTO(modelObject.Wall),
        };
    }

    /// <summary>
    /// Wall is not built from the transfer object's WallTO. It is looked up in the main model by
    /// that WallTO's Id, so any other edits to the WallTO are not carried over. transferObject.Wall
    /// must be non-null.
    /// </summary>
    public static WallLineLoad CreateMO(WallLineLoadTO transferObject)
    {
        return new WallLineLoad(transferObject.Id)
        {      
            Elevation = transferObject.Elevation != null?new PhysicalLength(transferObject.Elevation.Value): new PhysicalLength(0),
            Name = transferObject.Name,
            Px = transferObject.Px != null ? new PhysicalLoad(transferObject.Px.Value) : new PhysicalLoad(0),
            Pz = transferObject.Pz != null ? new PhysicalLoad(transferObject.Pz.Value) : new PhysicalLoad(0),
            M = transferObject.M != null ? new PhysicalMomentPerUnit(transferObject.M.Value) : new PhysicalMomentPerUnit(0),
            IsLiveLoad = transferObject.IsLiveLoad,
            IsConnectedToSlaveNode = transferObject.IsConnectedToSlaveNode,
            Wall = ServiceLocator.MainModelService.GetWallById(transferObject.Wall.Id)
        };
    }

    /// <summary>
    /// Converts the elements in order; an empty list gives an empty list.
    /// </summary>
    public static List<WallLineLoadTO> CreateTOList(List<WallLineLoad> modelObjects)
    {
        List<WallLineLoadTO> transferObjects = new List<WallLineLoadTO>();
        foreach (var modelObject in modelObjects)
        {
            var transferObj = CreateTO(modelObject);
            transferObjects.Add(transferObj);
        }
        return transferObjects;
    }

    /// <summary>
    /// The quantities are rebuilt and Wall is copied through WallTO.Clone, so editing the clone
    /// leaves the original's quantities and wall untouched.
    /// </summary>
    public static WallLineLoadTO Clone(WallLineLoadTO wallLineLoadTO)
    {
        return new WallLineLoadTO(wallLineLoadTO.Id)
        {
            Elevation = wallLineLoadTO.Elevation != null ? new PhysicalLength(wallLineLoadTO.Elevation.Value) : new PhysicalLength(0),
            Name = wallLineLoadTO.Name,
            Px = wallLineLoadTO.Px != null ? new PhysicalLoad(wallLineLoadTO.Px.Value) : new PhysicalLoad(0),
            Pz = wallLineLoadTO.Pz != null ? new PhysicalLoad(wallLineLoadTO.Pz.Value) : new PhysicalLoad(0),
            M = wallLineLoadTO.M != null ? new PhysicalMomentPerUnit(wallLineLoadTO.M.Value) : new PhysicalMomentPerUnit(0),
            IsLiveLoad = wallLineLoadTO.IsLiveLoad,
            IsConnectedToSlaveNode = wallLineLoadTO.IsConnectedToSlaveNode,
            Wall = WallTO.Clone(wallLineLoadTO.Wall),
        };
    }
    /// <summary>
    /// The quantities of this instance must be non-null, which the zero fallback in CreateTO and
    /// Clone provides.
    /// </summary>
    public bool EqualsByContent(WallLineLoadTO otherObject)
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

        if (this.IsLiveLoad != otherObject.IsLiveLoad)
        {
            return false;
        }


        if (this.IsConnectedToSlaveNode != otherObject.IsConnectedToSlaveNode)
        {
            return false;
        }

        if (!this.Elevation.EqualsByContent(otherObject.Elevation))
        {
            return false;
        }
        if (!this.Px.EqualsByContent(otherObject.Px))
        {
            return false;
        }
        if (!this.Pz.EqualsByContent(otherObject.Pz))
        {
            return false;
        }
        if (!this.M.EqualsByContent(otherObject.M))
        {
            return false;
        }

        // Walls match when both are null or both have the same Id. Other wall fields are ignored,
        // so two loads whose walls differ only in Name still compare equal.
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
