/*
 * Copies a wall's Id, Name, X, WallPlacement and ExitCosine into a transfer object and compares
 * two such objects. X and ExitCosine are rebuilt from their Values, so both must be non-null in
 * the source.
 */
using log4net;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.TransferObject;

public class WallTO : Wall
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(WallTO));

    public WallTO(int id) : base()
    {
        Id = id;
    }

    public static WallTO CreateTO(Wall modelObject)
    {
        return new WallTO(modelObject.Id)
        {
            Name = modelObject.Name,
            X = new PhysicalLength(modelObject.X.Value),
            WallPlacement = modelObject.WallPlacement,
            ExitCosine = new PhysicalPure(modelObject.ExitCosine.Value)
        };
    }

    /// <summary>
    /// Accepts any Wall, including a model wall, and builds the same copy as CreateTO.
    /// </summary>
    public static WallTO Clone(Wall original) 
    {
        return new WallTO(original.Id)
        {
            Name = original.Name,
            X = new PhysicalLength(original.X.Value),
            WallPlacement = original.WallPlacement,
            ExitCosine = new PhysicalPure(original.ExitCosine.Value)
        };
    }

    public bool EqualsByContent(WallTO otherObject)
    {
        if (otherObject is null)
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

        if (!ExitCosine.EqualsByContent(otherObject.ExitCosine))
        {
            return false;
        }

        // IsEnabled is compared but not copied by CreateTO or Clone, so a copy has the value the
        // Wall base gives it.
        if (IsEnabled != otherObject.IsEnabled)
        {
            return false;
        }

        if (WallPlacement != otherObject.WallPlacement)
        {
            return false;
        }

        if (!X.EqualsByContent(otherObject.X))
        {
            return false;
        }

        return true;
    }
}
