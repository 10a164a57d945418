/*
 * Copies a water line part's Id, type and elevation between the model object and a transfer
 * object, clones it and compares two copies. Unlike the wall transfer objects, a missing elevation
 * is not turned into zero: the Elevation?.Value passed to PhysicalLength is null.
 */
using log4net;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.TransferObject;

public class WaterLinePartTO : WaterLinePart, ITransferObject
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(WaterLinePartTO));

    public WaterLinePartTO(int id) : base()
    {
        Id = id;
    }

    /// <summary>
    /// A model part with a null Elevation still gets a PhysicalLength, built from a null value.
    /// </summary>
    public static WaterLinePartTO CreateTO(WaterLinePart modelObject)
    {
        return new WaterLinePartTO(modelObject.Id)
        {
            WaterLinePartType = modelObject.WaterLinePartType,
            Elevation = new PhysicalLength(modelObject.Elevation?.Value),
        };
    }

    /// <summary>
    /// Uses the same null handling for Elevation as CreateTO.
    /// </summary>
    public static WaterLinePart CreateMO(WaterLinePartTO transferObject)
    {
        return new WaterLinePart(transferObject.Id)
        {
            WaterLinePartType = transferObject.WaterLinePartType,
            Elevation = new PhysicalLength(transferObject.Elevation?.Value),
        };
    }

    public static WaterLinePartTO Clone(WaterLinePartTO original) 
    {
        return new WaterLinePartTO(original.Id)
        {
            WaterLinePartType = original.WaterLinePartType,
            Elevation = new PhysicalLength(original.Elevation?.Value)
        };
    }

    public bool EqualsByContent(WaterLinePartTO otherObject)
    {
        if (otherObject is null)
        {
            return false;
        }

        if (Id != otherObject.Id)
        {
            return false;
        }

        if (WaterLinePartType != otherObject.WaterLinePartType)
        {
            return false;
        }

        // Elevations are compared only when both are non-null. If either is null they are skipped,
        // so a part with no Elevation equals one at any elevation when Id and type match.
        if (Elevation != null && otherObject.Elevation != null)
        {
            var thisElevationValue = Elevation.Value;
            var otherElevationValue = otherObject.Elevation.Value;
            if (thisElevationValue != otherElevationValue)
            {
                return false;
            }
        }

        return true;
    }

}
