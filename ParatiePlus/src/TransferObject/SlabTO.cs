/*
 * Converts slabs between the model form and a transfer form that subclasses it, and also clones
 * and compares transfer slabs. CreateTO and Clone copy each quantity into a new object and put a
 * zero quantity where the source has none. Section is passed on as the same reference. Walls take
 * two routes: going to a transfer object they are converted or cloned through WallTO, and going
 * back to the model they are looked up by Id in the main model service. The model slab therefore
 * points at the walls already held by that service.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlus.TransferObject
{
  /// <summary>
  /// Adds no state of its own to Slab; it only adds the static conversions and a field-by-field
  /// comparison.
  /// </summary>
  public class SlabTO : Slab
  {
    public SlabTO()
    {
    }

    public SlabTO(int id) : base(id)
    {
    }

    public static SlabTO CreateTO(Slab modelObject)
    {
      SlabTO to = new SlabTO(modelObject.Id);
      // A null quantity on the source becomes a zero quantity, so these fields are never null on
      // the result; for example, a slab with no PreStress yields a PhysicalForce of 0.
      to.Angle = modelObject.Angle != null ? new PhysicalAngle(modelObject.Angle.Value) : new PhysicalAngle(0.0);
      to.Name = modelObject.Name;
      to.PreStress = modelObject.PreStress != null ? new PhysicalForce(modelObject.PreStress.Value) : new PhysicalForce(0);
      to.Z = modelObject.Z != null ? new PhysicalLength(modelObject.Z.Value) : new PhysicalLength(0.0);
      to.HorizontalSpacing = modelObject.HorizontalSpacing != null ? new PhysicalLength(modelObject.HorizontalSpacing.Value) : new PhysicalLength(0.0);
      to.Section = modelObject.Section;
      to.IsConnectedToSlaveNode = modelObject.IsConnectedToSlaveNode;
      to.Section = modelObject.Section;
      to.EndMomentConnectionEffectivePercent = modelObject.EndMomentConnectionEffectivePercent != null ? new PhysicalPure(modelObject.EndMomentConnectionEffectivePercent.Value) : new PhysicalPure(0.0);
      to.WinklerConstant = modelObject.WinklerConstant != null ? new PhysicalUnitWeight(modelObject.WinklerConstant.Value) : new PhysicalUnitWeight(0.0);
      // The main wall is converted directly, while SecondWall is optional and stays null when the
      // source has none.
      to.Wall = WallTO.CreateTO(modelObject.Wall);
      to.SecondWall = (modelObject.SecondWall != null) ? WallTO.CreateTO(modelObject.SecondWall) : null;
      to.Flac_IsAttachedToWall = modelObject.Flac_IsAttachedToWall;
      return to;
    }

    public static Slab CreateMO(SlabTO transferObject)
    {
      // Builds a new model slab with the same Id, copying quantities into fresh objects with the
      // same zero defaults as CreateTO.
      Slab modelObject = new Slab(transferObject.Id);
      modelObject.Angle = transferObject.Angle != null ? new PhysicalAngle((double)transferObject.Angle.Value) : new PhysicalAngle(0.0);
      modelObject.Name = transferObject.Name;
      modelObject.PreStress = transferObject.PreStress != null ? new PhysicalForce((double)transferObject.PreStress.Value) : new PhysicalForce(0);
      modelObject.Z = transferObject.Z != null ? new PhysicalLength((double)transferObject.Z.Value) : new PhysicalLength(0.0);
      modelObject.HorizontalSpacing = transferObject.HorizontalSpacing != null ? new PhysicalLength((double)transferObject.HorizontalSpacing.Value) : new PhysicalLength(0.0);
      modelObject.Section = transferObject.Section;
      modelObject.IsConnectedToSlaveNode = transferObject.IsConnectedToSlaveNode;
      modelObject.Section = transferObject.Section;
      modelObject.EndMomentConnectionEffectivePercent = transferObject.EndMomentConnectionEffectivePercent != null ? new PhysicalPure(transferObject.EndMomentConnectionEffectivePercent.Value) : new PhysicalPure(0.0);
      modelObject.WinklerConstant = transferObject.WinklerConstant != null ? new PhysicalUnitWeight(transferObject.WinklerConstant.Value) : new PhysicalUnitWeight(0.0);
      // Resolving by Id ties the model slab to the wall instance held by the main model rather
      // than to the transfer copy. Wall must be set, since its Id is read.
      modelObject.Wall = Util.ServiceLocator.MainModelService.GetWallById(transferObject.Wall.Id);
      modelObject.SecondWall = transferObject.SecondWall != null ? Util.ServiceLocator.MainModelService.GetWallById(transferObject.SecondWall.Id) : null;
      modelObject.Flac_IsAttachedToWall = transferObject.Flac_IsAttachedToWall;
      return modelObject;
    }

    /// <summary>
    /// Keeps the input order; an empty list gives an empty list.
    /// </summary>
    public static List<SlabTO> CreateTOList(List<Slab> modelObjects)
    {
      List<SlabTO> toList = new List<SlabTO>();
      foreach (Slab modelObect in modelObjects)
      {
        SlabTO toObject = SlabTO.CreateTO(modelObect);
        toList.Add(toObject);
      }
      return toList;
    }

    /// <summary>
    /// Quantities and walls are rebuilt, so editing the clone leaves the source unchanged, but
    /// Section is still the shared reference.
    /// </summary>
    public static SlabTO Clone(SlabTO slabTO)
    {
      SlabTO clone = new SlabTO(slabTO.Id);
      clone.Angle = slabTO.Angle != null ? new PhysicalAngle((double)slabTO.Angle.Value) : new PhysicalAngle(0.0);
      clone.Name = slabTO.Name;
      clone.Z = slabTO.Z != null ? new PhysicalLength((double)slabTO.Z.Value) : new PhysicalLength(0.0);
      clone.HorizontalSpacing = slabTO.HorizontalSpacing != null ? new PhysicalLength((double)slabTO.HorizontalSpacing.Value) : new PhysicalLength(0.0);
      clone.Section = slabTO.Section;
      clone.IsConnectedToSlaveNode = slabTO.IsConnectedToSlaveNode;
      clone.Section = slabTO.Section;
      // Unlike CreateTO and CreateMO, a missing value here becomes 100 rather than 0.
      clone.EndMomentConnectionEffectivePercent = slabTO.EndMomentConnectionEffectivePercent != null ? new PhysicalPure(slabTO.EndMomentConnectionEffectivePercent.Value) : new PhysicalPure(100.0);
      clone.WinklerConstant = slabTO.WinklerConstant != null ? new PhysicalUnitWeight(slabTO.WinklerConstant.Value) : new PhysicalUnitWeight(0.0);
      clone.PreStress = slabTO.PreStress != null ? new PhysicalForce(slabTO.PreStress.Value) : new PhysicalForce(0.0);
      clone.Wall = WallTO.Clone(slabTO.Wall);
      clone.SecondWall = (slabTO.SecondWall != null) ? WallTO.Clone(slabTO.SecondWall) : null;
      clone.Flac_IsAttachedToWall = slabTO.Flac_IsAttachedToWall;
      return clone;
    }

    /// <summary>
    /// Checks fields one by one and returns false at the first difference; a null argument also
    /// gives false.
    /// </summary>
    public bool EqualsByContent(SlabTO otherObject)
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
      // Each quantity comparison is called on this object's value, so that value must be non-null;
      // the second argument is false for every quantity.
      if (!Angle.EqualsByContent(otherObject.Angle, false)) return false;
      if (!EndMomentConnectionEffectivePercent.EqualsByContent(otherObject.EndMomentConnectionEffectivePercent, false)) return false;
      if (!WinklerConstant.EqualsByContent(otherObject.WinklerConstant, false)) return false;
      if (!HorizontalSpacing.EqualsByContent(otherObject.HorizontalSpacing, false)) return false;
      if (this.IsConnectedToSlaveNode != otherObject.IsConnectedToSlaveNode)
        return false;

      if (!Length.EqualsByContent(otherObject.Length, false))
        return false;

      if (!PreStress.EqualsByContent(otherObject.PreStress, false)) return false;
      // SecondWall, Section and Wall are matched by Id only: both null counts as equal, one null
      // as different, and two distinct objects that both have Id 3 count as equal.
      if (this.SecondWall != null && otherObject.SecondWall == null)
        return false;
      if (this.SecondWall == null && otherObject.SecondWall != null)
        return false;
      if (this.SecondWall != null && otherObject.SecondWall != null && this.SecondWall.Id != otherObject.SecondWall.Id)
        return false;
      if (this.Section != null && otherObject.Section == null)
        return false;
      if (this.Section == null && otherObject.Section != null)
        return false;
      if (this.Section != null && otherObject.Section != null && this.Section.Id != otherObject.Section.Id)
        return false;
      if (this.Wall != null && otherObject.Wall == null)
        return false;
      if (this.Wall == null && otherObject.Wall != null)
        return false;
      if (this.Wall != null && otherObject.Wall != null && this.Wall.Id != otherObject.Wall.Id)
        return false;

      if (!X.EqualsByContent(otherObject.X, false)) return false;
      if (!Z.EqualsByContent(otherObject.Z, false)) return false;
      if (this.Flac_IsAttachedToWall != otherObject.Flac_IsAttachedToWall)
        return false;
      return true;
    }
  }
}
