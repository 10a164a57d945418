/*
 * Converts section data between the GeneralSection model object and GeneralSectionTO, a transfer
 * object that extends it with lists of available materials and equivalent per-unit inertia and
 * area. CreateTO and CreateMO copy field by field in opposite directions. Each measured quantity
 * is rebuilt from its Value, while materials, sections and profiles are passed on by reference.
 * CreateTOList runs CreateTO over a whole list. Clone makes a new transfer object with the same Id
 * and decides whether a tube or bar catalogue section still fits the outer dimensions.
 * EqualsByContent compares content field by field, and Equals delegates to it.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Inherits every section field from GeneralSection and adds only the members below that the
    /// model object does not carry. The static methods move data across that boundary in both
    /// directions.
    /// </summary>
    public class GeneralSectionTO : GeneralSection
    {
        /// <summary>
        /// Static log4net logger named after this type and shared by all instances.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(GeneralSectionTO));
        /// <summary>
        /// Only this constructor creates the Available*Materials lists. The other constructors
        /// leave them as the base class leaves them.
        /// </summary>
        public GeneralSectionTO() : base()
        {
            // These three lists start empty, so a caller can Add to them straight away on an
            // object built this way.
            AvailableConcreteMaterials = new List<ConcreteMaterial>();
            AvailableSteelRebarMaterials = new List<SteelRebarMaterial>();
            AvailableSteelMaterials = new List<SteelMaterial>();
        }

        /// <summary>
        /// The three material lists are auto-properties declared in this class with no initializer,
        /// so after this constructor they are null. Clone uses this constructor, which means a
        /// clone's lists are null too.
        /// </summary>
        public GeneralSectionTO(int id) : base(id)
        {
        }

        /// <summary>
        /// As with the id constructor, the material lists stay null here. Only the id and unit
        /// system are passed on to the base constructor.
        /// </summary>
        public GeneralSectionTO(int id, UomSystemEnum uom) : base(id, uom)
        {
        }

        /// <summary>
        /// Forwards only the unit system to the base constructor. The material lists stay null, as
        /// they do with the other non-parameterless constructors.
        /// </summary>
        public GeneralSectionTO(UomSystemEnum uom) : base(uom)
        {
        }

        /// <summary>
        /// None of the three lists is read by CreateMO, Clone or EqualsByContent. Two objects whose
        /// lists differ can therefore still compare equal, and the lists never reach the model
        /// object.
        /// </summary>
        public List<ConcreteMaterial> AvailableConcreteMaterials { get; set; }
        /// <summary>
        /// Like the concrete list, this list is skipped by every conversion and by the equality
        /// check.
        /// </summary>
        public List<SteelRebarMaterial> AvailableSteelRebarMaterials { get; set; }
        /// <summary>
        /// Like the other two lists, this list is skipped by every conversion and by the equality
        /// check.
        /// </summary>
        public List<SteelMaterial> AvailableSteelMaterials { get; set; }
        /// <summary>
        /// The equivalent per-unit inertia and area exist only on the transfer object. CreateTO,
        /// CreateMO and Clone do not copy them.
        /// </summary>
        public PhysicalMomentOfInertiaPerUnit EquivalentInertiaPerUnit { get; set; }
        /// <summary>
        /// EqualsByContent does not compare this or EquivalentInertiaPerUnit, so a change to either
        /// does not make two objects unequal.
        /// </summary>
        public PhysicalAreaPerUnit EquivalentAreaPerUnit { get; set; }


        /// <summary>
        /// The modelObject argument must not be null, because every field is read from it
        /// unguarded. The Available*Materials lists start empty through the parameterless
        /// constructor. EquivalentInertiaPerUnit and EquivalentAreaPerUnit are not set here.
        /// </summary>
        public static GeneralSectionTO CreateTO(GeneralSection modelObject)
        {
            // Measured quantities are rebuilt from their Value, so the transfer object and the
            // model do not share quantity instances. Materials, section, profile and lagging
            // materials are assigned as the same references. A null quantity on the model becomes
            // a default-constructed quantity on the transfer object.
            return new GeneralSectionTO()
            {
                Id = modelObject.Id,
                Name = modelObject.Name,
                SectionType = modelObject.SectionType,

                ConcreteMaterial = modelObject.ConcreteMaterial,
                SteelRebarMaterial = modelObject.SteelRebarMaterial,
                SteelMaterial = modelObject.SteelMaterial,

                ConcreteSectionType = modelObject.ConcreteSectionType,
                   
                ConcreteThickness = modelObject.ConcreteThickness != null ? new PhysicalLength(modelObject.ConcreteThickness.Value) : new PhysicalLength(),
                ConcreteDiameter =  modelObject.ConcreteDiameter != null ? new PhysicalLength(modelObject.ConcreteDiameter.Value) : new PhysicalLength(),
                ConcreteSpacing =  modelObject.ConcreteSpacing != null ? new PhysicalLength(modelObject.ConcreteSpacing.Value) : new PhysicalLength(),
                ConcreteTSpacing = modelObject.ConcreteTSpacing != null ? new PhysicalLength(modelObject.ConcreteTSpacing.Value) : new PhysicalLength(),
                ConcreteFrontThickness = modelObject.ConcreteFrontThickness != null ? new PhysicalLength(modelObject.ConcreteFrontThickness.Value) : new PhysicalLength(),
                ConcreteWebLength = modelObject.ConcreteWebLength != null ? new PhysicalLength(modelObject.ConcreteWebLength.Value) : new PhysicalLength(),
                ConcreteWebThickness = modelObject.ConcreteWebThickness != null ? new PhysicalLength(modelObject.ConcreteWebThickness.Value) : new PhysicalLength(),
                ConcreteEffectivenessForStiffness = modelObject.ConcreteEffectivenessForStiffness != null ? new PhysicalPure(modelObject.ConcreteEffectivenessForStiffness.Value) : new PhysicalPure(),

                SteelSectionType = modelObject.SteelSectionType,
                SteelSection = modelObject.SteelSection,
                CustomInertia = modelObject.CustomInertia != null ? new PhysicalMomentOfInertiaPerUnit(modelObject.CustomInertia.Value) : new PhysicalMomentOfInertiaPerUnit(),
                CustomArea = modelObject.CustomArea != null ? new PhysicalAreaPerUnit(modelObject.CustomArea.Value) : new PhysicalAreaPerUnit(),
                CustomMaterial = modelObject.CustomMaterial,
                SteelSpacing = modelObject.SteelSpacing != null ? new PhysicalLength(modelObject.SteelSpacing.Value) : new PhysicalLength(),
                SteelODiameter = modelObject.SteelODiameter != null ? new PhysicalLength(modelObject.SteelODiameter.Value) : new PhysicalLength(),
                SteelOThickness = modelObject.SteelOThickness != null ? new PhysicalLength(modelObject.SteelOThickness.Value) : new PhysicalLength(),

                HasLagging = modelObject.HasLagging,
                LaggingThickness = modelObject.LaggingThickness != null ? new PhysicalLength(modelObject.LaggingThickness.Value) : new PhysicalLength(),
                LaggingMaterialType = modelObject.LaggingMaterialType,
                LaggingConcreteMaterial = modelObject.LaggingConcreteMaterial,
                LaggingWoodMaterial = modelObject.LaggingWoodMaterial,
                LaggingPlacement = modelObject.LaggingPlacement,
                 
                IsAvailableForRaker = modelObject.IsAvailableForRaker,
                IsAvailableForSlab =  modelObject.IsAvailableForSlab,
                IsAvailableForWallElement = modelObject.IsAvailableForWallElement,
                IsAvailableForTruss = modelObject.IsAvailableForTruss,
                IsSheetPile = modelObject.IsSheetPile,
                SheetPileProfile = modelObject.SheetPileProfile,
                ReducingFactorForStiffness = modelObject.ReducingFactorForStiffness != null ? new PhysicalPure(modelObject.ReducingFactorForStiffness.Value) : new PhysicalPure(),
                ReducingFactorForStrength = modelObject.ReducingFactorForStrength != null ? new PhysicalPure(modelObject.ReducingFactorForStrength.Value) : new PhysicalPure(),
                DeadLoad = modelObject.DeadLoad != null ? new PhysicalLoad(modelObject.DeadLoad.Value) : new PhysicalLoad(),

                SteelS = modelObject.SteelS != null ? new PhysicalLength(modelObject.SteelS.Value) : new PhysicalLength(),
                SteelAl = modelObject.SteelAl != null ? new PhysicalLength(modelObject.SteelAl.Value) : new PhysicalLength(),
                SteelLambda1 = modelObject.SteelLambda1 != null ? new PhysicalPure(modelObject.SteelLambda1.Value) : new PhysicalPure(),
                SteelIb = modelObject.SteelIb != null ? new PhysicalMomentOfInertia(modelObject.SteelIb.Value) : new PhysicalMomentOfInertia(),

                Permeable = modelObject.Permeable
            };
        }


     

        /// <summary>
        /// A null argument throws NullReferenceException on the first read of Id, because nothing
        /// guards it. The result is a plain GeneralSection, so it has no material lists or
        /// equivalent values to carry.
        /// </summary>
        public static GeneralSection CreateMO(GeneralSectionTO transferObject)
        {
            // This is the reverse of CreateTO, with the same rule: quantities are copied by value
            // into new instances, and reference-typed members are shared. The Available*Materials
            // lists and the equivalent inertia and area are not part of the model object, so they
            // are dropped here.
            return new GeneralSection()
            {
                Id = transferObject.Id,
                Name = transferObject.Name,
                SectionType = transferObject.SectionType,

                ConcreteMaterial = transferObject.ConcreteMaterial,
                SteelRebarMaterial = transferObject.SteelRebarMaterial,
                SteelMaterial = transferObject.SteelMaterial,

                ConcreteSectionType = transferObject.ConcreteSectionType,

                ConcreteThickness = transferObject.ConcreteThickness != null ? new PhysicalLength(transferObject.ConcreteThickness.Value) : new PhysicalLength(),
                ConcreteDiameter = transferObject.ConcreteDiameter != null ? new PhysicalLength(transferObject.ConcreteDiameter.Value) : new PhysicalLength(),
                ConcreteSpacing = transferObject.ConcreteSpacing != null ? new PhysicalLength(transferObject.ConcreteSpacing.Value) : new PhysicalLength(),
                ConcreteTSpacing = transferObject.ConcreteTSpacing != null ? new PhysicalLength(transferObject.ConcreteTSpacing.Value) : new PhysicalLength(),
                ConcreteFrontThickness = transferObject.ConcreteFrontThickness != null ? new PhysicalLength(transferObject.ConcreteFrontThickness.Value) : new PhysicalLength(),
                ConcreteWebLength = transferObject.ConcreteWebLength != null ? new PhysicalLength(transferObject.ConcreteWebLength.Value) : new PhysicalLength(),
                ConcreteWebThickness = transferObject.ConcreteWebThickness != null ? new PhysicalLength(transferObject.ConcreteWebThickness.Value) : new PhysicalLength(),
                ConcreteEffectivenessForStiffness = transferObject.ConcreteEffectivenessForStiffness != null ? new PhysicalPure(transferObject.ConcreteEffectivenessForStiffness.Value) : new PhysicalPure(),

                SteelSectionType = transferObject.SteelSectionType,
                SteelSection = transferObject.SteelSection,
                CustomInertia = transferObject.CustomInertia != null ? new PhysicalMomentOfInertiaPerUnit(transferObject.CustomInertia.Value) : new PhysicalMomentOfInertiaPerUnit(),
                CustomArea = transferObject.CustomArea != null ? new PhysicalAreaPerUnit(transferObject.CustomArea.Value) : new PhysicalAreaPerUnit(),
                CustomMaterial = transferObject.CustomMaterial,

                SteelODiameter = transferObject.SteelODiameter != null ? new PhysicalLength(transferObject.SteelODiameter.Value) : new PhysicalLength(),
                SteelOThickness = transferObject.SteelOThickness != null ? new PhysicalLength(transferObject.SteelOThickness.Value) : new PhysicalLength(),
                SteelSpacing = transferObject.SteelSpacing != null ? new PhysicalLength(transferObject.SteelSpacing.Value) : new PhysicalLength(),

                HasLagging = transferObject.HasLagging,
                LaggingThickness = transferObject.LaggingThickness != null ? new PhysicalLength(transferObject.LaggingThickness.Value) : new PhysicalLength(),
                LaggingMaterialType = transferObject.LaggingMaterialType,
                LaggingConcreteMaterial = transferObject.LaggingConcreteMaterial,
                LaggingWoodMaterial = transferObject.LaggingWoodMaterial,
                LaggingPlacement = transferObject.LaggingPlacement,

                IsAvailableForRaker = transferObject.IsAvailableForRaker,
                IsAvailableForSlab = transferObject.IsAvailableForSlab,
                IsAvailableForWallElement = transferObject.IsAvailableForWallElement,
                IsAvailableForTruss = transferObject.IsAvailableForTruss,
                IsSheetPile = transferObject.IsSheetPile,
                SheetPileProfile = transferObject.SheetPileProfile,
                ReducingFactorForStiffness = transferObject.ReducingFactorForStiffness != null ? new PhysicalPure(transferObject.ReducingFactorForStiffness.Value) : new PhysicalPure(),
                ReducingFactorForStrength = transferObject.ReducingFactorForStrength != null ? new PhysicalPure(transferObject.ReducingFactorForStrength.Value) : new PhysicalPure(),
                DeadLoad = transferObject.DeadLoad != null ? new PhysicalLoad(transferObject.DeadLoad.Value) : new PhysicalLoad(),

                SteelS = transferObject.SteelS != null ? new PhysicalLength(transferObject.SteelS.Value) : new PhysicalLength(),
                SteelAl = transferObject.SteelAl != null ? new PhysicalLength(transferObject.SteelAl.Value) : new PhysicalLength(),
                SteelLambda1 = transferObject.SteelLambda1 != null ? new PhysicalPure(transferObject.SteelLambda1.Value) : new PhysicalPure(),
                SteelIb = transferObject.SteelIb != null ? new PhysicalMomentOfInertia(transferObject.SteelIb.Value) : new PhysicalMomentOfInertia(),

                Permeable = transferObject.Permeable
            };
        }


        /// <summary>
        /// The original must not be null, because its Id is read for the constructor argument. For
        /// types O and BAR with a section set, the branch below reads the original's SteelODiameter
        /// and SteelOThickness Value without null checks, so those must be set in that case. The Id
        /// is copied, so the clone and the original share it.
        /// </summary>
        public static GeneralSectionTO Clone(GeneralSectionTO original)
        {
            // Clone uses the id constructor rather than the parameterless one, so the
            // Available*Materials lists are not initialised here and are not copied. The steel
            // section is resolved after the type is set, because that branch reads
            // SteelSectionType and the outer dimensions of the original.
            var clone = new GeneralSectionTO(original.Id)
            {
                Name = original.Name,
                SectionType = original.SectionType,
 
                ConcreteMaterial = original.ConcreteMaterial,
                SteelRebarMaterial = original.SteelRebarMaterial,
                SteelMaterial = original.SteelMaterial,

                ConcreteSectionType = original.ConcreteSectionType,        
                    
                ConcreteThickness = original.ConcreteThickness != null ? new PhysicalLength(original.ConcreteThickness.Value) : new PhysicalLength(),
                ConcreteDiameter = original.ConcreteDiameter != null ? new PhysicalLength(original.ConcreteDiameter.Value) : new PhysicalLength(),
                ConcreteSpacing = original.ConcreteSpacing != null ? new PhysicalLength(original.ConcreteSpacing.Value) : new PhysicalLength(),
                ConcreteTSpacing = original.ConcreteTSpacing != null ? new PhysicalLength(original.ConcreteTSpacing.Value) : new PhysicalLength(),
                ConcreteFrontThickness = original.ConcreteFrontThickness != null ? new PhysicalLength(original.ConcreteFrontThickness.Value) : new PhysicalLength(),
                ConcreteWebLength = original.ConcreteWebLength != null ? new PhysicalLength(original.ConcreteWebLength.Value) : new PhysicalLength(),
                ConcreteWebThickness = original.ConcreteWebThickness != null ? new PhysicalLength(original.ConcreteWebThickness.Value) : new PhysicalLength(),
                ConcreteEffectivenessForStiffness = original.ConcreteEffectivenessForStiffness != null ? new PhysicalPure(original.ConcreteEffectivenessForStiffness.Value) : new PhysicalPure(),

                SteelSectionType = original.SteelSectionType,         
            };

            // The steel section is carried over only when a steel type is set. With
            // SteelSectionTypeEnum.None, SteelSection keeps whatever the id constructor leaves on
            // the clone.
            if (original.SteelSectionType != SteelSectionTypeEnum.None)
            {
                // Caso 1: L'oggetto originale ha una sezione specifica
                if (original.SteelSection != null)
                {
                    // Se il tipo è tubo (Tube) o custom (Custom), verifica che diametro e spessore siano uguali
                    if (original.SteelSectionType == SteelSectionTypeEnum.O || original.SteelSectionType == SteelSectionTypeEnum.BAR)
                    {
                        // Controlla se diametro e spessore chiamato sono uguali
                        if (original.SteelSection.D.Value == original.SteelODiameter.Value && original.SteelSection.Thk.Value == original.SteelOThickness.Value)
                        {
                            // For tubes and custom sections, the catalogue section is kept only if
                            // its D and Thk still equal the outer diameter and thickness on the
                            // original. For example, D 0.5 with SteelODiameter 0.5, and Thk 0.01
                            // with SteelOThickness 0.01, keeps it. Any edited value drops it to
                            // null, so the clone never pairs a catalogue section with dimensions
                            // that no longer match it.
                            clone.SteelSection = original.SteelSection; // Copia la sezione
                        }
                        else
                        {
                            // Se non sono uguali, la sezione non è più valida
                            clone.SteelSection = null;
                        }
                    }
                    else
                    {
                        // Se non è un tubo o custom, copia semplicemente la sezione
                        clone.SteelSection = original.SteelSection;
                    }
                }
                // Caso 2: L'oggetto originale non ha sezione specifica
                else
                {
                    // Copia semplicemente la sezione
                    clone.SteelSection = original.SteelSection;
                }
            }

            // These assignments come after the steel section branch. Each measured value becomes a
            // new instance built from its Value, so editing the clone never changes the original.
            // A null source becomes a default-constructed quantity, never null.
            clone.CustomInertia = original.CustomInertia != null ? new PhysicalMomentOfInertiaPerUnit(original.CustomInertia.Value) : new PhysicalMomentOfInertiaPerUnit();
            // This is built from its Value, just like CustomInertia, so the clone gets its own
            // area instance.
            clone.CustomArea = original.CustomArea != null ? new PhysicalAreaPerUnit(original.CustomArea.Value) : new PhysicalAreaPerUnit();
            // The material is shared by reference, not copied. EqualsByContent matches it by Id,
            // so replacing it on the clone with an instance that has the same Id still compares
            // equal.
            clone.CustomMaterial = original.CustomMaterial;

            // SteelSpacing is compared strictly in EqualsByContent, so a null here on the original
            // becomes a default-constructed length on the clone.
            clone.SteelSpacing = original.SteelSpacing != null ? new PhysicalLength(original.SteelSpacing.Value) : new PhysicalLength();

            // The outer dimensions are copied after the section check, which compared the section
            // against the original's values. When the section was kept for O or BAR, the clone's
            // section and these two dimensions therefore match.
            clone.SteelODiameter = original.SteelODiameter != null ? new PhysicalLength(original.SteelODiameter.Value) : new PhysicalLength();
            // This thickness is copied by value in the same way as the diameter, so editing it on
            // the clone leaves the original's thickness and the original's section check
            // unaffected.
            clone.SteelOThickness = original.SteelOThickness != null ? new PhysicalLength(original.SteelOThickness.Value) : new PhysicalLength();

            // The flag is copied even when it is false, and the lagging thickness, type, materials
            // and placement below are copied whatever its value.
            clone.HasLagging = original.HasLagging;
            // The lagging thickness gets a new instance, just like the other measured values.
            clone.LaggingThickness = original.LaggingThickness != null ? new PhysicalLength(original.LaggingThickness.Value) : new PhysicalLength();
            // This is a plain value assignment, copied as it stands.
            clone.LaggingMaterialType = original.LaggingMaterialType;
            // Both lagging materials are shared references with the original, so a change made
            // through either object to the material itself is seen by both.
            clone.LaggingConcreteMaterial = original.LaggingConcreteMaterial;
            clone.LaggingWoodMaterial = original.LaggingWoodMaterial;
            // The placement is copied as a value.
            clone.LaggingPlacement = original.LaggingPlacement;

            // The four availability flags and IsSheetPile are plain values copied as they stand,
            // and each one is compared in EqualsByContent.
            clone.IsAvailableForRaker = original.IsAvailableForRaker;
            clone.IsAvailableForSlab = original.IsAvailableForSlab;
            clone.IsAvailableForWallElement = original.IsAvailableForWallElement;
            clone.IsAvailableForTruss = original.IsAvailableForTruss;
            clone.IsSheetPile = original.IsSheetPile;
            // The profile is shared by reference, and it is copied even when IsSheetPile is false.
            clone.SheetPileProfile = original.SheetPileProfile;

            // A null factor on the original becomes a default-constructed PhysicalPure on the
            // clone, never null.
            clone.ReducingFactorForStiffness = original.ReducingFactorForStiffness != null ? new PhysicalPure(original.ReducingFactorForStiffness.Value) : new PhysicalPure();
            // Handled the same way as the stiffness factor, with its own new instance.
            clone.ReducingFactorForStrength = original.ReducingFactorForStrength != null ? new PhysicalPure(original.ReducingFactorForStrength.Value) : new PhysicalPure();
            // The dead load is rebuilt as a new PhysicalLoad from the original's Value.
            clone.DeadLoad = original.DeadLoad != null ? new PhysicalLoad(original.DeadLoad.Value) : new PhysicalLoad();

            // The four steel parameters below follow the same rule: a new quantity from Value, or
            // a default-constructed one when the source is null.
            clone.SteelS = original.SteelS != null ? new PhysicalLength(original.SteelS.Value) : new PhysicalLength();
            clone.SteelAl = original.SteelAl != null ? new PhysicalLength(original.SteelAl.Value) : new PhysicalLength();
            clone.SteelLambda1 = original.SteelLambda1 != null ? new PhysicalPure(original.SteelLambda1.Value) : new PhysicalPure();
            // SteelIb is the only quantity here built as PhysicalMomentOfInertia rather than the
            // per-unit type used for CustomInertia.
            clone.SteelIb = original.SteelIb != null ? new PhysicalMomentOfInertia(original.SteelIb.Value) : new PhysicalMomentOfInertia();

            // Permeable is copied as a value.
            clone.Permeable = original.Permeable;

            // The steel section is the only member that may differ from the original apart from
            // the lists and equivalent values. For O or BAR it is null whenever its D and Thk no
            // longer match the original's outer dimensions.
            return clone;
        }


        /// <summary>
        /// A null input list gives null, not an empty list. Otherwise the output has one transfer
        /// object per element, in the same order. Null elements are not skipped.
        /// </summary>
        public static List<GeneralSectionTO> CreateTOList(List<GeneralSection> modelObjectList)
        {
            // Null in gives null out, and an empty input gives a new empty list. Callers can
            // therefore tell a missing list from one with no sections.
            if (modelObjectList == null) { return null; }
            // A new list is always created here, so the result never shares storage with the
            // input.
            List<GeneralSectionTO> toList = new List<GeneralSectionTO>();
            // Elements are converted in enumeration order, so index i of the output comes from
            // index i of the input.
            foreach (var modelObj in modelObjectList)
            {
                // CreateTO reads modelObj.Id with no guard, so a null element throws
                // NullReferenceException. The whole call then fails and no partial list is
                // returned.
                toList.Add(CreateTO(modelObj));
            }

            // Every element of the returned list is a new transfer object with empty material
            // lists, because CreateTO uses the parameterless constructor.
            return toList;
        }


        #region EQUALS
        /// <summary>
        /// This compares content field by field and stops at the first difference. Materials are
        /// matched by Id, not by reference. Steel section, lagging materials and sheet pile profile
        /// use their own Equals. Measured quantities use EqualsByContent.
        /// </summary>
        public bool EqualsByContent(GeneralSectionTO otherObject)
        {
            // A null argument is never equal. Equals relies on this, because a
            // non-GeneralSectionTO argument reaches here as null through the "as" cast.
            if (otherObject == null) return false;

            // Id is checked first, so two sections that agree on every other field but have Ids 4
            // and 5 are unequal.
            if (Id != otherObject.Id) { return false; }

            // The string operator compares by ordinal value and is case-sensitive, so "A" and "a"
            // differ, while two null names are equal.
            if (Name != otherObject.Name) { return false; }

            // Enum members such as this are compared by value with the != operator.
            if (SectionType != otherObject.SectionType) { return false; }


            // Each nullable member follows the same three-step pattern. Both null counts as equal.
            // Exactly one null counts as different. When both are set, the Ids are compared.
            if (this.ConcreteMaterial != null && otherObject.ConcreteMaterial == null) return false;
            // This is the second step of the null pattern, the mirror of the one above it.
            if (this.ConcreteMaterial == null && otherObject.ConcreteMaterial != null) return false;
            // Only the Ids are compared here. A material with Id 3 equals another with Id 3 even
            // if their other properties differ.
            if (this.ConcreteMaterial != null && otherObject.ConcreteMaterial != null && this.ConcreteMaterial.Id != otherObject.ConcreteMaterial.Id) return false;

            // The rebar material follows the same three checks as the concrete material, by Id.
            if (this.SteelRebarMaterial != null && otherObject.SteelRebarMaterial == null) return false;
            if (this.SteelRebarMaterial == null && otherObject.SteelRebarMaterial != null) return false;
            if (this.SteelRebarMaterial != null && otherObject.SteelRebarMaterial != null && this.SteelRebarMaterial.Id != otherObject.SteelRebarMaterial.Id) return false;

            // The steel material follows the same three checks, also by Id.
            if (this.SteelMaterial != null && otherObject.SteelMaterial == null) return false;
            if (this.SteelMaterial == null && otherObject.SteelMaterial != null) return false;
            if (this.SteelMaterial != null && otherObject.SteelMaterial != null && this.SteelMaterial.Id != otherObject.SteelMaterial.Id) return false;


            // The concrete section type is compared as a value before any concrete dimension is
            // checked.
            if (ConcreteSectionType != otherObject.ConcreteSectionType) { return false; }

            // For these concrete quantities, and for CustomInertia and CustomArea further down,
            // only the case where both values are set is checked. A null on either side is not
            // treated as a difference.
            if (this.ConcreteThickness != null && otherObject.ConcreteThickness != null && !this.ConcreteThickness.EqualsByContent(otherObject.ConcreteThickness)) return false;
            // For example, a null diameter here against 0.3 on the other object passes this line.
            // Only 0.3 against 0.4 would return false.
            if (this.ConcreteDiameter != null && otherObject.ConcreteDiameter != null && !this.ConcreteDiameter.EqualsByContent(otherObject.ConcreteDiameter)) return false;
            // This line uses the same lenient rule as the other concrete quantities.
            if (this.ConcreteSpacing != null && otherObject.ConcreteSpacing != null && !this.ConcreteSpacing.EqualsByContent(otherObject.ConcreteSpacing)) return false;
            // This line uses the same lenient rule as the other concrete quantities.
            if (this.ConcreteTSpacing != null && otherObject.ConcreteTSpacing != null && !this.ConcreteTSpacing.EqualsByContent(otherObject.ConcreteTSpacing)) return false;
            // This line uses the same lenient rule as the other concrete quantities.
            if (this.ConcreteFrontThickness != null && otherObject.ConcreteFrontThickness != null && !this.ConcreteFrontThickness.EqualsByContent(otherObject.ConcreteFrontThickness)) return false;
            // This line uses the same lenient rule as the other concrete quantities.
            if (this.ConcreteWebLength != null && otherObject.ConcreteWebLength != null && !this.ConcreteWebLength.EqualsByContent(otherObject.ConcreteWebLength)) return false;
            // This line uses the same lenient rule as the other concrete quantities.
            if (this.ConcreteWebThickness != null && otherObject.ConcreteWebThickness != null && !this.ConcreteWebThickness.EqualsByContent(otherObject.ConcreteWebThickness)) return false;
            // The stiffness effectiveness is a PhysicalPure but is treated as leniently as the
            // concrete lengths.
            if (this.ConcreteEffectivenessForStiffness != null && otherObject.ConcreteEffectivenessForStiffness != null && !this.ConcreteEffectivenessForStiffness.EqualsByContent(otherObject.ConcreteEffectivenessForStiffness)) return false;

            // The steel section type must match before the section itself is looked at.
            if (SteelSectionType != otherObject.SteelSectionType) { return false; }

            // From here the strict null pattern applies again: exactly one null returns false.
            if (this.SteelSection != null && otherObject.SteelSection == null) return false;
            if (this.SteelSection == null && otherObject.SteelSection != null) return false;
            // The section's own Equals is used here, unlike the Id match used for materials. Its
            // result depends on that type, and by the language default this is reference equality
            // unless the type overrides it.
            if (this.SteelSection != null && otherObject.SteelSection != null && !this.SteelSection.Equals(otherObject.SteelSection)) return false;

            // Steel spacing is strict, so a null on one side and any value on the other returns
            // false.
            if (this.SteelSpacing != null && otherObject.SteelSpacing == null) return false;
            if (this.SteelSpacing == null && otherObject.SteelSpacing != null) return false;
            if (this.SteelSpacing != null && otherObject.SteelSpacing != null && !this.SteelSpacing.EqualsByContent(otherObject.SteelSpacing)) return false;

            // The outer diameter is strict in the same way as the spacing.
            if (this.SteelODiameter != null && otherObject.SteelODiameter == null) return false;
            if (this.SteelODiameter == null && otherObject.SteelODiameter != null) return false;
            if (this.SteelODiameter != null && otherObject.SteelODiameter != null && !this.SteelODiameter.EqualsByContent(otherObject.SteelODiameter)) return false;

            // The outer thickness is strict in the same way as the diameter.
            if (this.SteelOThickness != null && otherObject.SteelOThickness == null) return false;
            if (this.SteelOThickness == null && otherObject.SteelOThickness != null) return false;
            if (this.SteelOThickness != null && otherObject.SteelOThickness != null && !this.SteelOThickness.EqualsByContent(otherObject.SteelOThickness)) return false;

            // CustomInertia goes back to the lenient rule, where a null on either side is ignored.
            if (this.CustomInertia != null && otherObject.CustomInertia != null && !this.CustomInertia.EqualsByContent(otherObject.CustomInertia)) return false;
            // CustomArea is lenient in the same way as CustomInertia.
            if (this.CustomArea != null && otherObject.CustomArea != null && !this.CustomArea.EqualsByContent(otherObject.CustomArea)) return false;

            // The custom material is strict on nulls and matched by Id once both are set.
            if (this.CustomMaterial != null && otherObject.CustomMaterial == null) return false;
            if (this.CustomMaterial == null && otherObject.CustomMaterial != null) return false;
            if (this.CustomMaterial != null && otherObject.CustomMaterial != null && this.CustomMaterial.Id != otherObject.CustomMaterial.Id) return false;

            // The lagging flag is compared first, but the lagging fields below are compared even
            // when both flags are false.
            if (HasLagging != otherObject.HasLagging) { return false; }

            // The lagging thickness is strict on nulls.
            if (this.LaggingThickness != null && otherObject.LaggingThickness == null) return false;
            if (this.LaggingThickness == null && otherObject.LaggingThickness != null) return false;
            if (this.LaggingThickness != null && otherObject.LaggingThickness != null && !this.LaggingThickness.EqualsByContent(otherObject.LaggingThickness)) return false;

            // The lagging material type is compared as a value.
            if (LaggingMaterialType != otherObject.LaggingMaterialType) { return false; }

            // The lagging concrete material uses Equals rather than an Id match, unlike
            // ConcreteMaterial above.
            if (this.LaggingConcreteMaterial != null && otherObject.LaggingConcreteMaterial == null) return false;
            if (this.LaggingConcreteMaterial == null && otherObject.LaggingConcreteMaterial != null) return false;
            if (this.LaggingConcreteMaterial != null && otherObject.LaggingConcreteMaterial != null && !this.LaggingConcreteMaterial.Equals(otherObject.LaggingConcreteMaterial)) return false;

            // The wood material also uses its own Equals.
            if (this.LaggingWoodMaterial != null && otherObject.LaggingWoodMaterial == null) return false;
            if (this.LaggingWoodMaterial == null && otherObject.LaggingWoodMaterial != null) return false;
            if (this.LaggingWoodMaterial != null && otherObject.LaggingWoodMaterial != null && !this.LaggingWoodMaterial.Equals(otherObject.LaggingWoodMaterial)) return false;

            // The placement is compared as a value.
            if (LaggingPlacement != otherObject.LaggingPlacement) { return false; }

            // Each of these five flags must match exactly. A section available for slabs on one
            // side only is unequal.
            if (IsAvailableForRaker != otherObject.IsAvailableForRaker) { return false; }
            if (IsAvailableForSlab != otherObject.IsAvailableForSlab) { return false; }
            if (IsAvailableForWallElement != otherObject.IsAvailableForWallElement) { return false; }
            if (IsAvailableForTruss != otherObject.IsAvailableForTruss) { return false; }
            if (IsSheetPile != otherObject.IsSheetPile) { return false; }

            // The profile is compared even when IsSheetPile is false on both sides.
            if (this.SheetPileProfile != null && otherObject.SheetPileProfile == null) return false;
            if (this.SheetPileProfile == null && otherObject.SheetPileProfile != null) return false;
            if (this.SheetPileProfile != null && otherObject.SheetPileProfile != null && !this.SheetPileProfile.Equals(otherObject.SheetPileProfile)) return false;

            // The reducing factors are strict, so a null against a default-constructed
            // PhysicalPure counts as different.
            if (this.ReducingFactorForStiffness != null && otherObject.ReducingFactorForStiffness == null) return false;
            if (this.ReducingFactorForStiffness == null && otherObject.ReducingFactorForStiffness != null) return false;
            if (this.ReducingFactorForStiffness != null && otherObject.ReducingFactorForStiffness != null && !this.ReducingFactorForStiffness.EqualsByContent(otherObject.ReducingFactorForStiffness)) return false;

            // The strength factor follows the same strict three-step rule.
            if (this.ReducingFactorForStrength != null && otherObject.ReducingFactorForStrength == null) return false;
            if (this.ReducingFactorForStrength == null && otherObject.ReducingFactorForStrength != null) return false;
            if (this.ReducingFactorForStrength != null && otherObject.ReducingFactorForStrength != null && !this.ReducingFactorForStrength.EqualsByContent(otherObject.ReducingFactorForStrength)) return false;

            // The dead load follows the same strict rule, compared with EqualsByContent.
            if (this.DeadLoad != null && otherObject.DeadLoad == null) return false;
            if (this.DeadLoad == null && otherObject.DeadLoad != null) return false;
            if (this.DeadLoad != null && otherObject.DeadLoad != null && !this.DeadLoad.EqualsByContent(otherObject.DeadLoad)) return false;

            // The steel parameters from here on are read through implicit this, with the same
            // strict pattern.
            if (SteelS != null && otherObject.SteelS == null) return false;
            if (SteelS == null && otherObject.SteelS != null) return false;
            if (SteelS != null && otherObject.SteelS != null && !SteelS.EqualsByContent(otherObject.SteelS)) return false;

            // SteelIb is checked before SteelAl. The order does not change the result, only which
            // check returns first.
            if (SteelIb != null && otherObject.SteelIb == null) return false;
            if (SteelIb == null && otherObject.SteelIb != null) return false;
            if (SteelIb != null && otherObject.SteelIb != null && !SteelIb.EqualsByContent(otherObject.SteelIb)) return false;

            // SteelAl is strict on nulls, like the lines around it.
            if (SteelAl != null && otherObject.SteelAl == null) return false;
            if (SteelAl == null && otherObject.SteelAl != null) return false;
            if (SteelAl != null && otherObject.SteelAl != null && !SteelAl.EqualsByContent(otherObject.SteelAl)) return false;

            // SteelNpl is compared with the same strict pattern as the other steel parameters.
            if (SteelNpl != null && otherObject.SteelNpl == null) return false;
            if (SteelNpl == null && otherObject.SteelNpl != null) return false;
            if (SteelNpl != null && otherObject.SteelNpl != null && !SteelNpl.EqualsByContent(otherObject.SteelNpl)) return false;

            // SteelLambda1 is the last measured quantity compared.
            if (SteelLambda1 != null && otherObject.SteelLambda1 == null) return false;
            if (SteelLambda1 == null && otherObject.SteelLambda1 != null) return false;
            if (SteelLambda1 != null && otherObject.SteelLambda1 != null && !SteelLambda1.EqualsByContent(otherObject.SteelLambda1))
                return false;


            // Permeable is the last field checked.
            if (Permeable != otherObject.Permeable) return false;

            // This is reached only when every check above has passed.
            return true;
        }


        /// <summary>
        /// The output is wrapped with the "WallSectionTO" label and includes the Id together with
        /// the base class text.
        /// </summary>
        public override string ToString()
        {
            // The text is built by concatenation. For Id 7 and base text X, the result is
            // "[WallSectionTO - Id:7 base:X]".
            var myStackTrace = "";
            myStackTrace += "[WallSectionTO -";
            // The Id is written here and may also appear inside the base text, depending on what
            // GeneralSection.ToString returns.
            myStackTrace += " Id:" + this.Id.ToString();
            myStackTrace += " base:" + base.ToString();
            // The closing bracket is added last, after the base text, so the base text sits inside
            // the brackets.
            myStackTrace += "]";
            return myStackTrace;
        }

        /// <summary>
        /// Equality is delegated to EqualsByContent, so any object that is not a GeneralSectionTO
        /// compares as unequal.
        /// </summary>
        public override bool Equals(object obj) => EqualsByContent(obj as GeneralSectionTO);

        /// <summary>
        /// The hash code is taken unchanged from GeneralSection, while equality is decided by
        /// EqualsByContent in this class.
        /// </summary>
        public override int GetHashCode()
        {
            // No field of this class is added to the hash.
            return base.GetHashCode();
        }
        #endregion

    }
}
