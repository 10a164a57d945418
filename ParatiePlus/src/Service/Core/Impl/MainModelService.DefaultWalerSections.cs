/*
 * Seeds the current project with default section definitions for walers, annular rings and
 * tiebacks, as part of the MainModelService class. Each of the three methods reads the available
 * materials, builds section objects with newly generated GUIDs, and appends them to the matching
 * list on the shared _project field. Nothing already in a list is checked, so calling a method
 * twice appends a second set. Lengths and areas are written in M_KN_S_K units and converted before
 * being stored. When a material list is null or empty, the sections are still created and added,
 * only without that material assigned.
 */
using System;
using System.Collections.Generic;
using ParatiePlus.Util;
using ParatieAnalysis;
using ParatiePlus.Service.Core;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class MainModelService : IMainModelService
    {
        /// <summary>
        /// Crea Default sezione trave di ripartizione
        /// </summary>
        public void CreateDefaultWalerSection()
        {           
            // Either list may be null or empty. Every use below checks for that, and otherwise
            // takes the first entry as the default material.
            List<ConcreteMaterial> concreteMaterials = GetConcreteMaterials();
            List<SteelMaterial> steelMaterials = GetSteelMaterials();
            Nullable<double> value;

            // First default is a 0.2 by 0.2 rectangular concrete waler. Each dimension is
            // converted from M_KN_S_K into the project's unit system, so the stored number stays
            // 0.2 only when the project itself uses metres.
            WalerSection wallerConc = new WalerSection(GuidGenerator.GenerateNewGuid());            
            wallerConc.Name = "Waler Section 1 concrete";
            if (concreteMaterials != null && concreteMaterials.Count > 0)
            {
                wallerConc.ConcreteMaterial = concreteMaterials[0];
            }
            wallerConc.WalerSectionType = WalerSectionTypeEnum.RECTANGULAR;
            value = UomSystem.Convert(new PhysicalLength(0.2), UomSystemEnum.M_KN_S_K, _project.ProjectUom);
            wallerConc.Height = new PhysicalLength(value.Value);
            value = UomSystem.Convert(new PhysicalLength(0.2), UomSystemEnum.M_KN_S_K, _project.ProjectUom);
            wallerConc.Width = new PhysicalLength(value.Value);
            
            // Second default is a single H-profile steel waler that uses the first steel material
            // and the first I-beam profile returned by the section service.
            WalerSection wallerSteel = new WalerSection(GuidGenerator.GenerateNewGuid());          
            wallerSteel.Name = "Waler Section 2 steel";
            if (steelMaterials != null && steelMaterials.Count > 0)
            {
                wallerSteel.SteelMaterial = steelMaterials[0];
            }
            wallerSteel.WalerSectionType = WalerSectionTypeEnum.H;
            // The I-profile and C-profile catalogues fetched here are reused by all the loops
            // below, which match profiles by their Code string.
            List<BeamSection> iBeamSectionList = ServiceLocator.SectionService.GetIBeamSectionsList();
            List<BeamSection> cBeamSectionList = ServiceLocator.SectionService.GetCBeamSectionsList();
            // With an empty I-beam catalogue the steel waler is still added, just without a
            // profile.
            if (iBeamSectionList.Count > 0)
            {
                wallerSteel.SteelProfile = iBeamSectionList[0];
            }

            // The two basic defaults are appended first, so they come before every
            // catalogue-derived waler section in the list.
            _project.WalerSectionList.Add(wallerConc);
            _project.WalerSectionList.Add(wallerSteel);

            //WalerSection
            if (steelMaterials != null && steelMaterials.Count > 0)
            {
                // The matching conditions further down rely on these positions. Indices 0 and 1
                // are the grades paired with HE and UPN profiles, and indices 2 and 3 are the
                // grades paired with W and C profiles.
                string[] allowedRangeMaterials = {"S275", "S355", "A36", "A50", steelMaterials[0].Name };
                List<SteelMaterial> materials = new List<SteelMaterial>();
                // Only the first four names are searched. Materials are collected grade by grade,
                // so all S275 matches come before any S355 match, and so on. A material whose name
                // contains two of the strings is collected twice and yields two sets of sections.
                for(int i = 0; i < 4; i++)
                {
                    foreach(SteelMaterial steelmatsub in steelMaterials)
                    {
                        if(steelmatsub.Name.Contains(allowedRangeMaterials[i]))
                        {
                            materials.Add(steelmatsub);
                        }
                    }
                }
                // If no material name matches any grade, nothing beyond the two basic defaults is
                // created.
                if (materials.Count > 0)
                {
                    foreach (SteelMaterial steelMaterial in materials)
                    {
                        if (steelMaterial != null)
                        {

                            // These are the catalogue codes for which double-profile walers are
                            // generated. For each material, the order of this array, not the order
                            // of the catalogues, sets the order in which those sections are
                            // appended.
                            string[] sections = {
                                "UPN 120",
                                "UPN 140",
                                "UPN 160",
                                "UPN 180",
                                "UPN 200",
                                "UPN 220",
                                "UPN 240",
                                "UPN 260",
                                "UPN 280",
                                "UPN 300",

                                "HE 120A",
                                "HE 120B",
                                "HE 120M",
                                "HE 140A",
                                "HE 140B",
                                "HE 140M",
                                "HE 160A",
                                "HE 160B",
                                "HE 160M",
                                "HE 180A",
                                "HE 180B",
                                "HE 180M",
                                "HE 200A",
                                "HE 200B",
                                "HE 200M",
                                "HE 220A",
                                "HE 220B",
                                "HE 220M",
                                "HE 240A",
                                "HE 240B",
                                "HE 240M",
                                "HE 260A",
                                "HE 260B",
                                "HE 260M",
                                "HE 280A",
                                "HE 280B",
                                "HE 280M",
                                "HE 300A",
                                "HE 300B",
                                "HE 300M",
                                "HE 320A",
                                "HE 320B",
                                "HE 320M",
                                "HE 340A",
                                "HE 340B",
                                "HE 340M",

                                "W12X336",
                                "W12X305",
                                "W12X279",
                                "W12X252",
                                "W12X230",
                                "W12X210",
                                "W12X190",
                                "W12X170",
                                "W12X152",
                                "W12X136",
                                "W12X120",
                                "W12X106",
                                "W12X96",
                                "W12X87",
                                "W12X79",
                                "W12X72",
                                "W12X65",
                                "W12X58",
                                "W12X53",
                                "W12X50",
                                "W12X45",
                                "W12X40",
                                "W12X35",
                                "W12X30",
                                "W12X26",
                                "W12X22",
                                "W12X19",
                                "W12X16",
                                "W12X14",
                                "W10X112",
                                "W10X100",
                                "W10X88",
                                "W10X77",
                                "W10X68",
                                "W10X60",
                                "W10X54",
                                "W10X49",
                                "W10X45",
                                "W10X39",
                                "W10X33",
                                "W10X30",
                                "W10X26",
                                "W10X22",
                                "W10X19",
                                "W10X17",
                                "W10X15",
                                "W10X12",
                                "W8X67",
                                "W8X58",
                                "W8X48",
                                "W8X40",
                                "W8X35",
                                "W8X31",
                                "W8X28",
                                "W8X24",
                                "W8X21",
                                "W8X18",
                                "W8X15",
                                "W8X13",
                                "W8X10",
                                "W6X25",
                                "W6X20",
                                "W6X15",
                                "W6X16",
                                "W6X12",
                                "W6X9",
                                "W6X8.5",
                                "W5X19",
                                "W5X16",
                                "W4X13",

                                "C12X30",
                                "C12X25",
                                "C12X20.7",
                                "C10X30",
                                "C10X25",
                                "C10X20",
                                "C10X15.3",
                                "C9X20",
                                "C9X15",
                                "C9X13.4",
                                "C8X18.75",
                                "C8X13.7",
                                "C8X11.5",
                                "C7X14.7",
                                "C7X12.2",
                                "C7X9.8",
                                "C6X13",
                                "C6X10.5",
                                "C6X8.2",
                                "C5X9",
                                "C5X6.7",
                                "C4X7.2",
                                "C4X5.4"
                            };
                            // For every listed code, each catalogue is scanned for an exact Code
                            // match. The break after the first hit limits this to at most one
                            // double section per catalogue per code.
                            for (int sectionIndex = 0; sectionIndex < sections.Length; sectionIndex++)
                            {
                                foreach (BeamSection beamSection in iBeamSectionList)
                                {
                                    // An I-beam is accepted only if its code equals the listed one
                                    // and the grade fits its family. HE codes need a material name
                                    // containing S275 or S355, and W codes need one containing A36
                                    // or A50. The equality test runs first and short-circuits, so
                                    // Substring only ever sees listed codes of four or more
                                    // characters. Example: material 'S355 X' with code 'HE 200A'
                                    // gives an HH section named 'DOUBLE HE 200A MAT. S355 X'.
                                    // 'W12X336' with the same material is rejected.
                                    if (beamSection.Code == sections[sectionIndex] && ((beamSection.Code.Substring(0, 2).Contains("HE") && (steelMaterial.Name.Contains(allowedRangeMaterials[0]) || steelMaterial.Name.Contains(allowedRangeMaterials[1]))) || (beamSection.Code.Substring(0, 1).Contains("W") && (steelMaterial.Name.Contains(allowedRangeMaterials[2]) || steelMaterial.Name.Contains(allowedRangeMaterials[3])))))
                                    {
                                        WalerSection waller = new WalerSection(GuidGenerator.GenerateNewGuid());
                                        waller.WalerSectionType = WalerSectionTypeEnum.HH;
                                        waller.SteelMaterial = steelMaterial;
                                        waller.SteelProfile = beamSection;
                                        waller.Name = "DOUBLE " + beamSection.Code + " MAT. " + steelMaterial.Name;
                                        _project.WalerSectionList.Add(waller);
                                        break;
                                    }
                                }
                                // The same code is then looked up in the C-profile catalogue. A
                                // code present in both catalogues would produce both an HH and a
                                // CC section.
                                foreach (BeamSection beamSection in cBeamSectionList)
                                {
                                    // This is the channel counterpart of the I-beam test. UPN
                                    // codes pair with names containing S275 or S355, C codes pair
                                    // with names containing A36 or A50, and a match becomes a CC
                                    // double-channel section named the same way.
                                    if (beamSection.Code == sections[sectionIndex] && ((beamSection.Code.Substring(0, 3).Contains("UPN") && (steelMaterial.Name.Contains(allowedRangeMaterials[0]) || steelMaterial.Name.Contains(allowedRangeMaterials[1]))) || (beamSection.Code.Substring(0, 1).Contains("C") && (steelMaterial.Name.Contains(allowedRangeMaterials[2]) || steelMaterial.Name.Contains(allowedRangeMaterials[3])))))
                                    {
                                        WalerSection waller1 = new WalerSection(GuidGenerator.GenerateNewGuid());
                                        waller1.WalerSectionType = WalerSectionTypeEnum.CC;
                                        waller1.SteelMaterial = steelMaterial;
                                        waller1.SteelProfile = beamSection;
                                        waller1.Name = "DOUBLE " + beamSection.Code + " MAT. " + steelMaterial.Name;
                                        _project.WalerSectionList.Add(waller1);
                                        break;
                                    }
                                }
                            }
                            // Single H walers are limited to depths from 0.13 to 0.6 in M_KN_S_K.
                            // These bounds are converted into Environment.CurrentUomSystem, not
                            // the project unit system used for the basic defaults.
                            value = UomSystem.Convert(new PhysicalLength(0.13), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                            // Wrapping the converted number in a PhysicalLength and reading Value
                            // back leaves the plain double that is used as the bound.
                            value = new PhysicalLength(value.Value).Value;
                            double minHeight = value.Value;
                            value = UomSystem.Convert(new PhysicalLength(0.6), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                            value = new PhysicalLength(value.Value).Value;
                            double maxHeight = value.Value;
                            // Unlike the double sections, this pass is not limited to the listed
                            // codes. It takes every I-beam in the catalogue that fits the grade
                            // family, filtered only by its depth D.
                            foreach (BeamSection beamSection in iBeamSectionList)
                                {
                                    // This uses the same family and grade pairing as the HH test,
                                    // but without the exact-code requirement, so any HE or W
                                    // profile in the catalogue is eligible.
                                    if ((beamSection.Code.Substring(0, 2).Contains("HE") && (steelMaterial.Name.Contains(allowedRangeMaterials[0]) || steelMaterial.Name.Contains(allowedRangeMaterials[1]))) || (beamSection.Code.Substring(0, 1).Contains("W") && (steelMaterial.Name.Contains(allowedRangeMaterials[2]) || steelMaterial.Name.Contains(allowedRangeMaterials[3]))))
                                    {
                                        value = beamSection.D.Value;
                                        double height = value.Value;
                                        // Both bounds are inclusive. For example, when D and the
                                        // bounds are both in metres, a profile with D of 0.13 or
                                        // 0.6 is kept, while 0.12 or 0.61 is skipped.
                                        if (height >= minHeight && height <= maxHeight)
                                        {
                                            WalerSection wallerSection = new WalerSection(GuidGenerator.GenerateNewGuid());
                                            wallerSection.ConcreteMaterial = null;
                                            wallerSection.WalerSectionType = WalerSectionTypeEnum.H;
                                            wallerSection.SteelMaterial = steelMaterial;
                                            wallerSection.SteelProfile = beamSection;
                                            // Single-profile names start with 'H ' rather than
                                            // 'DOUBLE ', which keeps them apart from an HH section
                                            // built from the same profile and material.
                                            wallerSection.Name = "H " + beamSection.Code + " MAT. " + steelMaterial.Name;
                                            _project.WalerSectionList.Add(wallerSection);
                                        }
                                    }
                                }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Crea Default sezione anello
        /// </summary>
        public void CreateDefaultAnnularRingSection()
        {
            // This mirrors the two basic waler defaults: one rectangular concrete ring section and
            // one H steel ring section, with no catalogue-derived variants.
            List<ConcreteMaterial> concreteMaterials = GetConcreteMaterials();
            List<SteelMaterial> steelMaterials = GetSteelMaterials();

            AnnularRingSection annularRingSectionConc = new AnnularRingSection(GuidGenerator.GenerateNewGuid());            
            annularRingSectionConc.Name = "Annular Ring Section 1";
            if (concreteMaterials != null && concreteMaterials.Count > 0)
            {
                annularRingSectionConc.ConcreteMaterial = concreteMaterials[0];
            }
            annularRingSectionConc.AnnularRingSectionType = AnnularRingSectionTypeEnum.RECTANGULAR;
            // The 0.2 height and width are converted into the project's unit system, just as for
            // the concrete waler.
            annularRingSectionConc.Height = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.2), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            annularRingSectionConc.Width = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.2), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);

            AnnularRingSection annularRingSectionSteel = new AnnularRingSection(GuidGenerator.GenerateNewGuid());            
            annularRingSectionSteel.Name = "Annular Ring Section 2";
            if (steelMaterials != null && steelMaterials.Count > 0)
            {
                annularRingSectionSteel.SteelMaterial = steelMaterials[0];
            }
            annularRingSectionSteel.AnnularRingSectionType = AnnularRingSectionTypeEnum.H;
            // Only the I-beam catalogue is needed here. If it is empty, the steel ring section is
            // still added but has no profile.
            List<BeamSection> iBeamSectionList = ServiceLocator.SectionService.GetIBeamSectionsList();            
            if (iBeamSectionList.Count > 0)
            {
                annularRingSectionSteel.SteelProfile = iBeamSectionList[0];
            }

            _project.AnnularRingSectionList.Add(annularRingSectionConc);
            _project.AnnularRingSectionList.Add(annularRingSectionSteel);
        }

        /// <summary>
        /// Crea Default tieback sezioni di calcolo ancoraggio
        /// </summary>
        public void CreateDefaultTieBackSection()
        {
            List<ConcreteMaterial> concreteMaterials = GetConcreteMaterials();
            List<SteelRebarMaterial> steelRebarMaterials = GetSteelRebarMaterials();

            // This is the area of one strand, 139 / 1,000,000 square metres in M_KN_S_K. It is
            // converted once into project units and then multiplied by the strand count in the
            // loop.
            double StrandAreaBase = UomSystem.Convert(new PhysicalArea(139 / 1000000.0), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value;

            // Creates six sections, for 3 through 8 strands, named '#3STRANDS' to '#8STRANDS'. For
            // example, with i = 5 the area is five times the converted single-strand area, which
            // matches 695 / 1,000,000 square metres before conversion.
            for (int i = 3; i <= 8; i++)
            {
                TieBackSection tieBack = new TieBackSection(GuidGenerator.GenerateNewGuid());
                tieBack.Name = "#" + i.ToString().Trim() + "STRANDS";
                tieBack.StrandArea = new PhysicalArea(i * StrandAreaBase);
                if (concreteMaterials != null && concreteMaterials.Count > 0)
                {                    
                    tieBack.GroutConcreteMaterial = concreteMaterials[0];
                }
                if (steelRebarMaterials != null && steelRebarMaterials.Count > 0)
                {
                    // The strands use the last rebar material in the list, not the first, while
                    // the grout takes the first concrete material.
                    int index = steelRebarMaterials.Count - 1;
                    tieBack.StrandRebarMaterial = steelRebarMaterials[index];
                }                
                // Each section is recorded as one bar of type STRANDS_BARS. The strand count is
                // carried only by the area and the name.
                tieBack.BarNumber = 1;
                tieBack.TiebackSectionType = TiebackSectionTypeEnum.STRANDS_BARS;
                _project.TieBackSectionList.Add(tieBack);
            }

            // Two more sections follow with their areas given directly. 417 and 556 equal 3 and 4
            // times 139, so these have the same areas as '#3STRANDS' and '#4STRANDS' under
            // different names. Each call therefore adds eight tieback sections.
            TieBackSection threeStrandSection = new TieBackSection(GuidGenerator.GenerateNewGuid());
            threeStrandSection.Name = "3 strands";
            threeStrandSection.StrandArea = new PhysicalArea(UomSystem.Convert(new PhysicalArea(417 / 1000000.0), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            if (concreteMaterials != null && concreteMaterials.Count > 0)
            {                
                threeStrandSection.GroutConcreteMaterial = concreteMaterials[0];
            }
            if (steelRebarMaterials != null && steelRebarMaterials.Count > 0)
            {
                int index = steelRebarMaterials.Count - 1;
                threeStrandSection.StrandRebarMaterial = steelRebarMaterials[index];
            }            
            threeStrandSection.BarNumber = 1;
            threeStrandSection.TiebackSectionType = TiebackSectionTypeEnum.STRANDS_BARS;
            _project.TieBackSectionList.Add(threeStrandSection);

            // This has the same layout as the three-strand section, with an area of 556 /
            // 1,000,000 square metres converted into project units.
            TieBackSection fourStrandSection = new TieBackSection(GuidGenerator.GenerateNewGuid());
            fourStrandSection.Name = "4 strands";
            fourStrandSection.StrandArea = new PhysicalArea(UomSystem.Convert(new PhysicalArea(556 / 1000000.0), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            if (concreteMaterials != null && concreteMaterials.Count > 0)
            {                
                fourStrandSection.GroutConcreteMaterial = concreteMaterials[0];
            }
            if (steelRebarMaterials != null && steelRebarMaterials.Count > 0)
            {
                int index = steelRebarMaterials.Count - 1;
                fourStrandSection.StrandRebarMaterial = steelRebarMaterials[index];
            }            
            fourStrandSection.BarNumber = 1;
            fourStrandSection.TiebackSectionType = TiebackSectionTypeEnum.STRANDS_BARS;
            _project.TieBackSectionList.Add(fourStrandSection);
        }
    }
}
