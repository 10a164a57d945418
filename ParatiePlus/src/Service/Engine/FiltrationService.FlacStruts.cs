/*
 * Builds the FLAC commands that insert or re-activate one strut and appends them in order to the
 * stage's command list. It first derives the cable's density, Young modulus and area from the
 * strut section and its steel or concrete material. It then writes the horizontal cable between
 * the two walls, its properties, and one link at each wall end. It adds an optional waler spring
 * on either end and an optional initial tension. The caller's link counter is advanced by two, and
 * the strut's history is added only when no counted earlier stage had it active.
 */
using System.IO.Compression;
using System.Runtime.CompilerServices;
using FormulasLibrary;
using log4net;
using ParatieAnalysis;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelChecker;
using PhysicalBase = ParatiePlusModel.Model.PhysicalQuantities.PhysicalBase;
namespace ParatiePlus.Service.Engine
{
    public partial class FiltrationService:IFiltrationService
    {
        
        
        
        /// <summary>
        /// Genera i comandi FLAC per l'inserimento o attivazione/modifica di un puntone.
        /// </summary>
        /// <param name="localStage">Lista stringhe in cui andare ad inserire i comandi</param>
        /// <param name="currentStrut">Oggetto puntone relativo agli elementi di Flac</param>
        /// <param name="linkCounter">Contatore link</param>
        /// <param name="flac2DInterfacePropertiesTO">Oggetto temporaneo contenente informazioni di base per Flac</param>
        /// <param name="strutSlotName">Nome dello slot / parete</param>
        private void GenerateStrutForFlac(ref List<string> localStage, Strut currentStrut, ref int linkCounter,
            Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO, string strutSlotName,
            Dictionary<Strut, Dictionary<Stage, StrutStageDependentData>> strutStageDepend, int stageIndex,
            Stage currentstage, ref List<string> strutHistories)
        {
            /*
             * Parametri supporto e puntoni:
             * massDensity = massDensity/gravity --> Peso proprio
             */
            var inertiaPerUnit = FormulasLibrary.FormulasLibrary.CalculateEquivalentInertiaPerUnit(currentStrut.Section)
                .Value;
            // The per-unit equivalent area is written as the cable cross-sectional-area. It is
            // also the divisor for strutYield, so a zero area makes that double division give
            // infinity rather than throw.
            var areaPerUnit = FormulasLibrary.FormulasLibrary.CalculateSectionEquivalentAreaPerUnit(currentStrut.Section)
                .Value.Value;
            double strutDensity = 0, strutYoung = 0, strutYield, strutDelta = 0, strutTotalStiffness;

            // For solid or pile sections, the steel values are taken only when the steel density
            // and its value are both non-null. Otherwise density, Young and delta all keep their
            // initial 0, and a cable with zero density and zero stiffness is still written.
            if (currentStrut.Section.SectionType == WallSectionTypeEnum.SOLID_OR_PILES)
            {
                if (currentStrut.Section.SteelMaterial.Density != null)
                {
                    if (currentStrut.Section.SteelMaterial.Density.Value != null)
                    {
                        strutDensity = currentStrut.Section.SteelMaterial.Density.Value.Value;
                        strutYoung = currentStrut.Section.SteelMaterial.Elastic.Value.Value;
                        strutDelta = flac2DInterfacePropertiesTO.DefaultDeltaForSteel.Value.Value;
                    }
                }
            }
            else
            {
                // For other section types, a steel section type selects the steel material with
                // the steel default delta, and anything else falls back to the concrete material
                // with the concrete default delta. These branches do not null-check the density.
                if (currentStrut.Section.SteelSectionType != SteelSectionTypeEnum.None)
                {
                    strutDensity = currentStrut.Section.SteelMaterial.Density.Value.Value;
                    strutYoung = currentStrut.Section.SteelMaterial.Elastic.Value.Value;
                    strutDelta = flac2DInterfacePropertiesTO.DefaultDeltaForSteel.Value.Value;
                }
                else
                {
                    strutDensity = currentStrut.Section.ConcreteMaterial.Density.Value.Value;
                    strutYoung = currentStrut.Section.ConcreteMaterial.Elastic.Value.Value;
                    strutDelta = flac2DInterfacePropertiesTO.DefaultDeltaForConcrete.Value.Value;
                }
            }

            // The material density is divided by gravity to give mass density, as the block
            // comment above notes. For example, 78.5 with a gravity of 9.81 gives about 8.0.
            strutDensity = strutDensity / flac2DInterfacePropertiesTO.Gravity;
            //questo non lo uso vale solo per i tiranti (anchor)
            strutYield = strutYoung / areaPerUnit / 10;

            // Generazione del puntone sul modello
            localStage.Add("; Generating the strut " + currentStrut.Name + currentStrut.Id);
            // The cable runs horizontally at the strut's Z, from the first wall's X to the second
            // wall's X, with a single segment. Its group name is Name and Id concatenated with no
            // separator. Later commands select it as slot=group, so this name and the slot must
            // stay identical in every command.
            localStage.Add("struct cable create by-line (" + DoubleToStringInvariant(currentStrut.Wall.X.Value.Value) + "," +
                           DoubleToStringInvariant(currentStrut.Z.Value.Value) + ") (" +
                           DoubleToStringInvariant(currentStrut.SecondWall.X.Value.Value) + "," +
                           DoubleToStringInvariant(currentStrut.Z.Value.Value) + ") id 1 segments 1 group \"" +
                           currentStrut.Name + currentStrut.Id + "\" slot \"" + strutSlotName + "\"");
            localStage.Add(String.Empty);

            // Spacing is the strut's horizontal spacing, so the per-unit area and density apply
            // per unit of out-of-plane length.
            localStage.Add("structure cable property density " + DoubleToStringInvariant(strutDensity) + " young " +
                           DoubleToStringInvariant(strutYoung) + " cross-sectional-area " +
                           DoubleToStringInvariant(areaPerUnit) + " spacing " +
                           DoubleToStringInvariant(currentStrut.HorizontalSpacing.Value.Value) +
                           " range group \"" + strutSlotName + "=" + currentStrut.Name + currentStrut.Id + "\"");
            // A strut that must not carry tension gets a zero tensile yield on the same slot=group
            // range as its other properties.
            if (currentStrut.IsTensionAllowed == false)
            {
                localStage.Add("structure cable property yield-tension 0 range group \"" + strutSlotName +
                               "=" + currentStrut.Name + currentStrut.Id + "\"");
            }

            // Grout stiffness, cohesion and friction are zero, so the cable has no shear coupling
            // to the zones along its length. It acts on the model only through its end links.
            localStage.Add("structure cable property grout-perimeter " + 1 + " grout-stiffness 0 grout-cohesion 0 " +
                           "grout-friction 0 range group \"" + strutSlotName + "=" + currentStrut.Name +
                           currentStrut.Id + "\"");
            localStage.Add(String.Empty);

            // Any links already in the strut's group are deleted before the two end links are
            // created, so repeating this for a later stage does not pile up links.
            localStage.Add("structure link delete range group \"" + strutSlotName + "=" + currentStrut.Name + currentStrut.Id + "\"");
            // The two end links are named from the counter. The first wall end gets
            // Link{linkCounter} and the second gets Link{linkCounter+1}. For example, a counter of
            // 4 creates Link4 and Link5 and leaves the counter at 6 on return. Each link targets
            // the zone node at the wall X and strut Z.
            localStage.Add("structure link create group \"Link" + linkCounter + "\" slot \"" + strutSlotName +
                           "\" target node range position-x " + DoubleToStringInvariant(currentStrut.Wall.X.Value.Value) +
                           " position-y " + DoubleToStringInvariant(currentStrut.Z.Value.Value) + " structure-type cable");
            localStage.Add("structure link create group \"Link" + (linkCounter + 1) + "\" slot \"" + strutSlotName +
                           "\" target node range position-x " +
                           DoubleToStringInvariant(currentStrut.SecondWall.X.Value.Value) + " position-y " +
                           DoubleToStringInvariant(currentStrut.Z.Value.Value) + " structure-type cable");

            // Free rotation on both links pins the cable to the walls, so no bending moment is
            // passed through the connection.
            localStage.Add("structure link attach rotation free range group \"" + strutSlotName + "=Link" +
                           linkCounter + "\"");
            localStage.Add("structure link attach rotation free range group \"" + strutSlotName + "=Link" +
                           (linkCounter + 1) + "\"");
            localStage.Add(String.Empty);

            // A left waler always acts on the first link and a right waler on the second. The two
            // checks are independent, so a strut can have both, either or neither.
            if (currentStrut.HasLeftWaler == true || currentStrut.HasRightWaler == true)
            {
                if (currentStrut.HasLeftWaler == true)
                {
                    localStage.Add("; Generating the waler " + currentStrut.Waler.Name + currentStrut.Waler.Id +
                                   " on the left side");
                    // The waler replaces the link's x connection with a linear spring whose
                    // stiffness comes from CalculateWalerStiffness with the strut's horizontal
                    // spacing and 0. The attach, stiffness and rotation commands all range on the
                    // same link group and waler X,Z position, so they must target the same link.
                    localStage.Add("structure link attach x linear" + " range group \"" + strutSlotName + "=Link" +
                                   linkCounter + "\"" + " position-x " + DoubleToStringInvariant(currentStrut.Waler.X.Value.Value) +
                                   " position-y " +
                                   DoubleToStringInvariant(currentStrut.Waler.Z.Value.Value));
                    localStage.Add("structure link property x stiffness " +
                                   DoubleToStringInvariant(CalculateWalerStiffness(
                                       currentStrut.HorizontalSpacing.Value.Value, 0,
                                       currentStrut.Waler)) +
                                   " " + "range group \"" +
                                   strutSlotName + "=Link" + linkCounter + "\"" +
                                   " position-x " + DoubleToStringInvariant(currentStrut.Waler.X.Value.Value) +
                                   " position-y " +
                                   DoubleToStringInvariant(currentStrut.Waler.Z.Value.Value));
                    // Once the waler spring is set, rotation at this end is made rigid, replacing
                    // the free rotation attached above.
                    localStage.Add("structure link attach rotation rigid " + "range group \"" + strutSlotName + "=Link" +
                                   linkCounter + "\"" + " position-x " + DoubleToStringInvariant(currentStrut.Waler.X.Value.Value) +
                                   " position-y " + DoubleToStringInvariant(currentStrut.Waler.Z.Value.Value));
                    localStage.Add(String.Empty);
                }

                if (currentStrut.HasRightWaler == true)
                {
                    localStage.Add("; Generating the waler " + currentStrut.SecondWaler.Name +
                                   currentStrut.SecondWaler.Id + " on the right side");
                    // The mirror of the left-waler commands, using the second waler's position and
                    // the second link, Link{linkCounter+1}.
                    localStage.Add("structure link attach x linear" + " range group \"" + strutSlotName + "=Link" +
                                   (linkCounter + 1) + "\"" + " position-x " +
                                   DoubleToStringInvariant(currentStrut.SecondWaler.X.Value.Value) + " position-y " +
                                   DoubleToStringInvariant(currentStrut.SecondWaler.Z.Value.Value));
                    localStage.Add("structure link property x stiffness " +
                                   DoubleToStringInvariant(CalculateWalerStiffness(
                                       currentStrut.HorizontalSpacing.Value.Value, 0,
                                       currentStrut.SecondWaler)) + " " + "range group \"" + strutSlotName + "=Link" +
                                   (linkCounter + 1) + "\"" + " position-x " +
                                   DoubleToStringInvariant(currentStrut.SecondWaler.X.Value.Value) + " position-y " +
                                   DoubleToStringInvariant(currentStrut.SecondWaler.Z.Value.Value));
                    localStage.Add(String.Empty);
                    localStage.Add("structure link attach rotation rigid " + "range group \"" + strutSlotName + "=Link" +
                                   (linkCounter + 1) + "\"" + " position-x " +
                                   DoubleToStringInvariant(currentStrut.SecondWaler.X.Value.Value) + " position-y " +
                                   DoubleToStringInvariant(currentStrut.SecondWaler.Z.Value.Value));
                    localStage.Add(String.Empty);
                }
            }

            // Any nonzero pre-stress, positive or negative, is applied as an initial cable tension
            // on the strut group. Exactly zero writes nothing.
            var preStress = currentStrut.PreStress.Value.Value;
            if (Math.Abs(preStress) > 0)
            {
                localStage.Add("; Adjust initial tension");
                localStage.Add("structure cable apply tension value " + DoubleToStringInvariant(preStress) +
                               " range group \"" + strutSlotName + "=" + currentStrut.Name + currentStrut.Id + "\"");
            }

            // The counter moves on only after every command above has used linkCounter and
            // linkCounter+1, so the next strut gets fresh link names. It is a ref parameter, so
            // the caller sees the new value.
            linkCounter = linkCounter + 2;

            var counterPullStrut = 0;
            // Every pass reads the entry for the stage at position i, so the count is the number
            // of earlier stages where the strut is active. When stageIndex is 1 or less the loop does not run. A strut
            // or stage missing from strutStageDepend throws on lookup.
            for (int i = 0; i < stageIndex - 1; i++)
            {
                if (strutStageDepend[currentStrut][currentstage.Parent.StageList[i]].Active == true)
                {
                    counterPullStrut++;
                }
            }

            // A strut with no active entry among the stages the loop counted is treated as first
            // appearing now, and only then is its history added to strutHistories. For example,
            // with stageIndex 3 the loop checks stages 0 and 1. If neither is active, the history
            // is generated here; if either is active, it is skipped.
            if (counterPullStrut <= 0)
            {
                GenerateTiebackHistory(ref strutHistories, currentStrut);
            }
        }
    }
}
