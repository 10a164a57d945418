/*
 * Describes one wall or support section: its kind, its concrete and steel geometry, its lagging,
 * its sheet pile profile, its materials, its reduction factors and which element types may use it.
 * The parameterless constructor seeds defaults that ConvertTo treats as M_KN_S_K values. Every
 * other constructor chains to it first: the uom constructors then convert those defaults, and the
 * copy constructor overwrites them from a source section. Quantities are rebuilt as new Physical*
 * objects from their Value, while enums, flags, materials and profiles are assigned as they are.
 * Visibility state is created lazily, and ShowVisible is refreshed from Show after
 * deserialization.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Runtime.Serialization;
using log4net;
using System.Xml.Serialization;

namespace ParatiePlusModel.Model.ModelObject
{
    public class GeneralSection : BaseModelObject, IDeserializationCallback
    {
        #region Constructor
        /// <summary>
        /// Sets the defaults that every other constructor relies on. Properties not assigned here
        /// stay null until a caller or the copy constructor fills them, among them Name,
        /// CustomInertia, CustomArea, LaggingThickness, WeightPerUnit and Permeable. ConvertTo
        /// never touches any of them.
        /// </summary>
        public GeneralSection()
        {
            // Calcestruzzo
            ConcreteDiameter = new PhysicalLength(0.6);
            ConcreteSpacing = new PhysicalLength(0.6);
            ConcreteThickness = new PhysicalLength(0.6);
            ConcreteFrontThickness = new PhysicalLength(0.8);
            ConcreteTSpacing = new PhysicalLength(2.5);
            ConcreteWebLength = new PhysicalLength(1.7);
            ConcreteWebThickness = new PhysicalLength(0.8);

            SteelODiameter = new PhysicalLength();
            SteelOThickness = new PhysicalLength();
            SteelSpacing = new PhysicalLength();
            ConcreteEffectivenessForStiffness = new PhysicalPure(1);
            DeadLoad = new PhysicalLoad(5);
            EquivalentThickness = new PhysicalLength();
            // ----Calcestruzzo
            SectionType = WallSectionTypeEnum.SOLID_OR_PILES;
            // Both reducing factors start at 1, but the copy constructor turns a null source
            // factor into a freshly constructed PhysicalPure rather than 1.
            ReducingFactorForStiffness = new PhysicalPure(1);
            ReducingFactorForStrength = new PhysicalPure(1);
            IsAvailableForRaker = false;
            IsAvailableForSlab = false;
            IsAvailableForWallElement = false;
            IsAvailableForTruss = false;

            IsCombinedSheetPile = true;
            
            // Acciaio
            SteelS = new PhysicalLength();
            SteelAl = new PhysicalLength();
            SteelIb = new PhysicalMomentOfInertia();
            SteelLambda1 = new PhysicalPure();

        }

        /// <summary>
        /// Runs the defaults first and then sets the id, so the section keeps its default M_KN_S_K
        /// values with no unit conversion.
        /// </summary>
        public GeneralSection(int id) 
            : this()
        {
            Id = id;
        }

        /// <summary>
        /// Builds an independent duplicate of section under a new id. section must not be null,
        /// since section.Name is read directly. The name gets a suffix, so "Wall A" becomes "Wall
        /// A_New". Each Physical* quantity is rebuilt from its Value, so later edits to one
        /// section's quantity objects do not reach the other, and a null source quantity becomes a
        /// freshly constructed one instead of staying null. Materials, SteelSection,
        /// SheetPileProfile and CustomMaterial are assigned directly rather than rebuilt. IsVisible
        /// and ShowVisible are not carried over.
        /// </summary>
        public GeneralSection(int id, GeneralSection section) : this()
        {
            Id = id;
            Name = section.Name + "_New";
            SectionType = section.SectionType;
            ConcreteMaterial = section.ConcreteMaterial;
            SteelRebarMaterial = section.SteelRebarMaterial;
            SteelMaterial = section.SteelMaterial;
            ConcreteSectionType = section.ConcreteSectionType;
            ConcreteThickness = section.ConcreteThickness != null ? new PhysicalLength(section.ConcreteThickness.Value) : new PhysicalLength();
            ConcreteDiameter = section.ConcreteDiameter != null ? new PhysicalLength(section.ConcreteDiameter.Value) : new PhysicalLength();
            ConcreteSpacing = section.ConcreteSpacing != null ? new PhysicalLength(section.ConcreteSpacing.Value) : new PhysicalLength();
            ConcreteTSpacing = section.ConcreteTSpacing != null ? new PhysicalLength(section.ConcreteTSpacing.Value) : new PhysicalLength();
            ConcreteFrontThickness = section.ConcreteFrontThickness != null ? new PhysicalLength(section.ConcreteFrontThickness.Value) : new PhysicalLength();
            ConcreteWebLength = section.ConcreteWebLength != null ? new PhysicalLength(section.ConcreteWebLength.Value) : new PhysicalLength();
            ConcreteWebThickness = section.ConcreteWebThickness != null ? new PhysicalLength(section.ConcreteWebThickness.Value) : new PhysicalLength();
            ConcreteEffectivenessForStiffness = section.ConcreteEffectivenessForStiffness != null ? new PhysicalPure(section.ConcreteEffectivenessForStiffness.Value) : new PhysicalPure();

            SteelSectionType = section.SteelSectionType;
            SteelSection = section.SteelSection;
            CustomInertia = section.CustomInertia != null ? new PhysicalMomentOfInertiaPerUnit(section.CustomInertia.Value) : new PhysicalMomentOfInertiaPerUnit();
            CustomArea = section.CustomArea != null ? new PhysicalAreaPerUnit(section.CustomArea.Value) : new PhysicalAreaPerUnit();
            CustomMaterial = section.CustomMaterial;
            SteelSpacing = section.SteelSpacing != null ? new PhysicalLength(section.SteelSpacing.Value) : new PhysicalLength();
            SteelODiameter = section.SteelODiameter != null ? new PhysicalLength(section.SteelODiameter.Value) : new PhysicalLength();
            SteelOThickness = section.SteelOThickness != null ? new PhysicalLength(section.SteelOThickness.Value) : new PhysicalLength();
            SteelS = section.SteelS != null ? new PhysicalLength(section.SteelS.Value) : new PhysicalLength();
            SteelAl = section.SteelAl != null ? new PhysicalLength(section.SteelAl.Value) : new PhysicalLength();
            SteelIb = section.SteelIb != null ? new PhysicalMomentOfInertia(section.SteelIb.Value) : new PhysicalMomentOfInertia();
            SteelLambda1 = section.SteelLambda1 != null ? new PhysicalPure(section.SteelLambda1.Value) : new PhysicalPure();

            // LaggingThickness is null after the default constructor, so a source built that way
            // gives the copy a freshly constructed thickness.
            HasLagging = section.HasLagging;
            LaggingThickness = section.LaggingThickness != null ? new PhysicalLength(section.LaggingThickness.Value) : new PhysicalLength();
            LaggingMaterialType = section.LaggingMaterialType;
            LaggingConcreteMaterial = section.LaggingConcreteMaterial;
            LaggingWoodMaterial = section.LaggingWoodMaterial;
            LaggingPlacement = section.LaggingPlacement;

            IsAvailableForRaker = section.IsAvailableForRaker;
            IsAvailableForSlab = section.IsAvailableForSlab;
            IsAvailableForWallElement = section.IsAvailableForWallElement;
            IsAvailableForTruss = section.IsAvailableForTruss;

            IsSheetPile = section.IsSheetPile;
            SheetPileProfile = section.SheetPileProfile;

            ReducingFactorForStiffness = section.ReducingFactorForStiffness != null ? new PhysicalPure(section.ReducingFactorForStiffness.Value) : new PhysicalPure();
            ReducingFactorForStrength = section.ReducingFactorForStrength != null ? new PhysicalPure(section.ReducingFactorForStrength.Value) : new PhysicalPure();

            // WeightPerUnit, Permeable and IsCombinedSheetPile are not copied; the copy keeps the
            // constructor defaults for them.
            EquivalentThickness = section.EquivalentThickness != null ? new PhysicalLength(section.EquivalentThickness.Value) : new PhysicalLength();
            DeadLoad = section.DeadLoad != null ? new PhysicalLoad(section.DeadLoad.Value) : new PhysicalLoad();
            
        }

        /// <summary>
        /// Builds the default values and converts them from M_KN_S_K into uom. With M_KN_S_K
        /// itself, the defaults are kept unchanged.
        /// </summary>
        public GeneralSection(UomSystemEnum uom) : this()
        {
            ConvertTo(uom);
        }

        public GeneralSection(int id, UomSystemEnum uom) : this()
        {
            Id = id;
            this.ConvertTo(uom);
        }

        /// <summary>
        /// Replaces each converted property with a new object holding the value converted from
        /// M_KN_S_K to uom. The source system is fixed, so the current values must be M_KN_S_K
        /// values, as the constructor defaults are.
        /// </summary>
        public void ConvertTo(UomSystemEnum uom)
        {
            // When the target is the base system there is nothing to convert, and the existing
            // objects are kept.
            if (uom == UomSystemEnum.M_KN_S_K)
                return;

            // Only lengths, the steel inertia and DeadLoad are converted; custom inertia and area,
            // lagging thickness and the pure factors keep their M_KN_S_K values.
            DeadLoad = new PhysicalLoad(UomSystem.Convert(DeadLoad, UomSystemEnum.M_KN_S_K, uom));
            ConcreteDiameter = new PhysicalLength(UomSystem.Convert(ConcreteDiameter, UomSystemEnum.M_KN_S_K, uom));
            ConcreteSpacing = new PhysicalLength(UomSystem.Convert(ConcreteSpacing, UomSystemEnum.M_KN_S_K, uom));
            ConcreteThickness = new PhysicalLength(UomSystem.Convert(ConcreteThickness, UomSystemEnum.M_KN_S_K, uom));
            ConcreteFrontThickness = new PhysicalLength(UomSystem.Convert(ConcreteFrontThickness, UomSystemEnum.M_KN_S_K, uom));
            ConcreteTSpacing = new PhysicalLength(UomSystem.Convert(ConcreteTSpacing, UomSystemEnum.M_KN_S_K, uom));
            ConcreteWebLength = new PhysicalLength(UomSystem.Convert(ConcreteWebLength, UomSystemEnum.M_KN_S_K, uom));
            ConcreteWebThickness = new PhysicalLength(UomSystem.Convert(ConcreteWebThickness, UomSystemEnum.M_KN_S_K, uom));
            SteelODiameter = new PhysicalLength(UomSystem.Convert(SteelODiameter, UomSystemEnum.M_KN_S_K, uom));
            SteelOThickness = new PhysicalLength(UomSystem.Convert(SteelOThickness, UomSystemEnum.M_KN_S_K, uom));
            SteelSpacing = new PhysicalLength(UomSystem.Convert(SteelSpacing, UomSystemEnum.M_KN_S_K, uom));
            EquivalentThickness = new PhysicalLength(UomSystem.Convert(EquivalentThickness, UomSystemEnum.M_KN_S_K, uom));
            SteelS = new PhysicalLength(UomSystem.Convert(SteelS, UomSystemEnum.M_KN_S_K, uom));
            SteelAl = new PhysicalLength(UomSystem.Convert(SteelAl, UomSystemEnum.M_KN_S_K, uom));
            SteelIb = new PhysicalMomentOfInertia(UomSystem.Convert(SteelIb, UomSystemEnum.M_KN_S_K, uom));
        }
        
        #endregion

        #region Properties

        public string Name { get; set; }
        public bool IsAvailableForWallElement { get; set; }
        public bool IsAvailableForSlab { get; set; }
        public bool IsAvailableForRaker { get; set; }
        public bool IsAvailableForTruss { get; set; }
        public WallSectionTypeEnum SectionType { get; set; }

        public BaseMaterial CustomMaterial {get; set;}
        public PhysicalMomentOfInertiaPerUnit CustomInertia { get; set; }
        public PhysicalAreaPerUnit CustomArea { get; set; }
        public bool IsSheetPile { get; set; }
        public SheetPileSection SheetPileProfile { get; set; }
        public PhysicalPure ReducingFactorForStrength { get; set; }
        public PhysicalPure ReducingFactorForStiffness { get; set; }
        public bool IsCombinedSheetPile { get; set; }

        #region Concrete
        public ConcreteSectionTypeEnum ConcreteSectionType { get; set; }
        public PhysicalLength ConcreteThickness { get; set; }
        public PhysicalLength ConcreteDiameter { get; set; }
        public PhysicalLength ConcreteSpacing { get; set; }
        //This parameter is used to reduce stiffness with cracked cross section situation, usually is 50% in account (0.5).
        public PhysicalPure ConcreteEffectivenessForStiffness { get; set; }
        //added for TWall Concrete Section Type
        public PhysicalLength ConcreteTSpacing { get; set; }
        public PhysicalLength ConcreteFrontThickness { get; set; }
        public PhysicalLength ConcreteWebLength { get; set; }
        public PhysicalLength ConcreteWebThickness { get; set; }
        #endregion
        #region Steel
        public SteelSectionTypeEnum SteelSectionType { get; set; }
        public BeamSection SteelSection { get; set; }
        public PhysicalLength SteelSpacing { get; set; }
        public PhysicalLength SteelODiameter { get; set; }
        public PhysicalLength SteelOThickness { get; set; }
        public PhysicalLength SteelS { get; set; }
        public PhysicalLength SteelAl { get; set; }
        /// <summary>
        /// Fixed at 2 for each instance: there is no setter, and neither the constructors nor
        /// ConvertTo change it.
        /// </summary>
        private PhysicalPure _SteelNpl = new PhysicalPure(2);
        public PhysicalPure SteelNpl { get { return _SteelNpl; } }
        public PhysicalMomentOfInertia SteelIb { get; set; }
        public PhysicalPure SteelLambda1 { get; set; }
        #endregion
        #region Lagging
        public bool HasLagging { get; set; }
        public PhysicalLength LaggingThickness { get; set; }
        public LaggingMaterialTypeEnum LaggingMaterialType { get; set; }
        public ConcreteMaterial LaggingConcreteMaterial { get; set; }
        public WoodMaterial LaggingWoodMaterial { get; set; }
        public LaggingPlacementTypeEnum LaggingPlacement { get; set; }
        #endregion
        public ConcreteMaterial ConcreteMaterial { get; set; }
        public SteelRebarMaterial SteelRebarMaterial { get; set; }
        public SteelMaterial SteelMaterial { get; set; }
        public PhysicalLength EquivalentThickness { get; set; }
        public PhysicalMassDensity WeightPerUnit { get; set; }
        public PhysicalLoad DeadLoad { get; set; }
        public bool? Permeable { get; set; }

        /// <summary>
        /// Static, so this one flag is shared by all sections in the process rather than stored per
        /// section. XmlIgnore keeps XmlSerializer from reading or writing it with a section.
        /// </summary>
        private static bool _PermeableWarningDisplayed;
        [XmlIgnore]
        public static bool PermeableWarningDisplayed
        {
            get
            {
                return _PermeableWarningDisplayed;
            }
            set
            {
                _PermeableWarningDisplayed = value;
            }
        }
        #endregion

        #region Visible and Show
        private MyBool _isVisible;
        /// <summary>
        /// The getter never returns null. A missing value, including one set to null through the
        /// setter, is replaced by a new MyBool(true) on the next read, so sections are visible by
        /// default.
        /// </summary>
        public MyBool IsVisible
        {
            get
            {
                if (_isVisible == null)
                {
                    _isVisible = new MyBool(true);
                }
                return _isVisible;
            }
            set
            {
                _isVisible = value;
            }
        }
        //Necessary to hide elements.
        private bool? _showVisible = null;
        /// <summary>
        /// A null backing value means no choice has been made yet. The first read copies
        /// Show.ShowVisible and keeps it, so later changes to Show do not reach this section.
        /// Setting null makes the next read take Show's current value again.
        /// </summary>
        public bool? ShowVisible
        {
            get
            {
                if (!_showVisible.HasValue)
                    _showVisible = Show.ShowVisible;
                return _showVisible;
            }
            set
            {
                _showVisible = value;
            }
        }
        #endregion

        /// <summary>
        /// Called after deserialization by formatters that honour IDeserializationCallback. It
        /// overwrites whatever ShowVisible value was restored with Show.ShowVisible, so a loaded
        /// section follows the current global display setting.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            this._showVisible = Show.ShowVisible;
        }
    }
}
