/*
 * Converts slip restraints between the model form and a transfer subclass, and also clones and
 * compares transfer restraints. Conversion and cloning copy each quantity into a new object, using
 * zero where the source has none. The wall is converted or cloned through WallTO on the way in and
 * looked up by Id in the main model service on the way back.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlus.TransferObject
{
  /// <summary>
  /// Holds no state beyond SlipRestraint and only adds the static conversions and a comparison.
  /// </summary>
  public class SlipRestraintTO : SlipRestraint
  {
    public SlipRestraintTO()
    {
    }

    public SlipRestraintTO(int id) : base(id)
    {
    }

    /// <summary>
    /// Angle is copied here, as CreateMO and Clone also
    /// carry it across.
    /// </summary>
    public static SlipRestraintTO CreateTO(SlipRestraint modelObject)
    {
      // A missing Stiffness becomes a PhysicalPressure of 0, and the other quantities likewise
      // default to zero.
      SlipRestraintTO toObject = new SlipRestraintTO(modelObject.Id)
      {
        Angle = modelObject.Angle != null ? new PhysicalAngle((double)modelObject.Angle.Value) : new PhysicalAngle(0.0),
        Name = modelObject.Name,
        Stiffness = modelObject.Stiffness != null ? new PhysicalPressure((double)modelObject.Stiffness.Value) : new PhysicalPressure(0.0),
        Z = modelObject.Z != null ? new PhysicalLength(modelObject.Z.Value) : new PhysicalLength(0.0),
        HorizontalSpacing = modelObject.HorizontalSpacing != null ? new PhysicalLength(modelObject.HorizontalSpacing.Value) : new PhysicalLength(0.0),
        Wall = WallTO.CreateTO(modelObject.Wall)
      };
      return toObject;
    }

    public static SlipRestraint CreateMO(SlipRestraintTO transferObject)
    {
      // Wall must be set, as its Id is read; the result refers to the main model's own wall
      // instance rather than to a copy.
      SlipRestraint modelObject = new SlipRestraint(transferObject.Id)
      {
        Angle = transferObject.Angle != null ? new PhysicalAngle((double)transferObject.Angle.Value) : new PhysicalAngle(0.0),
        Name = transferObject.Name,
        Stiffness = transferObject.Stiffness != null ? new PhysicalPressure((double)transferObject.Stiffness.Value) : new PhysicalPressure(0.0),
        Z = transferObject.Z != null ? new PhysicalLength((double)transferObject.Z.Value) : new PhysicalLength(0.0),
        HorizontalSpacing = transferObject.HorizontalSpacing != null ? new PhysicalLength((double)transferObject.HorizontalSpacing.Value) : new PhysicalLength(0.0),
        Wall = Util.ServiceLocator.MainModelService.GetWallById(transferObject.Wall.Id)
      };
      return modelObject;
    }

    /// <summary>
    /// Preserves order; an empty input yields an empty list.
    /// </summary>
    public static List<SlipRestraintTO> CreateTOList(List<SlipRestraint> modelObjects)
    {
      List<SlipRestraintTO> toList = new List<SlipRestraintTO>();
      foreach (SlipRestraint modelObect in modelObjects)
      {
        SlipRestraintTO toObject = SlipRestraintTO.CreateTO(modelObect);
        toList.Add(toObject);
      }
      return toList;
    }

    /// <summary>
    /// Quantities and the wall are rebuilt, so changes to the clone do not reach the source.
    /// </summary>
    public static SlipRestraintTO Clone(SlipRestraintTO slipRestraintTO)
    {
      SlipRestraintTO clone = new SlipRestraintTO(slipRestraintTO.Id)
      {
        Angle = slipRestraintTO.Angle != null ? new PhysicalAngle((double)slipRestraintTO.Angle.Value) : new PhysicalAngle(0.0),
        Name = slipRestraintTO.Name,
        Stiffness = slipRestraintTO.Stiffness != null ? new PhysicalPressure((double)slipRestraintTO.Stiffness.Value) : new PhysicalPressure(0.0),
        Z = slipRestraintTO.Z != null ? new PhysicalLength((double)slipRestraintTO.Z.Value) : new PhysicalLength(0.0),
        HorizontalSpacing = slipRestraintTO.HorizontalSpacing != null ? new PhysicalLength(slipRestraintTO.HorizontalSpacing.Value) : new PhysicalLength(0.0),
        Wall = WallTO.Clone(slipRestraintTO.Wall)
      };
      return clone;
    }

    /// <summary>
    /// Compares only Id, Name, HorizontalSpacing, Stiffness, X and Z, so two restraints that differ
    /// only in Angle or Wall count as equal. A null argument gives false.
    /// </summary>
    public bool EqualsByContent(SlipRestraintTO otherObject)
    {
      if (otherObject == null)
      {
        // return false to avoid any kind of trouble
        return false;
      }
      if (this.Id != otherObject.Id)
        return false;
      if (this.Name != otherObject.Name)
        return false;
      // Quantities are compared from this object's side, so they must be non-null here.
      if (!HorizontalSpacing.EqualsByContent(otherObject.HorizontalSpacing, false)) return false;
      if (!Stiffness.EqualsByContent(otherObject.Stiffness, false)) return false;
      if (!X.EqualsByContent(otherObject.X, false)) return false;
      if (!Z.EqualsByContent(otherObject.Z, false)) return false;
      return true;
    }
  }
}
