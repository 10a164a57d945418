/*
 * Seeds the project with ready-made wall sections in three families: four solid panels, five bored
 * concrete piles and eleven Berlin piles built around a circular steel tube. Each section is built
 * the same way. It gets a new GUID and the project's unit set, takes material references from the
 * project's material lists when those lists are non-empty, and has every length given in metres
 * under M_KN_S_K and converted into Environment.CurrentUomSystem. The section service then
 * computes the equivalent thickness from the finished section, and the section is appended to
 * _project.GeneralSectionList.
 */
using ParatiePlus.Util;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Linq;
using System.Windows.Media.Media3D;
using Environment = ParatiePlusModel.Model.Environment;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class MainModelService : IMainModelService
    {
        /// <summary>
        /// Appends 20 sections per call and does not check for names already in the list, so a
        /// second call adds a second set with fresh GUIDs.
        /// </summary>
        public void CreateDefaultSelectedGeneralSectionsForWalls()
        {
            // 创建Solid 60cm, Solid 80cm, Solid 100cm and Solid 120cm
            string[] sectionNames = { "Solid 60cm", "Solid 80cm", "Solid 100cm", "Solid 120cm" };
            // Diameter and thickness both take this value, and index i pairs with sectionNames[i],
            // so 0.8 goes with "Solid 80cm".
            double[] rcConcreteDiameter = { 0.6, 0.8, 1.0, 1.2 };
            // The bound 4 is fixed and must equal the length of both arrays above; a shorter array
            // throws IndexOutOfRangeException, and a longer one leaves its extra entries unused.
            for (int i = 0; i < 4; i++)
            {
                // Solid panels use the same SOLID_OR_PILES type and Solid concrete shape as the
                // pile families below; only the values set afterwards tell them apart.
                GeneralSection generalSection = new GeneralSection(GuidGenerator.GenerateNewGuid(), _project.ProjectUom)
                {
                    Name = sectionNames[i],
                    SectionType = WallSectionTypeEnum.SOLID_OR_PILES,
                    ConcreteSectionType = ConcreteSectionTypeEnum.Solid
                };
                // With a null or empty list, ConcreteMaterial keeps whatever the constructor set;
                // otherwise the first entry is always chosen.
                if (_project.ConcreteMaterialList != null && _project.ConcreteMaterialList.Count > 0)
                {
                    generalSection.ConcreteMaterial = _project.ConcreteMaterialList[0];
                }
                // These panels use no steel profile, so the type is None and the profile reference
                // is cleared.
                generalSection.SteelSectionType = SteelSectionTypeEnum.None;
                generalSection.SteelSection = null;
                if (_project.SteelMaterialList != null && _project.SteelMaterialList.Count > 0)
                {
                    generalSection.SteelMaterial = _project.SteelMaterialList[0];
                }
                // Cleared first so that a null or empty rebar list leaves an explicit null rather
                // than a constructor default.
                generalSection.SteelRebarMaterial = null;
                if (_project.SteelRebarMaterialList != null && _project.SteelRebarMaterialList.Count > 0)
                {
                    generalSection.SteelRebarMaterial = _project.SteelRebarMaterialList[0];
                }
                generalSection.HasLagging = false;
                generalSection.LaggingThickness = new PhysicalLength(0.0);
                // Calculate value separately to avoid accumulated errors
                generalSection.ConcreteDiameter = new PhysicalLength(UomSystem.Convert(new PhysicalLength(rcConcreteDiameter[i]), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
                // Concrete and steel spacing are both fixed at 1 m for every panel size, unlike
                // the pile families, where spacing varies by index.
                generalSection.ConcreteSpacing = new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
                generalSection.SteelSpacing = new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);

                // Thickness repeats the diameter value, so "Solid 100cm" gets 1.0 m in both
                // fields.
                generalSection.ConcreteThickness = new PhysicalLength(UomSystem.Convert(new PhysicalLength(rcConcreteDiameter[i]), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
                // The four T-shape values (front thickness 0.8 m, T spacing 2.5 m, web length 1.7
                // m, web thickness 0.8 m) are the same for all four panels; the pile loops set
                // them to zero.
                generalSection.ConcreteFrontThickness = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.8), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
                generalSection.ConcreteTSpacing = new PhysicalLength(UomSystem.Convert(new PhysicalLength(2.5), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
                generalSection.ConcreteWebLength = new PhysicalLength(UomSystem.Convert(new PhysicalLength(1.7), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
                generalSection.ConcreteWebThickness = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.8), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);

                // Solid panels are the only family here offered for slabs; both pile families set
                // IsAvailableForSlab to false.
                generalSection.IsAvailableForRaker = false;
                generalSection.IsAvailableForSlab = true;
                generalSection.IsAvailableForWallElement = true;
                generalSection.IsAvailableForTruss = false;
                generalSection.IsCombinedSheetPile = false;
                // Must come after every dimension and material assignment above, because the
                // service receives the section as populated at this point.
                generalSection.EquivalentThickness = ServiceLocator.SectionService.CalculateEquivalentThickness(generalSection);
                _project.GeneralSectionList.Add(generalSection);
            }
            // 创建 RC灌注桩：ø500mm @70cm, ø600mm @80cm, ø800mm @1m, ø1000mm @1.2m, ø1200mm @1.4m
            string[] sectionNames1 = { "ø500mm @70cm", "ø600mm @80cm", "ø800mm @1m", "ø1000mm @1.2m", "ø1200mm @1.4m" };
            // Pile diameters in metres; index 2 (0.8) pairs with "ø800mm @1m" and with spacing 1.0
            // at the same index in the next array.
            double[] rcConcreteDiameter1 = { 0.5, 0.6, 0.8, 1.0, 1.2 };
            double[] rcConcreteSpacing1 = { 0.7, 0.8, 1.0, 1.2, 1.4 };
            // The bound 5 must match all three pile arrays, which are kept in parallel by index.
            for (int i = 0; i < 5; i++)
            {
                // Unlike the solid panels, bored piles are marked Permeable.
                GeneralSection generalSection = new GeneralSection(GuidGenerator.GenerateNewGuid(), _project.ProjectUom)
                {
                    Name = sectionNames1[i],
                    SectionType = WallSectionTypeEnum.SOLID_OR_PILES,
                    ConcreteSectionType = ConcreteSectionTypeEnum.Solid,
                    Permeable = true
                };
                if (_project.ConcreteMaterialList != null && _project.ConcreteMaterialList.Count > 0)
                {
                    generalSection.ConcreteMaterial = _project.ConcreteMaterialList[0];
                }
                // SteelMaterial is never assigned in this loop, so piles keep the constructor's
                // steel material even when the project list has entries.
                generalSection.SteelSectionType = SteelSectionTypeEnum.None;
                generalSection.SteelSection = null;
                generalSection.SteelRebarMaterial = null;
                if (_project.SteelRebarMaterialList != null && _project.SteelRebarMaterialList.Count > 0)
                {
                    generalSection.SteelRebarMaterial = _project.SteelRebarMaterialList[0];
                }
                generalSection.HasLagging = false;
                generalSection.LaggingThickness = new PhysicalLength(0.0);
                // Calculate value separately to avoid accumulated errors
                generalSection.ConcreteDiameter = new PhysicalLength(UomSystem.Convert(new PhysicalLength(rcConcreteDiameter1[i]), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
                // The per-index spacing goes into both ConcreteSpacing and SteelSpacing, so
                // "ø1200mm @1.4m" gets a 1.2 m diameter at 1.4 m spacing.
                generalSection.ConcreteSpacing = new PhysicalLength(UomSystem.Convert(new PhysicalLength(rcConcreteSpacing1[i]), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
                generalSection.SteelSpacing = new PhysicalLength(UomSystem.Convert(new PhysicalLength(rcConcreteSpacing1[i]), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);

                // Concrete thickness is 1 m for every pile size, whatever the diameter, and the
                // T-shape fields that follow are zero.
                generalSection.ConcreteThickness = new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
                generalSection.ConcreteFrontThickness = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.0), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
                generalSection.ConcreteTSpacing = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.0), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
                generalSection.ConcreteWebLength = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.0), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
                generalSection.ConcreteWebThickness = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.0), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);

                generalSection.IsAvailableForRaker = false;
                generalSection.IsAvailableForSlab = false;
                generalSection.IsAvailableForWallElement = true;
                generalSection.IsAvailableForTruss = false;
                generalSection.IsCombinedSheetPile = false;
                generalSection.EquivalentThickness = ServiceLocator.SectionService.CalculateEquivalentThickness(generalSection);
                _project.GeneralSectionList.Add(generalSection);
            }
            // 创建Berlin桩'Berlin ø193*12 @50cm', 'Berlin ø193*10 @50cm', 'Berlin ø193*8 @50cm', 'Berlin ø168*12 @40cm', 'Berlin ø168*10 @40cm', 'Berlin ø168*8 @40cm', 'Berlin ø139*12 @40cm', 'Berlin ø139*10 @40cm', 'Berlin ø139*8 @40cm', 'Berlin ø101*8 @30cm', 'Berlin ø88.9*6.3 @30cm'
            string[] sectionNames2 = { "Berlin ø193*12 @50cm","Berlin ø193*10 @50cm", "Berlin ø193*8 @50cm",  "Berlin ø168*12 @40cm", "Berlin ø168*10 @40cm", "Berlin ø168*8 @40cm","Berlin ø139*12 @40cm", "Berlin ø139*10 @40cm", "Berlin ø139*8 @40cm", "Berlin ø101*8 @30cm","Berlin ø88.9*6.3 @30cm" };
            // Concrete diameters of the grout column around each tube; several tube sizes share
            // one value, such as 0.28 m for all three ø193 entries.
            double[] rcConcreteDiameter2 = { 0.28,0.28,0.28,0.24,0.24,0.24,0.20,0.20,0.20,0.18,0.16 };
            double[] rcConcreteSpacing2 = { 0.5, 0.5,0.5,0.4,0.4,0.4,0.4,0.4,0.4,0.3,0.3  };
            // Tube outer diameters in metres, which the names round, so "ø193" is 0.1937 m. Paired
            // with the wall thickness array, index 0 is a 0.1937 m tube with a 0.012 m wall at 0.5
            // m spacing.
            double[] steelODiameter2 ={ 0.1937,0.1937,0.1937,0.1683,0.1683,0.1683,0.1397,0.1397,0.1397,0.1016,0.0889 };
            double[] steelOThickness2 ={ 0.012, 0.010, 0.008, 0.012, 0.010, 0.008, 0.012, 0.010, 0.008, 0.008,0.0063  };
            // The bound 11 must match all five Berlin arrays, which are kept in parallel by index.
            for (int i = 0; i < 11; i++)
            {
                GeneralSection generalSection = new GeneralSection(GuidGenerator.GenerateNewGuid(), _project.ProjectUom)
                {
                    Name = sectionNames2[i],
                    SectionType = WallSectionTypeEnum.SOLID_OR_PILES,
                    ConcreteSectionType = ConcreteSectionTypeEnum.Solid,
                    Permeable = true
                };
                if (_project.ConcreteMaterialList != null && _project.ConcreteMaterialList.Count > 0)
                {
                    generalSection.ConcreteMaterial = _project.ConcreteMaterialList[0];
                }
                // Type O describes the steel as a circular tube through SteelODiameter and
                // SteelOThickness instead of a SteelSection object, which stays null.
                generalSection.SteelSectionType = SteelSectionTypeEnum.O;
                generalSection.SteelSection = null;
                // Calculate value separately to avoid accumulated errors
                generalSection.SteelODiameter = new PhysicalLength(UomSystem.Convert(new PhysicalLength(steelODiameter2[i]), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
                generalSection.SteelOThickness = new PhysicalLength(UomSystem.Convert(new PhysicalLength(steelOThickness2[i]), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);

                // Set SteelMaterial
                if(_project.SteelMaterialList != null && _project.SteelMaterialList.Count > 0)
                {
                    // The first steel material serves as the fallback when no name matches below.
                    generalSection.SteelMaterial = _project.SteelMaterialList[0];
                    // Takes the first material whose Name contains "355" and stops. With several
                    // matches the earliest in list order wins; with none, the first entry assigned
                    // above remains.
                    foreach(var steelMaterial in _project.SteelMaterialList)
                    {
                        if(steelMaterial.Name.Contains("355"))
                        {
                            generalSection.SteelMaterial = steelMaterial;
                            break;
                        }
                    }
                }
                generalSection.SteelRebarMaterial = null;
                if (_project.SteelRebarMaterialList != null && _project.SteelRebarMaterialList.Count > 0)
                {
                    generalSection.SteelRebarMaterial = _project.SteelRebarMaterialList[0];
                }
                generalSection.HasLagging = false;
                generalSection.LaggingThickness = new PhysicalLength(0.0);
                // Calculate value separately to avoid accumulated errors
                generalSection.ConcreteDiameter = new PhysicalLength(UomSystem.Convert(new PhysicalLength(rcConcreteDiameter2[i]), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
                generalSection.ConcreteSpacing = new PhysicalLength(UomSystem.Convert(new PhysicalLength(rcConcreteSpacing2[i]), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
                generalSection.SteelSpacing = new PhysicalLength(UomSystem.Convert(new PhysicalLength(rcConcreteSpacing2[i]), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);

                // As with the solid panels, thickness repeats the concrete diameter, which is 0.28
                // m for index 0.
                generalSection.ConcreteThickness = new PhysicalLength(UomSystem.Convert(new PhysicalLength(rcConcreteDiameter2[i]), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
                generalSection.ConcreteFrontThickness = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.0), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
                generalSection.ConcreteTSpacing = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.0), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
                generalSection.ConcreteWebLength = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.0), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
                generalSection.ConcreteWebThickness = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.0), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);

                // Like bored piles, Berlin piles are offered only for wall elements, with the
                // raker, slab and truss flags all false.
                generalSection.IsAvailableForRaker = false;
                generalSection.IsAvailableForSlab = false;
                generalSection.IsAvailableForWallElement = true;
                generalSection.IsAvailableForTruss = false;
                generalSection.IsCombinedSheetPile = false;
                // Computed last again, after the tube dimensions and steel material are set, so
                // the tube data is on the section when the service is called.
                generalSection.EquivalentThickness = ServiceLocator.SectionService.CalculateEquivalentThickness(generalSection);
                _project.GeneralSectionList.Add(generalSection);
            }
        }
    }
}
