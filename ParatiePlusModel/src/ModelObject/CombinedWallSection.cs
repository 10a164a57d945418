/*
 * Holds the inputs of a combined concrete and steel wall section as physical quantity objects,
 * materials and section references. There are three ways to build one, and all of them run the
 * parameterless constructor first. That constructor fills in the defaults. The id constructor then
 * adds only the Id, while the copy constructor overwrites almost every field with values taken
 * from the source section. Visibility is kept in two lazily filled fields, and the serialization
 * callback resets one of them from Show when an object graph has been read back.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Runtime.Serialization;

namespace ParatiePlusModel.Model.ModelObject
{
    /// <summary>
    /// Combined concrete and steel wall section; reduction factors default to 1, meaning no
    /// reduction.
    /// </summary>
    public class CombinedWallSection : GeneralSection, IDeserializationCallback
    {
        /// <summary>
        /// Backing field for IsVisible; null means the getter has not been read or set yet, or was
        /// last set to null.
        /// </summary>
        private MyBool _isVisible;
        /// <summary>
        /// Backing field for ShowVisible; no value means the next read takes Show.ShowVisible.
        /// </summary>
        private bool? _showVisible;

        public CombinedWallSection()
        {
            // Enum defaults are chosen here; materials, SteelSection, SheetPileProfile,
            // SteelSectionType and IsSheetPile are not assigned in this constructor.
            this.ConcreteSectionType = ConcreteSectionTypeEnum.Tangent;
            this.ConcreteDiameter = new PhysicalLength();
            this.ConcreteSpacing = new PhysicalLength();
            this.ConcreteThickness = new PhysicalLength();
            this.SteelODiameter = new PhysicalLength();
            this.SteelOThickness = new PhysicalLength();
            this.SteelSpacing = new PhysicalLength();
            // A factor of 1 leaves the concrete contribution to stiffness at its full value.
            this.ConcreteEffectivenessForStiffness = new PhysicalPure(1);
            this.EquivalentThickness = new PhysicalLength();
            this.ReducingFactorForStiffness = new PhysicalPure(1);
            this.ReducingFactorForStrength = new PhysicalPure(1);
            this.SectionType = WallSectionTypeEnum.GENERIC;
            this.ConcreteDistance = new PhysicalLength();
            // Offsetted defaults to true while the copy constructor takes the source value.
            Offsetted = true;
            this.ShearStiffness = new PhysicalUnitWeight();
            this.ShearResistance = new PhysicalPressure();
            // CustomMaterial alone starts null; every other quantity gets an empty object.
            this.CustomMaterial = null;
            this.CustomInertia = new PhysicalMomentOfInertiaPerUnit();
            this.CustomArea = new PhysicalAreaPerUnit();
            this.CustomDistance = new PhysicalLength();
            this.CrimpsStep = new PhysicalLength();
            this.CrimpsStepOnJoints = new PhysicalPure();
            this.CrimpShearStiffness = new PhysicalTranslationalStiffness();
            this.CrimpShearResistance = new PhysicalForce();

        }

        /// <summary>
        /// Chaining to this() gives an id-only section the same defaults as the parameterless
        /// constructor.
        /// </summary>
        public CombinedWallSection(int id) : this()
        {
            this.Id = id;
        }

        /// <summary>
        /// Copy constructor: quantities become fresh objects so editing the copy leaves the source
        /// untouched, but materials, SteelSection and SheetPileProfile are shared references.
        /// </summary>
        public CombinedWallSection(int id, CombinedWallSection section) : this()
        {
            // The copy keeps the Id passed by the caller, not the source's Id, so the source and
            // the copy can be told apart.
            this.Id = id;
            // The suffix keeps the copy's name distinct from the source, e.g. "CW1" becomes
            // "CW1_New".
            this.Name = section.Name + "_New";
            this.SectionType = section.SectionType;
            this.ConcreteSectionType = section.ConcreteSectionType;
            this.ConcreteMaterial = section.ConcreteMaterial;
            this.SteelRebarMaterial = section.SteelRebarMaterial;
            this.SteelMaterial = section.SteelMaterial;
            // A null source quantity becomes an empty quantity, not null, so later reads need no
            // null check.
            this.ConcreteThickness = section.ConcreteThickness != null ? new PhysicalLength(section.ConcreteThickness.Value) : new PhysicalLength(null);
            this.ConcreteDiameter = section.ConcreteDiameter != null ? new PhysicalLength(section.ConcreteDiameter.Value) : new PhysicalLength(null);
            this.ConcreteSpacing = section.ConcreteSpacing != null ? new PhysicalLength(section.ConcreteSpacing.Value) : new PhysicalLength(null);
            this.ConcreteDistance = section.ConcreteDistance != null ? new PhysicalLength(section.ConcreteDistance.Value) : new PhysicalLength(null);
            this.EquivalentThickness = section.EquivalentThickness != null ? new PhysicalLength(section.EquivalentThickness.Value) : new PhysicalLength(null);
            // These two mortar values stay null when this() runs and are set only here.
            this.ShearModulusOfMortar = section.ShearModulusOfMortar != null ? new PhysicalPressure(section.ShearModulusOfMortar.Value) : new PhysicalPressure(null);
            this.LimitShearStrengthOfMortar = section.LimitShearStrengthOfMortar != null ? new PhysicalPressure(section.LimitShearStrengthOfMortar.Value) : new PhysicalPressure(null);
            // Offsetted is a plain bool, so it is copied directly and needs no null check.
            this.Offsetted = section.Offsetted;
            // The copy keeps the source value rather than the default of 1. For example, a source
            // value of 0.8 gives a new PhysicalPure(0.8), and a null source gives
            // PhysicalPure(null), not 1.
            this.ConcreteEffectivenessForStiffness = section.ConcreteEffectivenessForStiffness != null ? new PhysicalPure(section.ConcreteEffectivenessForStiffness.Value) : new PhysicalPure(null);
            // SteelSectionType and SteelSection are copied together, so the type and the shared
            // section object stay consistent with the source.
            this.SteelSectionType = section.SteelSectionType;
            this.SteelSection = section.SteelSection;
            this.SteelSpacing = section.SteelSpacing != null ? new PhysicalLength(section.SteelSpacing.Value) : new PhysicalLength(null);
            this.SteelODiameter = section.SteelODiameter != null ? new PhysicalLength(section.SteelODiameter.Value) : new PhysicalLength(null);
            this.SteelOThickness = section.SteelOThickness != null ? new PhysicalLength(section.SteelOThickness.Value) : new PhysicalLength(null);
            this.IsSheetPile = section.IsSheetPile;
            this.SheetPileProfile = section.SheetPileProfile;
            this.ReducingFactorForStiffness = section.ReducingFactorForStiffness != null ? new PhysicalPure(section.ReducingFactorForStiffness.Value) : new PhysicalPure(null);
            this.ReducingFactorForStrength = section.ReducingFactorForStrength != null ? new PhysicalPure(section.ReducingFactorForStrength.Value) : new PhysicalPure(null);
            this.ShearStiffness = section.ShearStiffness != null ? new PhysicalUnitWeight(section.ShearStiffness.Value) : new PhysicalUnitWeight(null);
            this.ShearResistance = section.ShearResistance != null ? new PhysicalPressure(section.ShearResistance.Value) : new PhysicalPressure(null);
            this.CustomInertia = section.CustomInertia != null ? new PhysicalMomentOfInertiaPerUnit(section.CustomInertia.Value) : new PhysicalMomentOfInertiaPerUnit(null);
            this.CustomArea = section.CustomArea != null ? new PhysicalAreaPerUnit(section.CustomArea.Value) : new PhysicalAreaPerUnit(null);
            this.CustomDistance = section.CustomDistance != null ? new PhysicalLength(section.CustomDistance.Value) : new PhysicalLength(null);
            // CustomMaterial is passed by reference and may stay null, just as it starts in the
            // parameterless constructor.
            this.CustomMaterial = section.CustomMaterial;
            this.CrimpsStep = section.CrimpsStep != null ? new PhysicalLength(section.CrimpsStep.Value) : new PhysicalLength(null);
            this.CrimpsStepOnJoints = section.CrimpsStepOnJoints != null ? new PhysicalPure(section.CrimpsStepOnJoints.Value) : new PhysicalPure(null);
            this.CrimpShearStiffness = section.CrimpShearStiffness != null ? new PhysicalTranslationalStiffness(section.CrimpShearStiffness.Value) : new PhysicalTranslationalStiffness(null);
            // Visibility is not copied: IsVisible on the copy still reads as a new visible MyBool,
            // and ShowVisible is filled from Show on its first read.
            this.CrimpShearResistance = section.CrimpShearResistance != null ? new PhysicalForce(section.CrimpShearResistance.Value) : new PhysicalForce(null);
        }

        public PhysicalLength ConcreteDistance { get; set; }

        public bool Offsetted { get; set; }

        public PhysicalPressure ShearModulusOfMortar { get; set; }

        public PhysicalPressure LimitShearStrengthOfMortar { get; set; }

        public PhysicalUnitWeight ShearStiffness { get; set; }

        public PhysicalPressure ShearResistance { get; set; }

        public PhysicalLength CustomDistance { get; set; }

        public PhysicalLength CrimpsStep { get; set; }

        public PhysicalPure CrimpsStepOnJoints { get; set; }

        public PhysicalTranslationalStiffness CrimpShearStiffness { get; set; }

        public PhysicalForce CrimpShearResistance { get; set; }

        public MyBool IsVisible
        {
            get
            {
                // Setting IsVisible to null does not keep it null, because the next read creates a
                // fresh visible instance.
                if (_isVisible == null)
                    _isVisible = new MyBool(true);
                return _isVisible;
            }
            set { _isVisible = value; }
        }

        public bool? ShowVisible
        {
            get
            {
                // Only the first read, or a read after setting null, goes to Show; a value set
                // directly is returned unchanged until OnDeserialization replaces it.
                if (!_showVisible.HasValue) { _showVisible = Show.ShowVisible; }
                return _showVisible;
            }
            // Assigning null clears the cache, so the next get takes Show.ShowVisible again.
            set { _showVisible = value; }
        }

        /// <summary>
        /// Refreshes the visibility cache from Show after deserialization.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            // The assignment is unconditional, so a ShowVisible value restored with the object, or
            // set during deserialization, is discarded in favour of the current Show setting.
            _showVisible = Show.ShowVisible;
        }
    }
}
