/*
 * Builds the default general sections that seed a project's section list, and gives lookups over
 * its combined wall sections and walls. The three default-creation methods each build
 * GeneralSection objects from fixed metre values converted into a unit system, attach the first
 * available material and append them to _project.GeneralSectionList. The strut method also
 * generates a range of circular steel tube sections from three index-aligned tables. Wall queries
 * collect the left and right walls of each design section, and the id lookup, modification and
 * extension methods all work through that collection. Changes are written into the shared _project
 * and then broadcast as an Event through WeakReferenceMessenger; most methods read _project
 * without a null check, so a project must be loaded first.
 */
using log4net;
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.Event;
using ParatiePlus.Service.Core;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class MainModelService : IMainModelService
    {
        #region DEFAULT SECTION GENERATION METHODS

        // 2023-11-23 - Gestione dei tubolari
        public void CreateDefaultStrutSection()
        {
            //2023-08-25 - Lettura dal MainModelService dei materiali
            List<ConcreteMaterial> listConcrete = GetConcreteMaterials();
            GetSteelMaterials();

            //2023-08-25 - Creazione e assegnazione di sezioni di default per i puntoni
            var newStrutSection1 = new GeneralSection(GuidGenerator.GenerateNewGuid(), _project.ProjectUom);
            // Nothing checks the list for existing entries, so calling this method again appends
            // another full set with the same names and new Guids.
            newStrutSection1.Name = "Strut Section 1";
            newStrutSection1.SectionType = WallSectionTypeEnum.SOLID_OR_PILES;
            newStrutSection1.ConcreteSectionType = ConcreteSectionTypeEnum.Tangent;
            // 0.600 is read as metres in M_KN_S_K and converted into the project's unit system;
            // only the numeric Value of the result is kept and wrapped in a fresh PhysicalLength.
            newStrutSection1.ConcreteDiameter = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.600), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            newStrutSection1.ConcreteSpacing = new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            // These flags offer the section to truss and raker members and hide it from slab and
            // wall-element selection.
            newStrutSection1.IsAvailableForTruss = true;
            newStrutSection1.IsAvailableForRaker = true;
            newStrutSection1.IsAvailableForSlab = false;
            newStrutSection1.IsAvailableForWallElement = false;

            // With no concrete material the section keeps whatever ConcreteMaterial its
            // constructor gave it; otherwise it always takes the first entry of the list.
            if (listConcrete != null && listConcrete.Count > 0)
            {
                newStrutSection1.ConcreteMaterial = listConcrete[0];
            }

            // Add new default section to the list
            _project.GeneralSectionList.Add(newStrutSection1);

            // Same setup as the first strut section except for the 0.500 m diameter.
            var newStrutSection2 = new GeneralSection(GuidGenerator.GenerateNewGuid(), _project.ProjectUom);
            newStrutSection2.Name = "Strut Section 2";
            newStrutSection2.SectionType = WallSectionTypeEnum.SOLID_OR_PILES;
            newStrutSection2.ConcreteSectionType = ConcreteSectionTypeEnum.Tangent;
            newStrutSection2.ConcreteDiameter = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.500), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            newStrutSection2.ConcreteSpacing = new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            newStrutSection2.IsAvailableForTruss = true;
            newStrutSection2.IsAvailableForRaker = true;
            newStrutSection2.IsAvailableForSlab = false;
            newStrutSection2.IsAvailableForWallElement = false;
            newStrutSection2.IsCombinedSheetPile = false;
            if (listConcrete != null && listConcrete.Count > 0)
            {
                newStrutSection2.ConcreteMaterial = listConcrete[0];
            }

            // Add 2° new default section to the list
            _project.GeneralSectionList.Add(newStrutSection2);

            // 2023-11-27 - Creazioni sezioni default per i tubi
            var unitsNamesTub = new List<string>
            {
                "CHS101.6*4","CHS101.6*5","CHS101.6*6","CHS101.6*6.3","CHS101.6*8","CHS101.6*10","CHS114.3*4","CHS114.3*5","CHS114.3*6","CHS114.3*6.3","CHS114.3*8","CHS114.3*10","CHS139.7*5","CHS139.7*6",
                "CHS139.7*6.3","CHS139.7*8","CHS139.7*10","CHS139.7*12","CHS139.7*12.5","CHS168.3*5","CHS168.3*6","CHS168.3*6.3","CHS168.3*8","CHS168.3*10","CHS168.3*12","CHS168.3*12.5","CHS177.8*5",
                "CHS177.8*6","CHS177.8*6.3","CHS177.8*8","CHS177.8*10","CHS177.8*12","CHS177.8*12.5","CHS193.7*6","CHS193.7*6.3","CHS193.7*8","CHS193.7*10","CHS193.7*12","CHS193.7*12.5","CHS193.7*16",
                "CHS219.1*6","CHS219.1*6.3","CHS219.1*8","CHS219.1*10","CHS219.1*12","CHS219.1*12.5","CHS219.1*16","CHS219.1*20","CHS244.5*6.3","CHS244.5*8","CHS244.5*10","CHS244.5*12","CHS244.5*12.5",
                "CHS244.5*16","CHS244.5*20","CHS244.5*25","CHS273*6.3","CHS273*8","CHS273*10","CHS273*12","CHS273*12.5","CHS273*16","CHS273*20","CHS273*25","CHS323.9*8","CHS323.9*10","CHS323.9*12",
                "CHS323.9*12.5","CHS323.9*16","CHS323.9*20","CHS323.9*25","CHS355.6*8","CHS355.6*10","CHS355.6*12","CHS355.6*12.5","CHS355.6*16","CHS355.6*20","CHS355.6*25","CHS406.4*8","CHS406.4*10",
                "CHS406.4*12","CHS406.4*12.5","CHS406.4*16","CHS406.4*20","CHS406.4*25","CHS406.4*30","CHS406.4*40","CHS457*8","CHS457*10","CHS457*12","CHS457*12.5","CHS457*16","CHS457*20",
                "CHS457*25","CHS457*30","CHS457*40","CHS508*10","CHS508*12","CHS508*12.5","CHS508*16","CHS508*20","CHS508*25","CHS508*30","CHS508*40","CHS508*50","CHS610*10","CHS610*12","CHS610*12.5",
                "CHS610*16","CHS610*20","CHS610*25","CHS610*30","CHS610*40","CHS610*50","CHS711*12","CHS711*12.5","CHS711*16","CHS711*20","CHS711*25","CHS711*30","CHS711*40"
            };

            // Outer diameters in millimetres, one for each name in unitsNamesTub at the same
            // index.
            var unitsODiameterTub = new double[]
            {
                101.6, 101.6, 101.6, 101.6, 101.6, 101.6, 114.3, 114.3, 114.3, 114.3, 114.3, 114.3, 139.7, 139.7, 139.7, 139.7, 139.7, 139.7,
                139.7, 168.3, 168.3, 168.3, 168.3, 168.3, 168.3, 168.3, 177.8, 177.8, 177.8, 177.8, 177.8, 177.8, 177.8, 193.7, 193.7, 193.7, 193.7, 193.7, 193.7,
                193.7, 219.1, 219.1, 219.1, 219.1, 219.1, 219.1, 219.1, 219.1, 244.5, 244.5, 244.5, 244.5, 244.5, 244.5, 244.5, 244.5, 273, 273, 273, 273, 273, 273,
                273, 273, 323.9, 323.9, 323.9, 323.9, 323.9, 323.9, 323.9, 355.6, 355.6, 355.6, 355.6, 355.6, 355.6, 355.6, 406.4, 406.4, 406.4, 406.4, 406.4, 406.4,
                406.4, 406.4, 406.4, 457, 457, 457, 457, 457, 457, 457, 457, 457, 508, 508, 508, 508, 508, 508, 508, 508, 508, 610, 610, 610, 610, 610, 610, 610,
                610, 610, 711, 711, 711, 711, 711, 711, 711
            };

            // Wall thicknesses in millimetres, index-aligned with the names and the diameters.
            var unitsOThicknessTub = new double[]
            {
                4, 5, 6, 6.3, 8, 10, 4, 5, 6, 6.3, 8, 10, 5, 6, 6.3, 8, 10, 12, 12.5, 5, 6, 6.3, 8, 10, 12, 12.5,
                5, 6, 6.3, 8, 10, 12, 12.5, 6, 6.3, 8, 10, 12, 12.5, 16, 6, 6.3, 8, 10, 12, 12.5, 16, 20, 6.3, 8, 10, 12, 12.5, 16, 20, 25, 6.3,
                8, 10, 12, 12.5, 16, 20, 25, 8, 10, 12, 12.5, 16, 20, 25, 8, 10, 12, 12.5, 16, 20, 25, 8, 10, 12, 12.5, 16, 20, 25, 30, 40, 8,
                10, 12, 12.5, 16, 20, 25, 30, 40, 10, 12, 12.5, 16, 20, 25, 30, 40, 50, 10, 12, 12.5, 16, 20, 25, 30, 40, 50, 12, 12.5, 16,
                20, 25, 30, 40
            };
            // The fixed bound 121 reads all three collections with the same i, so each must hold
            // at least 121 entries in matching order. Adding a tube means extending all three
            // tables and this bound together; if a table runs short, an out-of-range exception
            // stops the loop after the earlier sections have already been added to the project.
            for (int i = 0; i < 121; i++)
            {
                // Create new section
                var newGeneralSection = new GeneralSection(GuidGenerator.GenerateNewGuid(), _project.ProjectUom);
                // The name comes from the same index as the diameter and thickness, so the three
                // tables must stay aligned for each tube.
                newGeneralSection.Name = unitsNamesTub[i];
                newGeneralSection.SectionType = WallSectionTypeEnum.SOLID_OR_PILES;
                newGeneralSection.ConcreteSectionType = ConcreteSectionTypeEnum.Tangent;
                // Type O with no catalogue SteelSection attached, so the tube is described only by
                // the outer diameter and thickness set next.
                newGeneralSection.SteelSectionType = SteelSectionTypeEnum.O;
                newGeneralSection.SteelSection = null;
                // Millimetres are divided by 1000 to get metres before conversion into
                // Environment.CurrentUomSystem: index 0 gives 101.6 / 1000 = 0.1016 m.
                newGeneralSection.SteelODiameter = new PhysicalLength(UomSystem.Convert(new PhysicalLength(unitsODiameterTub[i] / 1000), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value);
                // Same scaling for thickness: index 0 gives 4 / 1000 = 0.004 m.
                newGeneralSection.SteelOThickness = new PhysicalLength(UomSystem.Convert(new PhysicalLength(unitsOThicknessTub[i] / 1000), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value);
                // The first steel material is the fallback; it is replaced only if the search
                // below finds a preferred one. With no steel materials the section keeps its
                // constructor default.
                if (_project.SteelMaterialList != null && _project.SteelMaterialList.Count > 0)
                {
                    newGeneralSection.SteelMaterial = _project.SteelMaterialList[0];
                    foreach (SteelMaterial material in _project.SteelMaterialList)
                    {
                        // The first material whose Name contains "275" wins and the search stops.
                        // If none matches, the first list entry set above stays. A material with a
                        // null Name would throw here.
                        if (material.Name.Contains("275"))
                        {
                            newGeneralSection.SteelMaterial = material;
                            break;
                        }
                    }
                }
                // Cleared first so that it stays null when the project has no rebar materials;
                // otherwise the first one is taken.
                newGeneralSection.SteelRebarMaterial = null;
                if (_project.SteelRebarMaterialList != null && _project.SteelRebarMaterialList.Count > 0)
                {
                    newGeneralSection.SteelRebarMaterial = _project.SteelRebarMaterialList[0];
                }
                // No lagging. All concrete dimensions below are set to zero, while both concrete
                // and steel spacing are 1 m.
                newGeneralSection.HasLagging = false;
                newGeneralSection.LaggingThickness = new PhysicalLength(0);
                newGeneralSection.ConcreteDiameter = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value);
                newGeneralSection.ConcreteSpacing = new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value);
                newGeneralSection.SteelSpacing = new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value);
                newGeneralSection.ConcreteThickness = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value);
                newGeneralSection.ConcreteFrontThickness = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value);
                newGeneralSection.ConcreteTSpacing = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value);
                newGeneralSection.ConcreteWebLength = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value);
                newGeneralSection.ConcreteWebThickness = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value);
                newGeneralSection.IsAvailableForRaker = true;
                newGeneralSection.IsAvailableForSlab = false;
                newGeneralSection.IsAvailableForWallElement = false;
                newGeneralSection.IsCombinedSheetPile = false;
                newGeneralSection.IsAvailableForTruss = true;

                // SectionService receives the finished section, so this call must stay after every
                // geometric and material assignment above.
                newGeneralSection.EquivalentThickness = ServiceLocator.SectionService.CalculateEquivalentThickness(newGeneralSection);

                // Add new general steel section
                _project.GeneralSectionList.Add(newGeneralSection);
            }
        }

        /// <summary>
        /// Appends two concrete raker sections with diameters of 0.600 m and 0.500 m, built like
        /// the two named strut sections but with no tube catalogue. Repeated calls add duplicates
        /// with the same names.
        /// </summary>
        public void CreateDefaultRakerSection()
        {
            //2023-08-25 - Lettura dal MainModelService dei materiali
            List<ConcreteMaterial> listConcrete = GetConcreteMaterials();
            GetSteelMaterials();

            //2023-08-25 - Creazione e assegnazione di sezioni di default per i puntoni inclinati
            var newRakerSection1 = new GeneralSection(GuidGenerator.GenerateNewGuid(), _project.ProjectUom);
            newRakerSection1.Name = "Raker Section 1";
            newRakerSection1.SectionType = WallSectionTypeEnum.SOLID_OR_PILES;
            newRakerSection1.ConcreteSectionType = ConcreteSectionTypeEnum.Tangent;
            // 0.600 m converted from M_KN_S_K into the project unit system, as for the strut
            // defaults.
            newRakerSection1.ConcreteDiameter = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.600), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            newRakerSection1.ConcreteSpacing = new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            newRakerSection1.IsAvailableForRaker = true;
            newRakerSection1.IsAvailableForTruss = true;
            newRakerSection1.IsAvailableForSlab = false;
            newRakerSection1.IsAvailableForWallElement = false;

            // Falls back to the constructor's material when no concrete exists; otherwise the
            // first concrete entry is used.
            if (listConcrete != null && listConcrete.Count > 0)
            {
                newRakerSection1.ConcreteMaterial = listConcrete[0];
            }

            // Add new default section to the list
            _project.GeneralSectionList.Add(newRakerSection1);

            var newRakerSection2 = new GeneralSection(GuidGenerator.GenerateNewGuid(), _project.ProjectUom);
            newRakerSection2.Name = "Raker Section 2";
            newRakerSection2.SectionType = WallSectionTypeEnum.SOLID_OR_PILES;
            newRakerSection2.ConcreteSectionType = ConcreteSectionTypeEnum.Tangent;
            // The second raker differs only in its 0.500 m diameter.
            newRakerSection2.ConcreteDiameter = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.500), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            newRakerSection2.ConcreteSpacing = new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            newRakerSection2.IsCombinedSheetPile = false;
            newRakerSection2.IsAvailableForTruss = true;
            newRakerSection2.IsAvailableForRaker = true;
            newRakerSection2.IsAvailableForSlab = false;
            newRakerSection2.IsAvailableForWallElement = false;
            if (listConcrete != null && listConcrete.Count > 0)
            {
                newRakerSection2.ConcreteMaterial = listConcrete[0];
            }

            // Add 2° new default section to the list
            _project.GeneralSectionList.Add(newRakerSection2);
        }

        //2023-08-29
        /// <summary>
        /// Method for default slab section creation
        /// </summary>
        public void CreateDefaultSlabSection()
        {
            GetSteelRebarMaterials();

            //2023-08-25 - Lettura dal MainModelService dei materiali
            List<ConcreteMaterial> listConcrete = GetConcreteMaterials();

            //2023-08-25 - Creazione di sezioni di default per i solai
            var newSlabSection1 = new GeneralSection(GuidGenerator.GenerateNewGuid(), _project.ProjectUom);
            newSlabSection1.Name = "Slab Section 1";
            newSlabSection1.SectionType = WallSectionTypeEnum.SOLID_OR_PILES;
            // Solid concrete sections are sized by ConcreteThickness rather than by a diameter:
            // 0.600 m here and 0.500 m for the second slab.
            newSlabSection1.ConcreteSectionType = ConcreteSectionTypeEnum.Solid;
            newSlabSection1.ConcreteThickness = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.600), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            newSlabSection1.ConcreteSpacing = new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            // These flags are the reverse of the strut defaults: slab and wall-element selection
            // sees these sections, truss and raker selection does not.
            newSlabSection1.IsAvailableForSlab = true;
            newSlabSection1.IsAvailableForTruss = false;
            newSlabSection1.IsAvailableForWallElement = true;
            newSlabSection1.IsAvailableForRaker = false;
            newSlabSection1.IsCombinedSheetPile = false;

            // As with the other defaults, the first concrete material is used, if there is one.
            if (listConcrete != null && listConcrete.Count > 0)
            {
                newSlabSection1.ConcreteMaterial = listConcrete[0];
            }

            // Add new default section to the list
            _project.GeneralSectionList.Add(newSlabSection1);

            var newSlabSection2 = new GeneralSection(GuidGenerator.GenerateNewGuid(), _project.ProjectUom);
            newSlabSection2.Name = "Slab Section 2";
            newSlabSection2.SectionType = WallSectionTypeEnum.SOLID_OR_PILES;
            newSlabSection2.ConcreteSectionType = ConcreteSectionTypeEnum.Solid;
            // Thickness 0.500 m, converted into the project's unit system.
            newSlabSection2.ConcreteThickness = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.500), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            newSlabSection2.ConcreteSpacing = new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            newSlabSection2.IsAvailableForSlab = true;
            newSlabSection2.IsAvailableForTruss = false;
            newSlabSection2.IsAvailableForWallElement = true;
            newSlabSection2.IsAvailableForRaker = false;
            newSlabSection2.IsCombinedSheetPile = false;
            if (listConcrete != null && listConcrete.Count > 0)
            {
                newSlabSection2.ConcreteMaterial = listConcrete[0];
            }

            // Add 2° new default section to the list
            _project.GeneralSectionList.Add(newSlabSection2);
        }
                
        #endregion CREATION DEFAULT SECTION METHODS

        #region CombinedWallSection
        //2023-08-29
        /// <summary>
        /// Method for get all combined wall sections of a project
        /// </summary>
        /// <returns></returns>
        public List<CombinedWallSection> GetCombinedWallSections()
        {
            // Returns null when no project is loaded. Otherwise it returns the project's own list,
            // so changes made by callers act directly on the project.
            if (_project == null)
            {
                return null;
            }

            return _project.CombinedWallSectionList;
        }

        //2023-08-28
        /// <summary>
        /// Method for set combined wall sections of a project and send event
        /// </summary>
        /// <param name="wallSections"></param>
        public void SetCombinedWallSections(List<CombinedWallSection> wallSections)
        {
            // Stores the caller's list reference as it is, so later edits to that list change the
            // project. _project must be set here, since there is no null check.
            _project.CombinedWallSectionList = wallSections;
            logger.Debug("EVENT SND - List<CombinedWallSection> Event - MODIFY");
            // The message carries the same list instance that was just stored, so receivers see
            // exactly the project's list.
            WeakReferenceMessenger.Default.Send(new Event<List<CombinedWallSection>>(EventType.MODIFY, wallSections));
        }

        //2023-08-29
        /// <summary>
        /// Method for get a combined wall section of a project by id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public CombinedWallSection GetCombinedWallSectionById(int id)
        {
            // Linear scan that returns the first section with a matching Id; returns null when
            // there is no project, no list or no match.
            if (_project != null && _project.CombinedWallSectionList != null)
            {
                foreach (CombinedWallSection dc in _project.CombinedWallSectionList)
                {
                    if (dc.Id == id)
                    {
                        return dc;
                    }
                }
            }

            return null;
        }
        #endregion CombinedWallSection

        //2023-09-14
        /// <summary>
        /// Method for get all walls across all design sections of a project
        /// </summary>
        /// <returns></returns>
        public List<Wall> GetAllWallsInProject()
        {
            // Stays null when DesignSectionList is null or empty. Once any design section exists,
            // a list is returned even if it is empty because no section has walls. _project itself
            // must not be null.
            List<Wall> walls = null;

            if (_project.DesignSectionList != null)
            {
                // Walls are added one design section at a time, left before right, so the result
                // follows the order of DesignSectionList.
                foreach (DesignSection ds in _project.DesignSectionList)
                {

                    if (walls == null)
                    {
                        walls = new List<Wall>();
                    }

                    if (ds.WallLeft != null)
                    {
                        walls.Add(ds.WallLeft);
                    }

                    if (ds.WallRight != null)
                    {
                        walls.Add(ds.WallRight);
                    }
                }
            }

            return walls;
        }

        //2023-09-29
        /// <summary>
        /// Method for get all walls in one design section
        /// </summary>
        /// <param name="ds"></param>
        /// <returns></returns>
        public List<Wall> GetAllWallsByDesignSection(DesignSection ds)
        {
            // Unlike the project-wide version, this returns null both when ds is null and when it
            // has neither wall, so callers check for null rather than for an empty list.
            List<Wall> walls = null;

            if (ds != null)
            {
                if (ds.WallLeft != null)
                {
                    if (walls == null)
                    {
                        walls = new List<Wall>();
                    }

                    walls.Add(ds.WallLeft);
                }

                if (ds.WallRight != null)
                {
                    if (walls == null)
                    {
                        walls = new List<Wall>();
                    }

                    walls.Add(ds.WallRight);
                }
            }

            return walls;
        }

        //2023-09-14
        /// <summary>
        /// Method for get wall by id across all design section of a project
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Wall GetWallById(int id)
        {
            // The wall list is rebuilt from the design sections on each call. The first wall with
            // a matching Id is returned, or null if there is none.
            List<Wall> walls = GetAllWallsInProject();
            if (walls != null)
            {
                foreach (Wall wall in walls)
                {
                    if (wall.Id == id)
                    {
                        return wall;
                    }
                }
            }

            return null;
        }

        //2023-09-14
        /// <summary>
        /// Method for modify a wall by id and send event if modified added also Xplacement
        /// </summary>
        /// <param name="wallId"></param>
        /// <param name="name"></param>
        /// <param name="x"></param>
        public void ModifyWall(int wallId, string name, PhysicalLength x, WallPlacementEnum placement, PhysicalPure exitCosine)
        {
            //2023-12-15 - Recupero del wall 
            Wall wall = GetWallById(wallId);
            //2023-12-15 - Modifiche dei campi richiesti
            wall.Name = name;
            // GetWallById returns null for an unknown id, which would make these assignments
            // throw, so wallId must name an existing wall.
            wall.X = x;
            wall.WallPlacement = placement;
            // A new PhysicalPure is built from the value so that the wall does not share the
            // caller's instance; exitCosine must not be null.
            wall.ExitCosine = new PhysicalPure(exitCosine.Value);
            //2023-12-15 - Ricalcolo della Top Line dopo l'operazione appena effettuata
            RecalculateTopLineAfterWallOperation(wall);
            //2023-12-15
            logger.Debug("EVENT SND - Wall - MODIFY");
            // The message goes out after the top-line recalculation, so receivers get the wall
            // once all of this operation's updates are done.
            WeakReferenceMessenger.Default.Send(new Event<Wall>(EventType.MODIFY, wall));
        }

        //2023-12-16
        /// <summary>
        /// Method for get internal and external extension of a wall
        /// </summary>
        /// <param name="wall"></param>
        /// <returns></returns>
        public Tuple<PhysicalLength, PhysicalLength> GetWallExtension(Wall wall)
        {
            // Finds the design section that holds the wall and lets ModelAnalyzer compute the pair
            // from both. Per the summary, the internal extension comes first and the external
            // second.
            DesignSection ds = GetDesignSectionByWallId(wall.Id);
            return ModelAnalyzer.GetWallExtension(wall, ds);
        }

        //2024-01-19
        /// <summary>
        /// Method for get exetnsion in case there is an intersection among two walls
        /// </summary>
        /// <param name="firstWall"></param>
        /// <param name="secondWall"></param>
        /// <returns></returns>
        public Tuple<PhysicalLength, PhysicalLength> GetWallsExtensionsIntersection(Wall firstWall, Wall secondWall)
        {
            GetDesignSectionByWallId(firstWall.Id);

            // Each call looks up its own wall's design section, so the two walls need not share
            // one.
            Tuple<PhysicalLength, PhysicalLength>  wall1 = ServiceLocator.MainModelService.GetWallExtension(firstWall);
            Tuple<PhysicalLength, PhysicalLength> wall2 = ServiceLocator.MainModelService.GetWallExtension(secondWall);

            // The overlap of the two ranges takes the smaller second item and the larger first
            // item. With wall1 = (2, 10) and wall2 = (4, 8) this gives extIntersection = 8 and
            // intIntersection = 4.
            double extIntersection = Math.Min(wall1.Item2.Value.Value, wall2.Item2.Value.Value);
            double intIntersection = Math.Max(wall1.Item1.Value.Value, wall2.Item1.Value.Value);

            // Item1 of the result holds the minimum of the inputs' second items and Item2 the
            // maximum of their first items, so the example above returns (8, 4).
            return new Tuple<PhysicalLength, PhysicalLength>(new PhysicalLength(extIntersection), new PhysicalLength(intIntersection));
        }

        /// <summary>
        /// 2024-02-01
        /// </summary>
        /// <param name="wall"></param>
        /// <returns></returns>
        public bool CanDisableWall(Wall wall)
        {
            // Only the wall that is WallLeft of its design section is refused; any other wall may
            // be disabled. The wall must belong to a design section whose WallLeft is set, or this
            // comparison throws.
            DesignSection ds = GetDesignSectionByWallId(wall.Id);
            if (ds.WallLeft.Id == wall.Id)
            {
                return false;
            }

            return true;
        }
    }
}
