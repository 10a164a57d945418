/*
 * Converts Rebar model objects to RebarTO transfer objects and back, clones a RebarTO, and
 * compares two of them by content. CreateTO, CreateMO and Clone all copy the same way. BarNumber
 * and the Diameter reference are copied as they are. DistanceFromBorder, Xcoo and Ycoo are rebuilt
 * as new PhysicalLength objects from their inner values, so a missing wrapper and a wrapper with a
 * null value both come out as null. CreateTOList runs CreateTO on each element, and
 * EqualsByContent checks fields in a fixed order and stops at the first mismatch.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlus.TransferObject;
public class RebarTO : Rebar
{
    /// <summary>
    /// Only Id is set here; CreateTO and Clone fill in the other properties with object
    /// initializers, which run after this constructor.
    /// </summary>
    public RebarTO(int id)
    {
        Id = id;
    }

    /// <summary>
    /// A null input returns null. The lengths are new PhysicalLength instances, so changing a
    /// length object on the returned TO leaves the model's objects untouched, while both objects
    /// still share one Diameter instance.
    /// </summary>
    public static RebarTO? CreateTO(Rebar? modelObject)
    {
        if (modelObject == null)
        {
            return null;
        }

        return new RebarTO(modelObject.Id)
        {
            BarNumber = modelObject.BarNumber,
            Diameter = modelObject.Diameter,
            DistanceFromBorder = modelObject.DistanceFromBorder != null && modelObject.DistanceFromBorder.Value != null ? new PhysicalLength(modelObject.DistanceFromBorder.Value.Value) : null,
            Xcoo = modelObject.Xcoo != null && modelObject.Xcoo.Value != null ? new PhysicalLength(modelObject.Xcoo.Value.Value) : null,
            Ycoo = modelObject.Ycoo != null && modelObject.Ycoo.Value != null ? new PhysicalLength(modelObject.Ycoo.Value.Value) : null,
        };
    }

    public static Rebar? CreateMO(RebarTO? transferObject)
    {
        if (transferObject == null)
        {
            return null;
        }

        // Rebar is built with its parameterless constructor, so Id must be set in this
        // initializer, unlike CreateTO, where it goes through the RebarTO constructor.
        return new Rebar()
        {
            BarNumber = transferObject.BarNumber,
            Diameter = transferObject.Diameter,
            DistanceFromBorder = transferObject.DistanceFromBorder != null && transferObject.DistanceFromBorder.Value != null ? new PhysicalLength(transferObject.DistanceFromBorder.Value.Value) : null,
            Id = transferObject.Id,
            Xcoo = transferObject.Xcoo != null && transferObject.Xcoo.Value != null ? new PhysicalLength(transferObject.Xcoo.Value.Value) : null,
            Ycoo = transferObject.Ycoo != null && transferObject.Ycoo.Value != null ? new PhysicalLength(transferObject.Ycoo.Value.Value) : null,
        };
    }

    public static List<RebarTO> CreateTOList(List<Rebar> modelObjects)
    {
        var result = new List<RebarTO>();
        // A null modelObjects throws at the foreach; a null element gives a null entry, because
        // CreateTO returns null for it.
        foreach (Rebar modelObject in modelObjects)
        {
            result.Add(RebarTO.CreateTO(modelObject));
        }
        return result;
    }

    public static RebarTO Clone(RebarTO original)
    {
        // original must not be null, because its Id is read before any check.
        return new RebarTO(original.Id)
        {
            BarNumber = original.BarNumber,
            Diameter = original.Diameter,
            DistanceFromBorder = original.DistanceFromBorder != null && original.DistanceFromBorder.Value != null ? new PhysicalLength(original.DistanceFromBorder.Value.Value) : null,
            Xcoo = original.Xcoo != null && original.Xcoo.Value != null ? new PhysicalLength(original.Xcoo.Value.Value) : null,
            Ycoo = original.Ycoo != null && original.Ycoo.Value != null ? new PhysicalLength(original.Ycoo.Value.Value) : null,
        };
    }

    /*confronto se sono uguali il contenuto degli oggetti : non il fatto che punati a dove sono fisicamente*/
    public bool EqualsByContent(RebarTO? otherObject)
    {
        if (otherObject == null)
        {
            return false;
        }
        if (Id != otherObject.Id) { return false; }

        if (BarNumber != otherObject.BarNumber) { return false; }

        if (Diameter == null && otherObject.Diameter != null) { return false; }

        if (Diameter != null && otherObject.Diameter == null) { return false; }

        // Two Diameters count as equal when both are null or both have the same Id; no other
        // Diameter field is compared.
        if (Diameter != null && otherObject.Diameter != null && Diameter.Id != otherObject.Diameter.Id) { return false; }

        if (DistanceFromBorder == null && otherObject.DistanceFromBorder != null) { return false; }

        if (DistanceFromBorder != null && otherObject.DistanceFromBorder == null) { return false; }

        // Each length is compared with PhysicalLength.EqualsByContent only after both sides are
        // known to be non-null. A null length and a length whose Value is null compare as
        // different here, even though the copy methods turn both into null.
        if (DistanceFromBorder != null && otherObject.DistanceFromBorder != null && !DistanceFromBorder.EqualsByContent(otherObject.DistanceFromBorder))
        {
            return false;
        }
        if (Xcoo == null && otherObject.Xcoo != null) { return false; }

        if (Xcoo != null && otherObject.Xcoo == null) { return false; }

        if (Xcoo != null && otherObject.Xcoo != null && !Xcoo.EqualsByContent(otherObject.Xcoo))
        {
            return false;
        }

        if (Ycoo == null && otherObject.Ycoo != null) { return false; }

        if (Ycoo != null && otherObject.Ycoo == null) { return false; }

        if (Ycoo != null && otherObject.Ycoo != null && !Ycoo.EqualsByContent(otherObject.Ycoo))
        {
            return false;
        }

        return true;
    }
}
