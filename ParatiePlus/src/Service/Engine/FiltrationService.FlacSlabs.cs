/*
 * Builds the FLAC command lines for one slab and appends them to a stage's command list. If the
 * slab is already attached to a wall, only beam and link properties are assigned. Otherwise a
 * horizontal beam is created between two walls, and a link is created at each end. Section area
 * and inertia come from FormulasLibrary per unit. When the end moment connection percent is not
 * 100, GenerateSpringsForSlabs releases or stiffens the rotation of the two end links. The ref
 * linkCounter numbers the "Link" groups and carries that numbering across successive slabs.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using CsvHelper;
using SolreNix;
using FormulasLibrary;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using OxyPlot;
using ParatiePlus.Settings;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Numerics;

namespace ParatiePlus.Service.Engine
{
    public partial class FiltrationService : IFiltrationService
    {
        /// <summary>
        /// Appends lines to localStage. In the unattached branch the caller's linkCounter rises by
        /// exactly two, from n to n+2, with groups Link n and Link n+1 created. In the attached
        /// branch linkCounter is left unchanged.
        /// </summary>
        private void GenerateSlabForFlac(ref List<string> localStage, Slab currentSlab, ref int linkCounter, string slabSlotName, string linkSlab, Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO)
        {
            double inertiaPerUnit = FormulasLibrary.FormulasLibrary.CalculateEquivalentInertiaPerUnit(currentSlab.Section);
            double areaPerUnit = FormulasLibrary.FormulasLibrary.CalculateSectionEquivalentAreaPerUnit(currentSlab.Section);
            // Poisson is never assigned, so it is always written as 0 in the "poisson" property.
            double slabDensity = 0;
            double slabYoung = 0;
            double slabPoisson = 0;

            if (currentSlab.Section.SectionType == WallSectionTypeEnum.SHEETPILES)
            {
                // For a sheet-pile section with no steel density set, both density and Young stay
                // 0 in the emitted commands.
                if (currentSlab.Section.SteelMaterial.Density != null && currentSlab.Section.SteelMaterial.Density.Value != null)
                {
                    slabDensity = currentSlab.Section.SteelMaterial.Density.Value.Value;
                    slabYoung = currentSlab.Section.SteelMaterial.Elastic.Value.Value;
                    double slabDelta = flac2DInterfacePropertiesTO.DefaultDeltaForSteel.Value.Value;
                }
            }
            else
            {
                // Steel properties are used whenever SteelSectionType is not None, and concrete
                // properties otherwise.
                slabDensity = currentSlab.Section.SteelSectionType != SteelSectionTypeEnum.None ? currentSlab.Section.SteelMaterial.Density.Value.Value : currentSlab.Section.ConcreteMaterial.Density.Value.Value;
                slabYoung = currentSlab.Section.SteelSectionType != SteelSectionTypeEnum.None ? currentSlab.Section.SteelMaterial.Elastic.Value.Value : currentSlab.Section.ConcreteMaterial.Elastic.Value.Value;
                double slabDelta = currentSlab.Section.SteelSectionType != SteelSectionTypeEnum.None ? flac2DInterfacePropertiesTO.DefaultDeltaForSteel.Value.Value : flac2DInterfacePropertiesTO.DefaultDeltaForConcrete.Value.Value;
            }
            // The density is divided by Gravity before output, so 78.5 with Gravity 9.81 is
            // written as about 8.0.
            slabDensity /= flac2DInterfacePropertiesTO.Gravity;

            // The attached branch creates no beam. It assigns beam properties to group
            // "slot=NameId" and very stiff link properties to "slot=linkSlabNameId", with
            // yield-compression 0.
            if (currentSlab.Flac_IsAttachedToWall)
            {
                localStage.Add($"; Generating the slab {currentSlab.Name + currentSlab.Id}");
                localStage.Add($"structure beam property density {DoubleToStringInvariant(slabDensity)} cross-sectional-area {DoubleToStringInvariant(areaPerUnit)} " +
                    "moi " + DoubleToStringInvariant(inertiaPerUnit) + " range group \"" + slabSlotName + "=" + currentSlab.Name + currentSlab.Id + "\"");
                localStage.Add($"structure link property y stiffness 1e10 yield-tension 1e10 yield-compression 0 range group \"{slabSlotName + "=" + linkSlab + currentSlab.Name + currentSlab.Id}\"");
                localStage.Add($"structure link property x stiffness 1e10 range group \"{slabSlotName + "=" + linkSlab + currentSlab.Name + currentSlab.Id}\"");
                localStage.Add(string.Empty);
                // At exactly 100 percent no rotational commands are written, and the links keep
                // their attached defaults.
                if (currentSlab.EndMomentConnectionEffectivePercent.Value.Value != 100)
                {
                    // linkCounter is passed unchanged, so the springs address Link n and Link n+1.
                    GenerateSpringsForSlabs(ref localStage, linkCounter, currentSlab, slabYoung, inertiaPerUnit, slabSlotName);
                }
            }
            else
            {
                localStage.Add($"; Generating the slab {currentSlab.Name + currentSlab.Id}");
                // The beam runs from (Wall.X, Z) to (SecondWall.X, Z) at the slab's height.
                // Segments equal Length / ZoneLengthDefault rounded, e.g. 10 / 0.5 gives 20.
                // Math.Round rounds halves to even, so 2.5 gives 2.
                localStage.Add("struct beam create by-line (" + DoubleToStringInvariant(currentSlab.Wall.X.Value.Value) + "," + DoubleToStringInvariant(currentSlab.Z.Value.Value) + ") " +
                    "(" + DoubleToStringInvariant(currentSlab.SecondWall.X.Value.Value) + "," + DoubleToStringInvariant(currentSlab.Z.Value.Value) +") id 2 " +
                    "segments " + DoubleToStringInvariant(Math.Round(currentSlab.Length.Value.Value / flac2DInterfacePropertiesTO.ZoneLengthDefault.Value.Value,0)) + " " +
                    "group \"" + currentSlab.Name + currentSlab.Id + "\" slot \"" + slabSlotName + "\"");
                localStage.Add(string.Empty);
                // Beam properties are assigned through the "slot=group" range that the create
                // command just set up.
                localStage.Add("structure beam cmodel assign elastic range group " + " \"" + slabSlotName + "=" + currentSlab.Name + currentSlab.Id + "\"");
                localStage.Add("structure beam property density " + DoubleToStringInvariant(slabDensity) + " young " + DoubleToStringInvariant(slabYoung) + " " +
                    "poisson " + DoubleToStringInvariant(slabPoisson) + "  range group " + " " + "\"" + slabSlotName + "=" + currentSlab.Name + currentSlab.Id + "" + "\"");
                localStage.Add("structure beam property cross-sectional-area " + DoubleToStringInvariant(areaPerUnit) + " " +
                    "moi " + DoubleToStringInvariant(inertiaPerUnit) + " " +
                    "range group " + " \"" + slabSlotName + "=" + currentSlab.Name + currentSlab.Id + "" + "\"");
                localStage.Add(string.Empty);
                // Links already in the slab group are removed before the two end links are
                // created.
                localStage.Add("structure link delete range group \"" + slabSlotName + "=" + currentSlab.Name + currentSlab.Id + "\"");
                // The first end link uses the current counter value n and targets the node at the
                // first wall's x and the slab's Z.
                localStage.Add("structure link create group \"" + "Link" + linkCounter + "\"" + " slot " + "\"" + slabSlotName + "\"" + " target node range position-x " + DoubleToStringInvariant(currentSlab.Wall.X.Value.Value) + " " +
                    "position-y " + DoubleToStringInvariant(currentSlab.Z.Value.Value) + " structure-type beam");
                // The pre-increment gives the second end the number n+1.
                localStage.Add("structure link create group \"" + "Link" + ++linkCounter + "\"" + " slot " + "\"" + slabSlotName + "\"" + " target node range position-x " + DoubleToStringInvariant(currentSlab.SecondWall.X.Value.Value) + " " +
                    "position-y " + DoubleToStringInvariant(currentSlab.Z.Value.Value) + " structure-type beam");
                localStage.Add(string.Empty);
                if (currentSlab.EndMomentConnectionEffectivePercent.Value.Value != 100)
                {
                    // Subtracting one hands back n, because the springs method addresses n and
                    // then n+1 itself.
                    GenerateSpringsForSlabs(ref localStage, linkCounter - 1, currentSlab, slabYoung, inertiaPerUnit, slabSlotName);
                }
                // Advancing to n+2 keeps the next slab's link names from colliding with these two.
                linkCounter++;
            }
        }

        /// <summary>
        /// Writes rotational conditions for the two links numbered linkCounter and linkCounter+1.
        /// The counter is a local copy, so the caller's value does not change.
        /// </summary>
        private void GenerateSpringsForSlabs(ref List<string> localStage, int linkCounter, Slab currentSlab,
            double young, double slabEquivalentInertiaPerUnit, string slabSlotName)
        {
            // At 0 percent both ends get a free rotation, with no spring stiffness.
            if (currentSlab.EndMomentConnectionEffectivePercent.Value.Value == 0)
            {
                localStage.Add($"structure link attach rotation free range group \"{slabSlotName + "=" + "Link" + linkCounter}\"");
                localStage.Add($"structure link attach rotation free range group \"{slabSlotName + "=" + "Link" + ++linkCounter}\"");
            }
            else
            {
                double rate = currentSlab.EndMomentConnectionEffectivePercent.Value.Value / 100.0;
                // The spring stiffness is 3EI/L scaled by r/(1-r). For example, E=30e6, I=0.001
                // and L=10 give 9000; r=0.5 keeps 9000 and r=0.75 gives 27000. At r=1 the divisor
                // would be zero, but callers skip 100 percent.
                double calculatedElasticality = 3 * young * slabEquivalentInertiaPerUnit / currentSlab.Length.Value.Value * (rate / (1 - rate));

                localStage.Add($"structure link attach rotation linear range group \"{slabSlotName + "=" + "Link" + linkCounter}\"");
                localStage.Add($"structure link property rotation stiffness {DoubleToStringInvariant(calculatedElasticality)} range group \"{slabSlotName + "=" + "Link" + linkCounter}\"");

                localStage.Add(string.Empty);
                // The pre-increment moves to the second end link, which receives the same
                // stiffness as the first.
                localStage.Add($"structure link attach rotation linear range group \"{slabSlotName + "=" + "Link" + ++linkCounter}\"");
                localStage.Add($"structure link property rotation stiffness {DoubleToStringInvariant(calculatedElasticality)} range group \"{slabSlotName + "=" + "Link" + linkCounter}\"");
            }
        }
    }
}
