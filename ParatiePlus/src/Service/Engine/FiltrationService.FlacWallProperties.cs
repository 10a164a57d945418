/*
 * Writes the retaining-wall and slab parts of a staged numerical-analysis command script as text
 * lines appended to a caller's list. AssignWallPropertiesForFlac derives liner stiffness, mass
 * density, soil–wall friction for both faces and an optional plastic moment from a wall element,
 * then emits property commands restricted to group Liner_<wallIndex> between the wall's ZMin and
 * Z. GenerateSlabAttachedToSoilFirstWall selects the slab's zone faces, builds beams in the given
 * slot, groups the end nodes, assigns elastic beam properties and rebuilds the beam-to-zone links.
 * Both methods divide density by the Gravity value of the interface properties object and format
 * numbers through DoubleToStringInvariant, appending lines in the order the script must execute
 * them.
 */
using SolreNix;
using FormulasLibrary;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.TransferObject;
using System;
using System.Collections.Generic;
using System.Linq;
using ParatieAnalysis;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.Web.WebView2.Core;

namespace ParatiePlus.Service.Engine
{
    /// <summary>
    /// Filtration calculation service.
    /// </summary>
    public partial class FiltrationService : IFiltrationService
    {
        #region private methods

        /// <summary>
        /// Appends the liner property block for one wall to localStage; the caller must have
        /// created the liner in group Liner_&lt;wallIndex&gt; before these lines run, since every
        /// command here only targets that group.
        /// </summary>
        private void AssignWallPropertiesForFlac(ref List<string> localStage, Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO, WallElement wallElement, int wallIndex)
        {
            // moi
            double moi = FormulasLibrary.FormulasLibrary.CalculateEquivalentInertiaPerUnit(wallElement.Section);
            // Section area per unit length, later the divisor for the coupling stiffness, so a
            // zero area would give an infinite stiffness.
            double crossArea = FormulasLibrary.FormulasLibrary.CalculateSectionEquivalentAreaPerUnit(wallElement.Section);
            // wallPoisson is never reassigned, so the liner is always written with Poisson ratio
            // 0.
            double wallDensity = 0, wallYoung = 0, wallPoisson = 0;
            double deltaSoilWall, deltaAlphaSoilWallWithAngles, minPlasticMoment;

            // For sheet pile sections, the density is set only when the steel density is
            // present, otherwise it stays 0; Young's modulus is always the steel one.
            if (wallElement.Section.SectionType == WallSectionTypeEnum.SHEETPILES)
            {
                if (wallElement.Section.SteelMaterial.Density != null && wallElement.Section.SteelMaterial.Density?.Value != null)
                {
                    wallDensity = wallElement.Section.SteelMaterial.Density.Value.Value;
                }
                wallYoung = wallElement.Section.SteelMaterial.Elastic.Value.Value;
            }
            else
            {
                // For non-sheet-pile sections, any steel section type other than None makes the
                // steel material supply both density and Young's modulus; otherwise the concrete
                // material supplies them.
                wallDensity = (wallElement.Section.SteelSectionType != SteelSectionTypeEnum.None ?
                wallElement.Section.SteelMaterial.Density.Value.Value : wallElement.Section.ConcreteMaterial.Density.Value.Value);
                wallYoung = (wallElement.Section.SteelSectionType != SteelSectionTypeEnum.None ?
                wallElement.Section.SteelMaterial.Elastic.Value.Value : wallElement.Section.ConcreteMaterial.Elastic.Value.Value);
            }

            // Starts from the single user-entered Mp; the tabulated list below overrides it when
            // present.
            minPlasticMoment = wallElement.HasPlasticBehaviour ? wallElement.Mp.Value.Value : 0;

            string additionalFlac3DNotesText = "";

            // Check if was manually set by the user
            if (wallElement.HasPlasticBehaviour == true)
            {
                // Note text is written to the script as a comment line after the liner property
                // command, recording where the plastic moment came from.
                additionalFlac3DNotesText = " ** Plastic moment capacity as per User's input **";

                if (wallElement.MpList != null && wallElement.MpList.Count > 0)
                {
                    // Minimum search over the tabulated pairs; zero magnitudes are skipped so a
                    // zero entry cannot become the capacity.
                    double minAutoMp = double.MaxValue;
                    foreach (MpData<PhysicalMomentPerUnit> mpData in wallElement.MpList)
                    {
                        // Each entry contributes the smaller magnitude of its positive and
                        // negative capacity, e.g. MpPositive 120 and MpNegative -90 give 90; with
                        // a second entry (0, -50) giving 0, which is ignored, the result stays 90.
                        double mpAbs = Math.Min(Math.Abs(mpData.MpPositive.Value.Value), Math.Abs(mpData.MpNegative.Value.Value));

                        if (mpAbs > 0)
                        {
                            minAutoMp = Math.Min(minAutoMp, mpAbs);
                        }
                    }

                    additionalFlac3DNotesText = " ** Plastic moment capacity taken as non zero minimum among tabulated values**"; 
                    minPlasticMoment = minAutoMp;
                }
            }

            // Add backfill / upLift soil friction factor
            if (wallElement.Wall.ExitCosine > 0) // The wall is on a hill
            {
                // On a hill (ExitCosine > 0) the first coupling side uses the uphill friction and
                // the second side the downhill one; without a user value the defaults are 25 and
                // 20, built in the M_KN_S_K system and converted to the project's unit system.
                deltaSoilWall = (wallElement.Flac_wallSoilFrictionUphill != null ?
                    wallElement.Flac_wallSoilFrictionUphill.Value.Value :
                    UomSystem.Convert(new PhysicalAngle(25),
                    UomSystemEnum.M_KN_S_K, Util.ServiceLocator.MainModelService.GetProject().ProjectUom).Value);

                deltaAlphaSoilWallWithAngles = (wallElement.Flac_wallSoilFrictionDownhill != null ?
                  wallElement.Flac_wallSoilFrictionDownhill.Value.Value :
                  UomSystem.Convert(new PhysicalAngle(20),
                  UomSystemEnum.M_KN_S_K, Util.ServiceLocator.MainModelService.GetProject().ProjectUom).Value);
            }
            else
            {
                // Not on a hill: the sides are swapped, so the first side takes the downhill value
                // (default 20) and the second side the uphill value (default 25).
                deltaSoilWall = (wallElement.Flac_wallSoilFrictionDownhill != null ?
                    wallElement.Flac_wallSoilFrictionDownhill.Value.Value :
                    UomSystem.Convert(new PhysicalAngle(20),
                    UomSystemEnum.M_KN_S_K, Util.ServiceLocator.MainModelService.GetProject().ProjectUom).Value);

                deltaAlphaSoilWallWithAngles = (wallElement.Flac_wallSoilFrictionUphill != null ?
                    wallElement.Flac_wallSoilFrictionUphill.Value.Value :
                    UomSystem.Convert(new PhysicalAngle(25),
                    UomSystemEnum.M_KN_S_K, Util.ServiceLocator.MainModelService.GetProject().ProjectUom).Value);
            }

            // Converts unit weight to mass density, e.g. 78.5 / 9.81 ≈ 8.0; a zero Gravity value
            // would make this infinite.
            wallDensity = wallDensity / flac2DInterfacePropertiesTO.Gravity.Value.Value;
            // Coupling normal stiffness is Young's modulus over area, e.g. 2.1e8 / 0.02 = 1.05e10,
            // and the shear stiffness is a tenth of it, 1.05e9.
            double wallNormalStiffness = wallYoung / crossArea;
            double wallShearStiffness = wallNormalStiffness / 10;

            localStage.Add("; Adding properties the retaining wall Wall_" + wallElement.Wall.WallPlacement.ToString().ToLower());
            // The plastic-moment keyword is written only for plastic walls, using 4-digit exponent
            // formatting (invariant culture) rather than DoubleToStringInvariant. Every liner command is restricted to
            // group Liner_<wallIndex> between ZMin and Z, so wallIndex must match the group names
            // used when the liner was created.
            localStage.Add("struct liner property young " + DoubleToStringInvariant(wallYoung) + " poisson " + DoubleToStringInvariant(wallPoisson) + " " +
                            "cross-sectional-area " + DoubleToStringInvariant(crossArea) + " moi " + DoubleToStringInvariant(moi) + " " +
                            "density " + DoubleToStringInvariant(wallDensity) + "  " + (wallElement.HasPlasticBehaviour ? "plastic-moment " + minPlasticMoment.ToString("e4", System.Globalization.CultureInfo.InvariantCulture) + " " : " ") +
                            "range group \"Liner_" + wallIndex + "\" position-y " + DoubleToStringInvariant(wallElement.ZMin.Value.Value) + " " + DoubleToStringInvariant(wallElement.Z.Value.Value));
            // Blank lines only separate blocks in the generated script.
            localStage.Add(string.Empty);

            if (additionalFlac3DNotesText.Length > 0)
            {
                localStage.Add("; " + additionalFlac3DNotesText);
            }

            // First-side coupling springs: normal and shear stiffness from above, friction
            // deltaSoilWall, with cohesion and normal yield written as 0.
            localStage.Add("structure liner property coupling-stiffness-normal " + DoubleToStringInvariant(wallNormalStiffness) + " " +
                                                                            "coupling-stiffness-shear " + DoubleToStringInvariant(wallShearStiffness) + " " +
                                                                            "coupling-friction-shear " + DoubleToStringInvariant(deltaSoilWall) + " coupling-cohesion-shear 0 coupling-yield-normal 0 range group \"Liner_" + wallIndex + "\" " +
                                                                            "position-y " + DoubleToStringInvariant(wallElement.ZMin.Value.Value) + " " + DoubleToStringInvariant(wallElement.Z.Value.Value));

            // The "-2" keywords set the second side of the same liner with the same stiffnesses
            // but deltaAlphaSoilWallWithAngles as friction, so the two faces can carry different
            // friction angles.
            localStage.Add("structure liner property coupling-stiffness-normal-2 " + DoubleToStringInvariant(wallNormalStiffness) + " " +
                                                                            "coupling-stiffness-shear-2 " + DoubleToStringInvariant(wallShearStiffness) + " " +
                                                                            "coupling-friction-shear-2 " + DoubleToStringInvariant(deltaAlphaSoilWallWithAngles) + " coupling-cohesion-shear-2 0 coupling-yield-normal-2 0 range group \"Liner_" + wallIndex + "\" " +
                                                                            "position-y " + DoubleToStringInvariant(wallElement.ZMin.Value.Value) + " " + DoubleToStringInvariant(wallElement.Z.Value.Value));

            localStage.Add(string.Empty);
        }

        /// <summary>
        /// Appends the commands that turn a slab's zone faces into beam elements in slot
        /// slabSlotName and tie them to the zones through links in group linkSlab plus the slab
        /// name and id; divideLine is written first as a separator.
        /// </summary>
        private void GenerateSlabAttachedToSoilFirstWall(ref List<string> localStage, Slab currentSlab,
                                               string divideLine, string slabSlotName, string linkSlab, Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO)
        {
            // moi and sectionArea are computed here, but the beam property command below writes
            // fixed 1e-8 values for both.
            double moi = FormulasLibrary.FormulasLibrary.CalculateEquivalentInertiaPerUnit(currentSlab.Section); // N/m (for slab)
            double sectionArea = FormulasLibrary.FormulasLibrary.CalculateSectionEquivalentAreaPerUnit(currentSlab.Section); // N/m (for slab)
            double slabDensity = 0;
            double slabYoung = 0, slabPoisson = 0;
            double delta = 0;

            // Sheet piles: density and delta are set only when the steel density is present,
            // otherwise both stay 0; Young's modulus always comes from the steel material.
            if (currentSlab.Section.SectionType == WallSectionTypeEnum.SHEETPILES)
            {
                if (currentSlab.Section.SteelMaterial.Density != null && currentSlab.Section.SteelMaterial.Density?.Value != null)
                {
                    slabDensity = currentSlab.Section.SteelMaterial.Density.Value.Value;
                    delta = flac2DInterfacePropertiesTO.DefaultDeltaForSteel.Value.Value;
                }
                slabYoung = currentSlab.Section.SteelMaterial.Elastic.Value.Value;
            }
            else
            {
                slabDensity = currentSlab.Section.SteelSectionType != SteelSectionTypeEnum.None ?
                                               currentSlab.Section.SteelMaterial.Density.Value.Value : currentSlab.Section.ConcreteMaterial.Density.Value.Value;

                slabYoung = currentSlab.Section.SteelSectionType != SteelSectionTypeEnum.None ?
                                                currentSlab.Section.SteelMaterial.Elastic.Value.Value :
                                                currentSlab.Section.ConcreteMaterial.Elastic.Value.Value;

                // delta picks the steel or concrete default from the interface properties
                // according to whether a steel section type is set.
                delta = currentSlab.Section.SteelSectionType != SteelSectionTypeEnum.None ?
                flac2DInterfacePropertiesTO.DefaultDeltaForSteel.Value.Value :
                flac2DInterfacePropertiesTO.DefaultDeltaForConcrete.Value.Value;
            }

            // Same unit-weight to mass-density conversion as for the wall, using the shared
            // Gravity value.
            slabDensity = slabDensity / flac2DInterfacePropertiesTO.Gravity.Value.Value;

            double slabNormalStiffness = slabYoung / sectionArea / 10;

            localStage.Add(divideLine);

            // Partendo dall'oggetto SLAB genero la struttura a partire dallo slot
            localStage.Add("; Generating the slab " + currentSlab.Name + currentSlab.Id);

            // Selects internal faces, hidden zones included, that belong to the slab's geometry
            // group, named "Geometria = " followed by slab name and id.
            localStage.Add("zone face select true use-hidden-zones internal only-grouped group \"Geometria = " + currentSlab.Name + currentSlab.Id + "\" only by zone-face");

            // structure beam create by-zone-edge group PlanSlab1 slot Slab1 internal range selected
            localStage.Add("struct beam create by-zone-edge group \"" + currentSlab.Name + currentSlab.Id + "\" slot \"" + slabSlotName + "\" internal range selected");

            // Clears the face selection the beam creation relied on.
            localStage.Add("zone face select off internal use-hidden-zones");
            localStage.Add(string.Empty);

            // The node at the first wall's X is grouped NodeSlab_Left; its Y is the slab axis, Z
            // minus half the concrete thickness, e.g. Z = -3.0 with thickness 0.4 gives -3.2.
            localStage.Add("structure node group \"NodeSlab_Left\" slot \"" + slabSlotName + "\" range " +
                            "group \"" + slabSlotName + "=" + currentSlab.Name + currentSlab.Id + "\" position-x " + DoubleToStringInvariant(currentSlab.Wall.X.Value.Value) + " " +
                            "position-y " + DoubleToStringInvariant(currentSlab.Z.Value.Value - currentSlab.Section.ConcreteThickness.Value.Value / 2));

            // Same rule at the second wall's X for NodeSlab_Right, so both end nodes lie on the
            // same axis height.
            localStage.Add(
                "structure node group \"NodeSlab_Right\" slot \"" + slabSlotName + "\" range " +
                            "group \"" + slabSlotName + "=" + currentSlab.Name + currentSlab.Id + "\" position-x " + DoubleToStringInvariant(currentSlab.SecondWall.X.Value.Value) + " " +
                            "position-y " + DoubleToStringInvariant(currentSlab.Z.Value.Value - currentSlab.Section.ConcreteThickness.Value.Value / 2)
                        );

            localStage.Add(string.Empty);

            // Group names here take the form slot name, "=", slab name and id, matching the slot
            // used when the beams were created.
            localStage.Add("structure beam cmodel assign elastic range group \"" + slabSlotName + "=" + currentSlab.Name + currentSlab.Id + "\"");

            // Beam density is written as 0 and Poisson ratio as slabPoisson, which stays 0.
            localStage.Add("structure beam property density 0 young " + DoubleToStringInvariant(slabYoung) + " " +
                          "poisson " + DoubleToStringInvariant(slabPoisson) + " range group \"" + slabSlotName + "=" + currentSlab.Name + currentSlab.Id + "\"");

            // Area and moment of inertia are written as fixed 1e-8 for every slab, independent of
            // the section.
            localStage.Add("structure beam property cross-sectional-area 1e-8 moi 1e-8 range group \"" + slabSlotName + "=" + currentSlab.Name + currentSlab.Id + "\"");

            localStage.Add(string.Empty);

            // Existing links in the slab's group are deleted before new ones are created, so
            // repeated generation for the same group does not add a second set.
            localStage.Add("structure link delete range group \"" + slabSlotName + "=" + currentSlab.Name + currentSlab.Id + "\"");

            // Creates links from the slab's beam nodes to the zones, named linkSlab followed by
            // slab name and id.
            localStage.Add("structure link create group \"" + linkSlab + currentSlab.Name + currentSlab.Id + "\" slot \"" + slabSlotName + "\" target zone range group \"" + slabSlotName + "=" + currentSlab.Name + currentSlab.Id + "\"");

            localStage.Add(string.Empty);

            // Horizontal link: linear spring with stiffness 1e10.
            localStage.Add("structure link attach x linear range group \"" + slabSlotName + "=" + linkSlab + currentSlab.Name + currentSlab.Id + "\"");

            localStage.Add("structure link property x stiffness 1e10 range group \"" + slabSlotName + "=" + linkSlab + currentSlab.Name + currentSlab.Id + "\"");

            localStage.Add("structure link attach y normal-yield range group \"" + slabSlotName + "=" + linkSlab + currentSlab.Name + currentSlab.Id + "\"");
            // Vertical link uses a normal-yield spring whose stiffness and tension and compression
            // limits are all 1e10.
            localStage.Add("structure link property y stiffness 1e10 yield-tension 1e10 yield-compression 1e10 range group \"" + slabSlotName + "=" + linkSlab + currentSlab.Name + currentSlab.Id + "\"");

            // Rotation left free, so the links pass forces but no moment between slab and zones.
            localStage.Add("structure link attach rotation free range group  \"" + slabSlotName + "=" + linkSlab + currentSlab.Name + currentSlab.Id + "\"");

            localStage.Add(string.Empty);
        }
        #endregion
    }
}
