/*
 * Converts combined wall section data between the model class and a transfer subclass in both
 * directions, copies transfer objects, and compares them by content. Model data enters through
 * CreateTO, or CreateTOList for a whole list, and leaves through CreateMO; the two mirror each
 * other member by member. Clone follows the same copying rules but decides the steel section by
 * its type and dimensions. Equals routes to EqualsByContent, so any code calling Equals gets the
 * content comparison.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using log4net;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;

namespace ParatiePlus.TransferObject;

/// <summary>
/// Extends the model section with three material lists and three extra quantity properties that
/// exist only on this side of the conversion. The inherited members hold the section data that
/// CreateTO and CreateMO move across.
/// </summary>
public class CombinedWallSectionTO : CombinedWallSection
{
    #region Constructors

    /// <summary>
    /// Starts the three Available lists empty rather than null, so results of CreateTO can be
    /// enumerated or filled straight away. The quantity properties are left to whatever the base
    /// constructor sets.
    /// </summary>
    public CombinedWallSectionTO()
    {
        this.AvailableConcreteMaterials = new List<ConcreteMaterial>();
        this.AvailableSteelRebarMaterials = new List<SteelRebarMaterial>();
        this.AvailableSteelMaterials = new List<SteelMaterial>();
    }

    /// <summary>
    /// Passes the id to the base and does nothing else, so the three Available lists stay null
    /// here. Clone builds its copy through this constructor, so a clone carries null lists.
    /// </summary>
    public CombinedWallSectionTO(int id)
        : base(id)
    {

    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// Lists of candidate materials. No code here fills, copies or compares them, so each object's
    /// lists are set from outside.
    /// </summary>
    public List<ConcreteMaterial> AvailableConcreteMaterials { get; set; }
    public List<SteelRebarMaterial> AvailableSteelRebarMaterials { get; set; }
    public List<SteelMaterial> AvailableSteelMaterials { get; set; }

    /// <summary>
    /// Extra per-unit values kept only on the transfer object. CreateTO leaves them unset, CreateMO
    /// and Clone drop them, and EqualsByContent ignores them, so any value here is lost on a
    /// conversion or copy.
    /// </summary>
    public PhysicalMomentOfInertiaPerUnit EquivalentInertiaPerUnit { get; set; }
    public PhysicalAreaPerUnit EquivalentAreaPerUnit { get; set; }
    public PhysicalLength ElementsDistance { get; set; }
    #endregion Properties

    #region Methods

    /// <summary>
    /// Builds a transfer object through the parameterless constructor, so its Available lists come
    /// back empty. Each quantity is a new instance built from the source Value, and a null source
    /// quantity becomes a default-constructed one, so none of these properties is null on the
    /// result. The materials, SteelSection, SheetPileProfile and CustomMaterial are assigned
    /// directly as read. A null modelObject throws when its Id is read.
    /// </summary>
    public static CombinedWallSectionTO CreateTO(CombinedWallSection modelObject)
    {
        return new CombinedWallSectionTO()
        {
            Id = modelObject.Id,
            Name = modelObject.Name,
            SectionType = modelObject.SectionType,
            ConcreteMaterial = modelObject.ConcreteMaterial,
            SteelRebarMaterial = modelObject.SteelRebarMaterial,
            SteelMaterial = modelObject.SteelMaterial,
            ConcreteThickness = modelObject.ConcreteThickness != null ? new PhysicalLength(modelObject.ConcreteThickness.Value) : new PhysicalLength(),
            ConcreteDiameter = modelObject.ConcreteDiameter != null ? new PhysicalLength(modelObject.ConcreteDiameter.Value) : new PhysicalLength(),
            ConcreteSpacing = modelObject.ConcreteSpacing != null ? new PhysicalLength(modelObject.ConcreteSpacing.Value) : new PhysicalLength(),
            ConcreteDistance = modelObject.ConcreteDistance != null ? new PhysicalLength(modelObject.ConcreteDistance.Value) : new PhysicalLength(),
            ShearModulusOfMortar = modelObject.ShearModulusOfMortar != null ? new PhysicalPressure(modelObject.ShearModulusOfMortar.Value) : new PhysicalPressure(),
            LimitShearStrengthOfMortar = modelObject.LimitShearStrengthOfMortar != null ? new PhysicalPressure(modelObject.LimitShearStrengthOfMortar.Value) : new PhysicalPressure(),
            Offsetted = modelObject.Offsetted,
            ConcreteEffectivenessForStiffness = modelObject.ConcreteEffectivenessForStiffness != null ? new PhysicalPure(modelObject.ConcreteEffectivenessForStiffness.Value) : new PhysicalPure(),
            SteelSectionType = modelObject.SteelSectionType,
            SteelSection = modelObject.SteelSection,
            SteelSpacing = modelObject.SteelSpacing != null ? new PhysicalLength(modelObject.SteelSpacing.Value) : new PhysicalLength(),
            SteelODiameter = modelObject.SteelODiameter != null ? new PhysicalLength(modelObject.SteelODiameter.Value) : new PhysicalLength(),
            SteelOThickness = modelObject.SteelOThickness != null ? new PhysicalLength(modelObject.SteelOThickness.Value) : new PhysicalLength(),
            IsSheetPile = modelObject.IsSheetPile,
            SheetPileProfile = modelObject.SheetPileProfile,
            ReducingFactorForStiffness = modelObject.ReducingFactorForStiffness != null ? new PhysicalPure(modelObject.ReducingFactorForStiffness.Value) : new PhysicalPure(),
            ReducingFactorForStrength = modelObject.ReducingFactorForStrength != null ? new PhysicalPure(modelObject.ReducingFactorForStrength.Value) : new PhysicalPure(),
            ShearStiffness = modelObject.ShearStiffness != null ? new PhysicalUnitWeight(modelObject.ShearStiffness.Value) : new PhysicalUnitWeight(),
            ShearResistance = modelObject.ShearResistance != null ? new PhysicalPressure(modelObject.ShearResistance.Value) : new PhysicalPressure(),
            CustomInertia = modelObject.CustomInertia != null ? new PhysicalMomentOfInertiaPerUnit(modelObject.CustomInertia.Value) : new PhysicalMomentOfInertiaPerUnit(),
            CustomArea = modelObject.CustomArea != null ? new PhysicalAreaPerUnit(modelObject.CustomArea.Value) : new PhysicalAreaPerUnit(),
            CustomDistance = modelObject.CustomDistance != null ? new PhysicalLength(modelObject.CustomDistance.Value) : new PhysicalLength(),
            CustomMaterial = modelObject.CustomMaterial,
            CrimpsStep = modelObject.CrimpsStep != null ? new PhysicalLength(modelObject.CrimpsStep.Value) : new PhysicalLength(),
            CrimpsStepOnJoints = modelObject.CrimpsStepOnJoints != null ? new PhysicalPure(modelObject.CrimpsStepOnJoints.Value) : new PhysicalPure(),
            CrimpShearStiffness = modelObject.CrimpShearStiffness != null ? new PhysicalTranslationalStiffness(modelObject.CrimpShearStiffness.Value) : new PhysicalTranslationalStiffness(),
            CrimpShearResistance = modelObject.CrimpShearResistance != null ? new PhysicalForce(modelObject.CrimpShearResistance.Value) : new PhysicalForce()
        };

    }

    /// <summary>
    /// Reverse of CreateTO, with the same null-to-default rule for quantities and direct assignment
    /// for materials, sections and the profile. Only inherited members are written, so the
    /// Available lists, the Equivalent values and ElementsDistance are not carried into the model
    /// object. A round trip through CreateTO and back keeps every inherited value but turns null
    /// quantities into default ones.
    /// </summary>
    public static CombinedWallSection CreateMO(CombinedWallSectionTO transferObject)
    {
        return new CombinedWallSection()
        {
            Id = transferObject.Id,
            Name = transferObject.Name,
            SectionType = transferObject.SectionType,
            ConcreteMaterial = transferObject.ConcreteMaterial,
            SteelRebarMaterial = transferObject.SteelRebarMaterial,
            SteelMaterial = transferObject.SteelMaterial,
            ConcreteThickness = transferObject.ConcreteThickness != null ? new PhysicalLength(transferObject.ConcreteThickness.Value) : new PhysicalLength(),
            ConcreteDiameter = transferObject.ConcreteDiameter != null ? new PhysicalLength(transferObject.ConcreteDiameter.Value) : new PhysicalLength(),
            ConcreteSpacing = transferObject.ConcreteSpacing != null ? new PhysicalLength(transferObject.ConcreteSpacing.Value) : new PhysicalLength(),
            ConcreteDistance = transferObject.ConcreteDistance != null ? new PhysicalLength(transferObject.ConcreteDistance.Value) : new PhysicalLength(),
            ShearModulusOfMortar = transferObject.ShearModulusOfMortar != null ? new PhysicalPressure(transferObject.ShearModulusOfMortar.Value) : new PhysicalPressure(),
            LimitShearStrengthOfMortar = transferObject.LimitShearStrengthOfMortar != null ? new PhysicalPressure(transferObject.LimitShearStrengthOfMortar.Value) : new PhysicalPressure(),
            Offsetted = transferObject.Offsetted,
            ConcreteEffectivenessForStiffness = transferObject.ConcreteEffectivenessForStiffness != null ? new PhysicalPure(transferObject.ConcreteEffectivenessForStiffness.Value) : new PhysicalPure(),
            SteelSectionType = transferObject.SteelSectionType,
            SteelSection = transferObject.SteelSection,
            SteelODiameter = transferObject.SteelODiameter != null ? new PhysicalLength(transferObject.SteelODiameter.Value) : new PhysicalLength(),
            SteelOThickness = transferObject.SteelOThickness != null ? new PhysicalLength(transferObject.SteelOThickness.Value) : new PhysicalLength(),
            SteelSpacing = transferObject.SteelSpacing != null ? new PhysicalLength(transferObject.SteelSpacing.Value) : new PhysicalLength(),
            IsSheetPile = transferObject.IsSheetPile,
            SheetPileProfile = transferObject.SheetPileProfile,
            ReducingFactorForStiffness = transferObject.ReducingFactorForStiffness != null ? new PhysicalPure(transferObject.ReducingFactorForStiffness.Value) : new PhysicalPure(),
            ReducingFactorForStrength = transferObject.ReducingFactorForStrength != null ? new PhysicalPure(transferObject.ReducingFactorForStrength.Value) : new PhysicalPure(),
            ShearStiffness = transferObject.ShearStiffness != null ? new PhysicalUnitWeight(transferObject.ShearStiffness.Value) : new PhysicalUnitWeight(),
            ShearResistance = transferObject.ShearResistance != null ? new PhysicalPressure(transferObject.ShearResistance.Value) : new PhysicalPressure(),
            CustomInertia = transferObject.CustomInertia != null ? new PhysicalMomentOfInertiaPerUnit(transferObject.CustomInertia.Value) : new PhysicalMomentOfInertiaPerUnit(),
            CustomArea = transferObject.CustomArea != null ? new PhysicalAreaPerUnit(transferObject.CustomArea.Value) : new PhysicalAreaPerUnit(),
            CustomDistance = transferObject.CustomDistance != null ? new PhysicalLength(transferObject.CustomDistance.Value) : new PhysicalLength(),
            CustomMaterial = transferObject.CustomMaterial,
            CrimpsStep = transferObject.CrimpsStep != null ? new PhysicalLength(transferObject.CrimpsStep.Value) : new PhysicalLength(),
            CrimpsStepOnJoints = transferObject.CrimpsStepOnJoints != null ? new PhysicalPure(transferObject.CrimpsStepOnJoints.Value) : new PhysicalPure(),
            CrimpShearStiffness = transferObject.CrimpShearStiffness != null ? new PhysicalTranslationalStiffness(transferObject.CrimpShearStiffness.Value) : new PhysicalTranslationalStiffness(),
            CrimpShearResistance = transferObject.CrimpShearResistance != null ? new PhysicalForce(transferObject.CrimpShearResistance.Value) : new PhysicalForce(),
        };
    }

    /// <summary>
    /// Copies a transfer object into a separate one. Quantities become new instances, null ones
    /// become default ones, and reference members are assigned directly, except SteelSection, which
    /// follows the type-dependent rule below. The copy is made through the id constructor, so its
    /// Available lists are null, and the Equivalent values and ElementsDistance are not copied.
    /// </summary>
    public static CombinedWallSectionTO Clone(CombinedWallSectionTO original)
    {
        // Members before the steel section are copied in the initializer and the rest follow the
        // SteelSection decision. Their order does not change the result, since each assignment
        // reads only from original.
        CombinedWallSectionTO copy = new(original.Id)
        {
            Name = original.Name,
            SectionType = original.SectionType,
            ConcreteMaterial = original.ConcreteMaterial,
            SteelRebarMaterial = original.SteelRebarMaterial,
            SteelMaterial = original.SteelMaterial,
            ConcreteThickness = original.ConcreteThickness != null ? new PhysicalLength(original.ConcreteThickness.Value) : new PhysicalLength(),
            ConcreteDiameter = original.ConcreteDiameter != null ? new PhysicalLength(original.ConcreteDiameter.Value) : new PhysicalLength(),
            ConcreteSpacing = original.ConcreteSpacing != null ? new PhysicalLength(original.ConcreteSpacing.Value) : new PhysicalLength(),
            ConcreteDistance = original.ConcreteDistance != null ? new PhysicalLength(original.ConcreteDistance.Value) : new PhysicalLength(),
            ShearModulusOfMortar = original.ShearModulusOfMortar != null ? new PhysicalPressure(original.ShearModulusOfMortar.Value) : new PhysicalPressure(),
            LimitShearStrengthOfMortar = original.LimitShearStrengthOfMortar != null ? new PhysicalPressure(original.LimitShearStrengthOfMortar.Value) : new PhysicalPressure(),
            Offsetted = original.Offsetted,
            ConcreteEffectivenessForStiffness = original.ConcreteEffectivenessForStiffness != null ? new PhysicalPure(original.ConcreteEffectivenessForStiffness.Value) : new PhysicalPure(),
            SteelSectionType = original.SteelSectionType,
        };
        // With SteelSectionType None, the copy's SteelSection is never assigned. It keeps whatever
        // the id constructor left there, even if the original has a section.
        if (original.SteelSectionType != SteelSectionTypeEnum.None)
        {
            if (original.SteelSection != null)
            {
                // For any type other than O and BAR, the section is kept as is; only those two
                // types get the dimension check.
                if (original.SteelSectionType != SteelSectionTypeEnum.O && original.SteelSectionType != SteelSectionTypeEnum.BAR)
                {
                    copy.SteelSection = original.SteelSection;
                }
                else
                {
                    // For O and BAR, the section is kept only when its D and Thk values equal
                    // SteelODiameter and SteelOThickness under ==. Example: D 0.5 and Thk 0.01
                    // against SteelODiameter 0.5 and SteelOThickness 0.012 fails the thickness
                    // test. The copy then gets a null SteelSection while still holding the 0.5 and
                    // 0.012 values copied below.
                    if (original.SteelSection.D.Value == original.SteelODiameter.Value && original.SteelSection.Thk.Value == original.SteelOThickness.Value)
                    {
                        copy.SteelSection = original.SteelSection;
                    }
                    else
                    {
                        copy.SteelSection = null; //do not copy the drawing section of a ro tube 
                    }
                }
            }
            else
            {
                // A null original section stays null on the copy, the same outcome as a dropped
                // section.
                copy.SteelSection = original.SteelSection;
            }
        }
        // These three are copied after the section decision whatever its outcome, so an O or BAR
        // copy keeps its dimensions even when its SteelSection was dropped.
        copy.SteelSpacing = original.SteelSpacing != null ? new PhysicalLength(original.SteelSpacing.Value) : new PhysicalLength();
        copy.SteelODiameter = original.SteelODiameter != null ? new PhysicalLength(original.SteelODiameter.Value) : new PhysicalLength();
        copy.SteelOThickness = original.SteelOThickness != null ? new PhysicalLength(original.SteelOThickness.Value) : new PhysicalLength();

        copy.IsSheetPile = original.IsSheetPile;
        copy.SheetPileProfile = original.SheetPileProfile;

        // The remaining quantities follow the same new-instance, null-to-default rule.
        // CustomMaterial is assigned directly.
        copy.ReducingFactorForStiffness = original.ReducingFactorForStiffness != null ? new PhysicalPure(original.ReducingFactorForStiffness.Value) : new PhysicalPure();
        copy.ReducingFactorForStrength = original.ReducingFactorForStrength != null ? new PhysicalPure(original.ReducingFactorForStrength.Value) : new PhysicalPure();
        copy.ShearStiffness = original.ShearStiffness != null ? new PhysicalUnitWeight(original.ShearStiffness.Value) : new PhysicalUnitWeight();
        copy.ShearResistance = original.ShearResistance != null ? new PhysicalPressure(original.ShearResistance.Value) : new PhysicalPressure();
        copy.CustomInertia = original.CustomInertia != null ? new PhysicalMomentOfInertiaPerUnit(original.CustomInertia.Value) : new PhysicalMomentOfInertiaPerUnit();
        copy.CustomArea = original.CustomArea != null ? new PhysicalAreaPerUnit(original.CustomArea.Value) : new PhysicalAreaPerUnit();
        copy.CustomDistance = original.CustomDistance != null ? new PhysicalLength(original.CustomDistance.Value) : new PhysicalLength();
        copy.CustomMaterial = original.CustomMaterial;
        copy.CrimpsStep = original.CrimpsStep != null ? new PhysicalLength(original.CrimpsStep.Value) : new PhysicalLength();
        copy.CrimpsStepOnJoints = original.CrimpsStepOnJoints != null ? new PhysicalPure(original.CrimpsStepOnJoints.Value) : new PhysicalPure();
        copy.CrimpShearStiffness = original.CrimpShearStiffness != null ? new PhysicalTranslationalStiffness(original.CrimpShearStiffness.Value) : new PhysicalTranslationalStiffness();
        copy.CrimpShearResistance = original.CrimpShearResistance != null ? new PhysicalForce(original.CrimpShearResistance.Value) : new PhysicalForce();

        return copy;
    }

    /// <summary>
    /// Maps a list element by element through CreateTO, keeping the order. A null list gives null
    /// rather than an empty list, so callers must check the result. An empty list gives a new empty
    /// list. A null element reaches CreateTO and throws there when its Id is read.
    /// </summary>
    public static List<CombinedWallSectionTO> CreateTOList(List<CombinedWallSection> modelObjectList)
    {
        if (modelObjectList == null)
            return null;

        List<CombinedWallSectionTO> transferObjectList = new List<CombinedWallSectionTO>();
        foreach (var modelObject in modelObjectList)
        {
            transferObjectList.Add(CombinedWallSectionTO.CreateTO(modelObject));
        }
        return transferObjectList;
    }

    /// <summary>
    /// Compares two transfer objects field by field and returns false at the first difference.
    /// Materials count as equal when both are null or both have the same Id, so two distinct
    /// material objects with equal Ids pass. Quantities are compared through their own
    /// EqualsByContent, each time called with false. The Available lists, the Equivalent values and
    /// ElementsDistance are not compared.
    /// </summary>
    public bool EqualsByContent(CombinedWallSectionTO otherObject)
    {
        // A null argument gives false. Equals also lands here, with a null argument, for any
        // object that is not a CombinedWallSectionTO.
        if (otherObject == null) return false;
        if (this.Id != otherObject.Id) return false;

        if (this.Name != otherObject.Name) return false;
        if (this.SectionType != otherObject.SectionType) return false;

        // Each material takes three checks. Null on exactly one side is a difference; when both
        // are present they compare by Id; both null falls through as equal.
        if (this.ConcreteMaterial != null && otherObject.ConcreteMaterial == null) return false;
        if (this.ConcreteMaterial == null && otherObject.ConcreteMaterial != null) return false;
        if (this.ConcreteMaterial != null && otherObject.ConcreteMaterial != null && this.ConcreteMaterial.Id != otherObject.ConcreteMaterial.Id) return false;

        if (this.SteelRebarMaterial != null && otherObject.SteelRebarMaterial == null) return false;
        if (this.SteelRebarMaterial == null && otherObject.SteelRebarMaterial != null) return false;
        if (this.SteelRebarMaterial != null && otherObject.SteelRebarMaterial != null && this.SteelRebarMaterial.Id != otherObject.SteelRebarMaterial.Id) return false;

        if (this.SteelMaterial != null && otherObject.SteelMaterial == null) return false;
        if (this.SteelMaterial == null && otherObject.SteelMaterial != null) return false;
        if (this.SteelMaterial != null && otherObject.SteelMaterial != null && this.SteelMaterial.Id != otherObject.SteelMaterial.Id) return false;

        // For these quantities, a pair is compared only when both sides are present, so null on
        // one side and a value on the other is not a difference. Example: ConcreteThickness null
        // here and 0.6 on the other still passes this line.
        if (this.ConcreteThickness != null && otherObject.ConcreteThickness != null && !ConcreteThickness.EqualsByContent(otherObject.ConcreteThickness, false)) return false;
        if (this.ConcreteDiameter != null && otherObject.ConcreteDiameter != null && !ConcreteDiameter.EqualsByContent(otherObject.ConcreteDiameter, false)) return false;
        if (this.ConcreteSpacing != null && otherObject.ConcreteSpacing != null && !ConcreteSpacing.EqualsByContent(otherObject.ConcreteSpacing, false)) return false;
        if (this.ConcreteDistance != null && otherObject.ConcreteDistance != null && !ConcreteDistance.EqualsByContent(otherObject.ConcreteDistance, false)) return false;
        if (this.ShearModulusOfMortar != null && otherObject.ShearModulusOfMortar != null && !ShearModulusOfMortar.EqualsByContent(otherObject.ShearModulusOfMortar, false)) return false;
        if (this.LimitShearStrengthOfMortar != null && otherObject.LimitShearStrengthOfMortar != null && !LimitShearStrengthOfMortar.EqualsByContent(otherObject.LimitShearStrengthOfMortar, false)) return false;
        if (this.Offsetted != otherObject.Offsetted) return false;
        if (this.ConcreteEffectivenessForStiffness != null && otherObject.ConcreteEffectivenessForStiffness != null && !ConcreteEffectivenessForStiffness.EqualsByContent(otherObject.ConcreteEffectivenessForStiffness, false)) return false;
        // From here the steel members use the stricter form, where null against non-null returns
        // false.
        if (SteelSectionType != otherObject.SteelSectionType) return false;
        if (SteelSection != null && otherObject.SteelSection == null) return false;
        if (SteelSection == null && otherObject.SteelSection != null) return false;
        // Sections are compared with their own Equals, not by Id.
        if (this.SteelSection != null && otherObject.SteelSection != null && !this.SteelSection.Equals(otherObject.SteelSection)) return false;
        // Example of the strict form: SteelSpacing null here and 1.2 on the other returns false,
        // unlike ConcreteSpacing above.
        if (this.SteelSpacing != null && otherObject.SteelSpacing == null) return false;
        if (this.SteelSpacing == null && otherObject.SteelSpacing != null) return false;
        if (this.SteelSpacing != null && otherObject.SteelSpacing != null && !this.SteelSpacing.EqualsByContent(otherObject.SteelSpacing, false)) return false;
        if (this.SteelODiameter != null && otherObject.SteelODiameter == null) return false;
        if (this.SteelODiameter == null && otherObject.SteelODiameter != null) return false;
        if (this.SteelODiameter != null && otherObject.SteelODiameter != null && !this.SteelODiameter.EqualsByContent(otherObject.SteelODiameter, false)) return false;
        if (this.SteelOThickness != null && otherObject.SteelOThickness == null) return false;
        if (this.SteelOThickness == null && otherObject.SteelOThickness != null) return false;
        if (this.SteelOThickness != null && otherObject.SteelOThickness != null && !this.SteelOThickness.EqualsByContent(otherObject.SteelOThickness, false)) return false;
        if (this.IsSheetPile != otherObject.IsSheetPile) return false;
        if (this.SheetPileProfile != null && otherObject.SheetPileProfile == null) return false;
        if (this.SheetPileProfile == null && otherObject.SheetPileProfile != null) return false;
        // The profile is compared with its own Equals, like SteelSection.
        if (this.SheetPileProfile != null && otherObject.SheetPileProfile != null && !this.SheetPileProfile.Equals(otherObject.SheetPileProfile)) return false;
        if (this.ReducingFactorForStiffness != null && otherObject.ReducingFactorForStiffness == null) return false;
        if (this.ReducingFactorForStiffness == null && otherObject.ReducingFactorForStiffness != null) return false;
        if (this.ReducingFactorForStiffness != null && otherObject.ReducingFactorForStiffness != null && !this.ReducingFactorForStiffness.EqualsByContent(otherObject.ReducingFactorForStiffness, false)) return false;
        if (this.ReducingFactorForStrength != null && otherObject.ReducingFactorForStrength == null) return false;
        if (this.ReducingFactorForStrength == null && otherObject.ReducingFactorForStrength != null) return false;
        if (this.ReducingFactorForStrength != null && otherObject.ReducingFactorForStrength != null && !this.ReducingFactorForStrength.EqualsByContent(otherObject.ReducingFactorForStrength, false)) return false;
        // ShearStiffness through CustomDistance go back to the lenient form, so a null on one side
        // is skipped.
        if (this.ShearStiffness != null && otherObject.ShearStiffness != null && !this.ShearStiffness.EqualsByContent(otherObject.ShearStiffness, false)) return false;
        if (this.ShearResistance != null && otherObject.ShearResistance != null && !this.ShearResistance.EqualsByContent(otherObject.ShearResistance, false)) return false;
        if (this.CustomInertia != null && otherObject.CustomInertia != null && !this.CustomInertia.EqualsByContent(otherObject.CustomInertia, false)) return false;
        if (this.CustomArea != null && otherObject.CustomArea != null && !this.CustomArea.EqualsByContent(otherObject.CustomArea, false)) return false;
        if (this.CustomDistance != null && otherObject.CustomDistance != null && !this.CustomDistance.EqualsByContent(otherObject.CustomDistance, false)) return false;
        // CustomMaterial follows the material rule: equal when the Ids match or when both are
        // null.
        if (this.CustomMaterial != null && otherObject.CustomMaterial == null) return false;
        if (this.CustomMaterial == null && otherObject.CustomMaterial != null) return false;
        if (this.CustomMaterial != null && otherObject.CustomMaterial != null && this.CustomMaterial.Id != otherObject.CustomMaterial.Id) return false;
        // The crimp quantities are lenient too: each is compared only when present on both sides.
        if (this.CrimpsStep != null && otherObject.CrimpsStep != null && !this.CrimpsStep.EqualsByContent(otherObject.CrimpsStep, false)) return false;
        if (this.CrimpsStepOnJoints != null && otherObject.CrimpsStepOnJoints != null && !this.CrimpsStepOnJoints.EqualsByContent(otherObject.CrimpsStepOnJoints, false)) return false;
        if (this.CrimpShearStiffness != null && otherObject.CrimpShearStiffness != null && !this.CrimpShearStiffness.EqualsByContent(otherObject.CrimpShearStiffness, false)) return false;
        if (this.CrimpShearResistance != null && otherObject.CrimpShearResistance != null && !this.CrimpShearResistance.EqualsByContent(otherObject.CrimpShearResistance, false)) return false;
        // Reached only when no check found a difference.
        return true;
    }

    /// <summary>
    /// Produces text like "[CombinedWallSectionTO - Id:7 base:...]", where the part after base: is
    /// whatever the model class's ToString returns.
    /// </summary>
    public override string ToString()
    {
        return "[CombinedWallSectionTO -" + " Id:" + this.Id.ToString() + " base:" + base.ToString() + "]";
    }

    #endregion Methods

    #region Override (Equals, GetHashCode)

    /// <summary>
    /// Shared log4net logger named after this type.
    /// </summary>
    private static readonly ILog Logger = LogManager.GetLogger(typeof(CombinedWallSectionTO));

    /// <summary>
    /// Routes object equality through EqualsByContent. The as cast turns null or any other type
    /// into a null argument, which yields false.
    /// </summary>
    public override bool Equals(object obj) => this.EqualsByContent(obj as CombinedWallSectionTO);

    /// <summary>
    /// The hash comes from the base implementation rather than from the fields compared above.
    /// Whether two content-equal objects share a hash code therefore depends on that
    /// implementation.
    /// </summary>
    public override int GetHashCode() => base.GetHashCode();

    #endregion Override (Equals, GetHashCode)
}
