using System;
using System.Collections.Generic;
using System.Linq;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;


namespace ParatiePlus.Service.Engine
{
    /// <summary>
    /// Servizio per la traduzione del model relativo alle paratie nel codice FLAC2D
    /// </summary>
    public partial class FiltrationService : IFiltrationService
    {
        /// <summary>
        /// Controlla le informazioni dei carichi lineari a muro negli stage per la generazione in FLAC
        /// </summary>
        private void CheckWallLineLoadsPerStage(ref List<string> localStage, int stageIndex, Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            List<WallLineLoad> wallLineLoads = designSection.WallLineLoadList;
            Dictionary<WallLineLoad, Dictionary<Stage, ParatiePlusModel.Model.WallLineLoadStageDependentData>> wallLineLoadsStageDepend = designSection.StageWallLineLoadDependentDataDictionary;

            string stage = string.Empty;
            string commandFirstPart = "structure node apply";

            // Entries are read by position. Each key is then matched by Id to an object in
            // WallLineLoadList, and that object is used to index the dictionaries. It must
            // therefore be the same key object, or the lookup will throw.
            for (int j = 0; j < wallLineLoadsStageDepend.Count; j++)
            {
                // Recupero la key associata all'indice corrente, ossia il wall line load in considerazione
                WallLineLoad tmpWallLLoad = wallLineLoads.FirstOrDefault(x => x.Id == wallLineLoadsStageDepend.ElementAt(j).Key.Id);
                // The current stage object is used as the key into each load's stage dictionary.
                // Every stage must therefore have an entry for every load.
                Stage tmpStage = designSection.StageList[stageIndex];

                // Recupero le informazioni del multiplier per determinare se e quanto caricare
                double tmpStageMultiplier = wallLineLoadsStageDepend[tmpWallLLoad][tmpStage].Multiplier.Value.Value;
                bool isWallLLActive = wallLineLoadsStageDepend[tmpWallLLoad][tmpStage].Active;
                // The load is applied at the node at the wall's x and the load's elevation. Values
                // are written with invariant culture so the decimal separator stays a point.
                string range = "range position-x " + DoubleToStringInvariant(tmpWallLLoad.Wall.X.Value.Value) + " ";
                range = range + " position-y " + DoubleToStringInvariant(tmpWallLLoad.Elevation.Value.Value);
                double pxval = tmpWallLLoad.Px.Value.Value;
                double pyval = tmpWallLLoad.Pz.Value.Value;
                double mval = tmpWallLLoad.M.Value.Value;

                double intensityMultiplierFactor = 0;
                if (isWallLLActive)
                {
                    // Controllo se si tratta dello stage iniziale
                    if (stageIndex > 0)
                    {
                        // Recupero le informazioni relative al load nello stage precedente
                        Stage prevStage = designSection.StageList[stageIndex - 1];
                        bool isPrevStageActive = wallLineLoadsStageDepend[tmpWallLLoad][prevStage].Active;

                        // Controllo se nello stage precedente c'era già
                        if (isPrevStageActive)
                        {
                            // Ricavo il valore di moltiplicatore dello stage precedente
                            double tmpStageMultiplierPrev = wallLineLoadsStageDepend[tmpWallLLoad][prevStage].Multiplier.Value.Value;

                            // Controllo se il valore corrente è diverso da quello precedente
                            // Nel caso dovessero essere uguali non inserisco nessun load per evitare di scrivere righe con moltiplicatore da sommare uguali a 0
                            if (tmpStageMultiplierPrev != tmpStageMultiplier)
                            {
                                // Loads are applied incrementally with "add", so only the change
                                // in multiplier is sent. Example: previous multiplier 0.5 and
                                // current 1.2 give a factor of 0.7, and a Px of 10 becomes a force
                                // of 7.
                                intensityMultiplierFactor = tmpStageMultiplier - tmpStageMultiplierPrev;
                                stage = commandFirstPart + " force " + "(" + DoubleToStringInvariant(pxval * intensityMultiplierFactor) + "," + DoubleToStringInvariant(pyval * intensityMultiplierFactor) + ")"
                                    + " add moment " + DoubleToStringInvariant(mval * intensityMultiplierFactor)
                                                                                       + " add " + range;
                                localStage.Add(stage);
                            }
                        }
                        else
                        {
                            // Non ad un precedente stage di scavo
                            intensityMultiplierFactor = tmpStageMultiplier;
                            stage = commandFirstPart + " force " + "(" + DoubleToStringInvariant(pxval * intensityMultiplierFactor) + "," + DoubleToStringInvariant(pyval * intensityMultiplierFactor) + ")"
                                + " add moment " + DoubleToStringInvariant(mval * intensityMultiplierFactor)
                                                                                            + " add " + range;
                            localStage.Add(stage);
                        }
                    }
                    else
                    {
                        // At the first stage, an active load is applied in full with its own
                        // multiplier.
                        intensityMultiplierFactor = tmpStageMultiplier;
                        stage = commandFirstPart + " force " + "(" + DoubleToStringInvariant(pxval * intensityMultiplierFactor) + "," + DoubleToStringInvariant(pyval * intensityMultiplierFactor) + ")"
                            + " add moment " + DoubleToStringInvariant(mval * intensityMultiplierFactor)
                                                                                   + " add " + range;
                        localStage.Add(stage);
                    }
                }
                else
                {
                    // Inactive at the first stage means nothing has been applied, so no command is
                    // needed.
                    if (stageIndex > 0)
                    {
                        // Recupero le informazioni relative al load nello stage precedente
                        Stage prevStage = designSection.StageList[stageIndex - 1];
                        bool isPrevStageActive = wallLineLoadsStageDepend[tmpWallLLoad][prevStage].Active;

                        // Controllo se anche nello stage precedente era inattivo
                        // Nel caso dovesse risultare inattivo anche nello stage precedente non mando nessun comando
                        if (isPrevStageActive)
                        {
                            // Ricavo il valore di moltiplicatore dello stage precedente
                            double tmpStageMultiplierPrev = wallLineLoadsStageDepend[tmpWallLLoad][prevStage].Multiplier.Value.Value;

                            // Se il load risulta presente nello stage precedente in FLAC aggiorno la magnitudine così da azzerare il suo effetto
                            intensityMultiplierFactor = -tmpStageMultiplierPrev;
                            stage = commandFirstPart + " force " + "(" + DoubleToStringInvariant(pxval * intensityMultiplierFactor) + "," + DoubleToStringInvariant(pyval * intensityMultiplierFactor) + ")"
                                + " add moment " + DoubleToStringInvariant(mval * intensityMultiplierFactor)
                                                                                    + " add " + range;
                            localStage.Add(stage);
                        }
                    }
                }
            }

        }

        // Funzione per controllare se il Surcharge è attivo in uno stage specifico
        private bool CheckIfThereIsAnyActiveLoadInStage(int stageIndex)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();

            // Verifico se almeno un surcharger è attivo
            if (designSection.StageSurfaceSurchargeDependentDataDictionary.Values
                .Where(x => x.ElementAt(stageIndex).Value.Active)
                .ToList().Count > 0)
                return true;

            // Verifico se surcharges è attivo
            if (designSection.StageList.ElementAt(stageIndex).Surcharges.IncludeSurcharges)
                return true;

            return false;

        }

        /// <summary>
        /// Controlla le informazioni dei sovraccarichi superficiali negli stage per la generazione in FLAC
        /// </summary>
        private void CheckSurfaceSurchargerPerStage(ref List<string> localStage, int stageIndex, Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            List<SurfaceSurcharge> surfaceSurchargers = designSection.SurfaceSurchargeList;
            Dictionary<SurfaceSurcharge, Dictionary<Stage, ParatiePlusModel.Model.SurfaceSurchargeStageDependentData>> surfaceSurchargersStageDepend = designSection.StageSurfaceSurchargeDependentDataDictionary;

            for (int j = 0; j < surfaceSurchargersStageDepend.Count; j++)
            {
                // Recupero la key associata all'indice corrente, ossia il surface surcharge in considerazione
                SurfaceSurcharge tmpSurcharger = surfaceSurchargers.FirstOrDefault(x => x.Id == surfaceSurchargersStageDepend.ElementAt(j).Key.Id);
                Stage tmpStage = designSection.StageList[stageIndex];

                // Recupero le informazioni del multiplier per determinare se e quanto caricare
                double tmpStageMultiplier = surfaceSurchargersStageDepend[tmpSurcharger][tmpStage].Multiplier.Value.Value;
                bool isSurfLLActive = surfaceSurchargersStageDepend[tmpSurcharger][tmpStage].Active;

                if (isSurfLLActive)
                {
                    // Controllo se si tratta dello stage iniziale
                    if (stageIndex > 0)
                    {
                        // Recupero le informazioni relative al load nello stage precedente
                        Stage prevStage = designSection.StageList[stageIndex - 1];
                        bool isPrevStageActive = surfaceSurchargersStageDepend[tmpSurcharger][prevStage].Active;

                        // Controllo se nello stage precedente c'era già
                        if (isPrevStageActive)
                        {
                            // Ricavo il valore di moltiplicatore dello stage precedente
                            double tmpStageMultiplierPrev = surfaceSurchargersStageDepend[tmpSurcharger][prevStage].Multiplier.Value.Value;

                            // Controllo se il valore corrente è diverso da quello precedente
                            // Nel caso dovessero essere uguali non inserisco nessun load per evitare di scrivere righe con moltiplicatore da sommare uguali a 0
                            if (tmpStageMultiplierPrev != tmpStageMultiplier)
                            {
                                // A changed multiplier is handled by cancelling the old surcharge
                                // in full and then applying the new one, not by sending a
                                // difference. The cancel line must come first so that both target
                                // the same group before the new value goes in.
                                localStage.AddRange(DeactivateSurfaceSurchargePerStageForFlac(tmpSurcharger, tmpStageMultiplierPrev, flac2DInterfacePropertiesTO.ZoneLengthDefault));
                                localStage.AddRange(GenerateSurfaceSurchargePerStageForFlac(tmpSurcharger, tmpStageMultiplier, flac2DInterfacePropertiesTO.ZoneLengthDefault));
                            }
                        }
                        else
                        {
                            // Non ad un precedente stage di scavo
                            localStage.AddRange(GenerateSurfaceSurchargePerStageForFlac(tmpSurcharger, tmpStageMultiplier, flac2DInterfacePropertiesTO.ZoneLengthDefault));
                        }
                    }
                    else
                    {
                        localStage.AddRange(GenerateSurfaceSurchargePerStageForFlac(tmpSurcharger, tmpStageMultiplier, flac2DInterfacePropertiesTO.ZoneLengthDefault));
                    }
                }
                else
                {
                    if (stageIndex > 0)
                    {
                        // Recupero le informazioni relative al load nello stage precedente
                        Stage prevStage = designSection.StageList[stageIndex - 1];
                        bool isPrevStageActive = surfaceSurchargersStageDepend[tmpSurcharger][prevStage].Active;

                        // Controllo se anche nello stage precedente era inattivo
                        // Nel caso dovesse risultare inattivo anche nello stage precedente non mando nessun comando
                        if (isPrevStageActive)
                        {
                            // Ricavo il valore di moltiplicatore dello stage precedente
                            double tmpStageMultiplierPrev = surfaceSurchargersStageDepend[tmpSurcharger][prevStage].Multiplier.Value.Value;

                            // Se il load risulta presente nello stage precedente in FLAC aggiorno la magnitudine così da azzerare il suo effetto
                            localStage.AddRange(DeactivateSurfaceSurchargePerStageForFlac(tmpSurcharger, tmpStageMultiplierPrev, flac2DInterfacePropertiesTO.ZoneLengthDefault));
                        }
                    }
                }
            }
        }


        private List<string> GenerateSurfaceSurchargePerStageForFlac(SurfaceSurcharge current, double factor, ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength zoneLength)
        {
            List<string> res = new List<string>();

            // The tolerance is one tenth of the default zone length. It is used to pick the grid
            // points that fall on the surcharge line. Example: a zone length of 0.5 gives 0.05.
            double tol = zoneLength.Value.Value / 10;

            string group = GetGroupForSurfaceSurcharge(current);

            if (current.Concentrated)
            {
                res.Add($";Generating fish for concentrated surcharge {current.Name}{current.Id}");
                // The load is negated when it is applied. The deactivation routine sends the same
                // value without the sign, so the two calls cancel out in the solver.
                res.AddRange(GenerateSurchargesFishCallWithParameters(-(double)current.Resultant * factor, current.StartX.Value.Value, current.Quota.Value.Value, tol, group, null, null));
            }
            else
            {
                res.Add($";Generating fish for distributed surcharge {current.Name}{current.Id}");
                // For a distributed load, the end pressure is scaled and negated in the same way
                // as the start pressure, so a trapezoidal load keeps its shape under the
                // multiplier.
                res.AddRange(GenerateSurchargesFishCallWithParameters(-(double)current.StartPressure * factor, current.StartX.Value.Value, current.Quota.Value.Value, tol, group, -factor * current.EndPressure.Value, current.EndX.Value.Value));
            }

            return res;
        }

        private string GetGroupForSurfaceSurcharge(SurfaceSurcharge current)
        {
            string group = string.Empty;
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            // Controllo direzione del sovraccarico
            bool isSurchargeGoingLeftToRight = current.Wall.ExitCosine.Value.Value > 0;

            // Sovraccarico applicato al muro corrente in entrambe le direzioni
            if (current.ApplytoBothWalls)
            {
                // A surcharge that applies to both walls always goes to the region between them,
                // whatever its direction.
                group = "MIDDLE";
            }
            // Sovraccarico applicato al muro sinistro
            else if (current.Wall.WallPlacement.Equals(ParatiePlusModel.Model.WallPlacementEnum.LEFT))
            {
                bool isWallRightExists = (designSection.WallRight != null && designSection.WallRight.IsEnabled);

                // The group names the solver region that receives the surcharge. With a single
                // left wall, the side away from the excavation is "RIGHT". When a right wall
                // exists, the region between the walls is "MIDDLE".
                group = isSurchargeGoingLeftToRight ? "LEFT" : (isWallRightExists) ? "MIDDLE" : "RIGHT";
            }
            // Sovraccarico applicato al muro destro
            else if (current.Wall.WallPlacement.Equals(ParatiePlusModel.Model.WallPlacementEnum.RIGHT))
            {
                bool isWallLeftExists = (designSection.WallLeft != null && designSection.WallLeft.IsEnabled);

                // This mirrors the left-wall rule. The "MIDDLE" region exists only when the left
                // wall is present and enabled.
                group = isSurchargeGoingLeftToRight ? (isWallLeftExists ? "MIDDLE" : "LEFT") : "RIGHT";
            }

            return group;
        }

        private List<string> DeactivateSurfaceSurchargePerStageForFlac(SurfaceSurcharge current, double factor, ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength zoneLength)
        {
            List<string> res = new List<string>();

            double tol = zoneLength.Value.Value / 10;

            string group = GetGroupForSurfaceSurcharge(current);

            if (current.Concentrated)
            {
                res.Add($";Generating fish for deactivating concentrated surcharge {current.Name}{current.Id}");
                // This carries the opposite sign to the generation routine. Called with the
                // previous stage's multiplier, it removes what that stage added.
                res.AddRange(GenerateSurchargesFishCallWithParameters((double)current.Resultant * factor, current.StartX.Value.Value, current.Quota.Value.Value, tol, group, null, null));
            }
            else
            {
                res.Add($";Generating fish for deactivating distributed surcharge {current.Name}{current.Id}");
                res.AddRange(GenerateSurchargesFishCallWithParameters((double)current.StartPressure * factor, current.StartX.Value.Value, current.Quota.Value.Value, tol, group, factor * current.EndPressure.Value, current.EndX.Value.Value));
            }

            return res;
        }

        /// <summary>
        /// Controlla il Surcharges e genera la command line
        /// </summary>
        private void CheckSurchargesPerStage(ref List<string> localStage, int stageIndex, Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();

            // The first stage has nothing earlier to compare against. Surcharges are written in
            // full only if that stage includes them.
            if (stageIndex == 0)
            {
                if (!designSection.StageList.ElementAt(stageIndex).Surcharges.IncludeSurcharges)
                    return;

                localStage.AddRange(GenerateSurchargesPerStage(stageIndex, flac2DInterfacePropertiesTO.ZoneLengthDefault, false, true));

                return;
            }

            Surcharges surcharges1 = designSection.StageList.ElementAt(stageIndex).Surcharges;
            Surcharges surcharges0 = designSection.StageList.ElementAt(stageIndex - 1).Surcharges;


            // Controllo se i Surcharges sono stati abilitati in entrambi gli stage
            if (!surcharges0.IncludeSurcharges && !surcharges1.IncludeSurcharges)
                return;

            // Surcharges were switched off: the previous stage's values are cancelled.
            if (surcharges0.IncludeSurcharges && !surcharges1.IncludeSurcharges)
            {
                localStage.AddRange(GenerateSurchargesPerStage(stageIndex, flac2DInterfacePropertiesTO.ZoneLengthDefault, true, false));
            }

            else if (!surcharges0.IncludeSurcharges && surcharges1.IncludeSurcharges)
            {
                localStage.AddRange(GenerateSurchargesPerStage(stageIndex, flac2DInterfacePropertiesTO.ZoneLengthDefault, false, true));
            }

            else if (surcharges0.IncludeSurcharges && surcharges1.IncludeSurcharges)
            {
                // Both stages include surcharges. Commands are written only when the parameters
                // differ. Per side, the left routine then emits only the changed parts.
                bool isToContinue = CheckIfSurchargesParametersAreSameAsInPreviousStage(stageIndex);

                if (isToContinue)
                    return;

                localStage.AddRange(GenerateSurchargesPerStage(stageIndex, flac2DInterfacePropertiesTO.ZoneLengthDefault, false, false));
            }
        }

        private List<string> GenerateSurchargesPerStage(int stageIndex, ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength zoneLength, bool isToCancel = false, bool directAdding = false)
        {
            List<string> currentStage = new List<string>();

            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            bool isWallLeftExists = (designSection.WallLeft != null && designSection.WallLeft.IsEnabled);
            bool isWallRightExists = (designSection.WallRight != null && designSection.WallRight.IsEnabled);
            // The same one-tenth tolerance is used here as for surface surcharges, so the node
            // selections match.
            double tol = zoneLength.Value.Value / 10;

            if (isWallLeftExists)
                currentStage.AddRange(GenerateLeftOverloads(stageIndex, tol, isToCancel, directAdding));

            // The left wall is handled before the right wall. Both are skipped when their wall is
            // missing or disabled.
            if (isWallRightExists)
                currentStage.AddRange(GenerateRightOverloads(stageIndex, tol, isToCancel, directAdding));

            return currentStage;
        }

        private List<string> GenerateLeftOverloads(int stageIndex, double tol, bool isToCancelPrevious, bool directAdding)
        {
            List<string> currentStage = new List<string>();

            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            ParatiePlusModel.Model.ModelObject.Surcharges currStageSurcharges = designSection.StageList.ElementAt(stageIndex).Surcharges; // Surcharges stage corrente
            // At the first stage, a default Surcharges object stands for the previous one, so that
            // comparisons and differences have a baseline.
            ParatiePlusModel.Model.ModelObject.Surcharges prevStageSurcharges = (stageIndex == 0) ? new Surcharges() : designSection.StageList.ElementAt(stageIndex - 1).Surcharges; // Surcharges stage precedente, se esiste
            bool isToAddOverloadsInRightWall = (designSection.WallRight != null && designSection.WallRight.IsEnabled);

            double leftXLimit = designSection.XMin.Value.Value;
            double middleXCoord = designSection.WallLeft.X.Value.Value;
            // With two walls, the region for this wall ends at the midpoint between them, so each
            // wall's surcharges stay on its own side. Example: walls at x 0 and 20 give a limit of
            // 10. With one wall, the region runs to XMax.
            double intermediateXLimit = isToAddOverloadsInRightWall ? (designSection.WallLeft.X.Value.Value + designSection.WallRight.X.Value.Value) / 2 : designSection.XMax.Value.Value;
            bool isLeftToRight = designSection.WallLeft.ExitCosine.Value.Value > 0;

            // Controllo direzione di scavo del muro sinistro
            double initX, endX, finalInitX, finalEndX;
            string mainGroup, secondaryGroup;

            // The exit cosine sets which side is uphill. The main group and the x range swap with
            // it, so uphill always lies on the side the wall faces away from.
            if (isLeftToRight)
            {
                // Impostazioni load sinistro
                initX = leftXLimit;
                endX = middleXCoord;

                // Impostazioni load destro
                finalInitX = middleXCoord;
                finalEndX = intermediateXLimit;

                // Impostazioni gruppi
                mainGroup = "LEFT";
                secondaryGroup = isToAddOverloadsInRightWall ? "MIDDLE" : "RIGHT";
            }
            else
            {
                // Impostazioni load sinistro
                initX = middleXCoord;
                endX = intermediateXLimit;

                // Impostazioni load destro
                finalInitX = leftXLimit;
                finalEndX = middleXCoord;

                // Impostazioni gruppi
                mainGroup = isToAddOverloadsInRightWall ? "MIDDLE" : "RIGHT";
                secondaryGroup = "LEFT";
            }

            // Controllo se vanno annullati i sovraccarichi dello stage precedente
            if (isToCancelPrevious)
            {
                currentStage.Add(";Generating fish to cancel left uphill surcharge of the previous stage");
                // These cancel values carry no minus sign, unlike the direct-adding branch below,
                // so they undo what that branch applied. They use the previous stage's values
                // because those are what the solver currently holds.
                currentStage.AddRange(GenerateSurchargesFishCallWithParameters((double)prevStageSurcharges.UphillSurchargeLeft, initX, (double)prevStageSurcharges.UphillElevationLeft, tol, mainGroup, null, endX));

                currentStage.Add(";Generating fish to cancel left downhill surcharge of the previous stage");
                currentStage.AddRange(GenerateSurchargesFishCallWithParameters((double)prevStageSurcharges.DownhillSurchargeLeft, finalInitX, (double)prevStageSurcharges.DownhillElevationLeft, tol, secondaryGroup, null, finalEndX));
            }
            else
            {
                if (directAdding)
                {
                    currentStage.Add(";Generating fish for left uphill surcharge");
                    currentStage.AddRange(GenerateSurchargesFishCallWithParameters(-(double)currStageSurcharges.UphillSurchargeLeft, initX, (double)currStageSurcharges.UphillElevationLeft, tol, mainGroup, null, endX));

                    currentStage.Add(";Generating fish for left downhill surcharge");
                    currentStage.AddRange(GenerateSurchargesFishCallWithParameters(-(double)currStageSurcharges.DownhillSurchargeLeft, finalInitX, (double)currStageSurcharges.DownhillElevationLeft, tol, secondaryGroup, null, finalEndX));
                }
                else
                {
                    // Uphill and downhill are compared separately, so only the part whose
                    // surcharge or elevation changed produces commands.
                    if (!this.CompareSurchargeParameters(currStageSurcharges.UphillSurchargeLeft, currStageSurcharges.UphillElevationLeft, prevStageSurcharges.UphillSurchargeLeft, prevStageSurcharges.UphillElevationLeft))
                    {
                        currentStage.AddRange(GetLeftUphillForScript(initX, endX, stageIndex, tol, mainGroup));
                    }

                    if (!this.CompareSurchargeParameters(currStageSurcharges.DownhillSurchargeLeft, currStageSurcharges.DownhillElevationLeft, prevStageSurcharges.DownhillSurchargeLeft, prevStageSurcharges.DownhillElevationLeft))
                    {
                        currentStage.AddRange(GetLeftDownhillForScript(finalInitX, finalEndX, stageIndex, tol, secondaryGroup));
                    }
                }
            }

            return currentStage;
        }

        private IEnumerable<string> GetLeftDownhillForScript(double initX, double endX, int stageIndex, double tol, string group)
        {
            List<string> res = new List<string>();

            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            ParatiePlusModel.Model.ModelObject.Surcharges currStageSurcharges = designSection.StageList.ElementAt(stageIndex).Surcharges; // Surcharges stage corrente
            ParatiePlusModel.Model.ModelObject.Surcharges prevStageSurcharges = (stageIndex == 0) ? new Surcharges() : designSection.StageList.ElementAt(stageIndex - 1).Surcharges; // Surcharges stage precedente, se esiste

            if (currStageSurcharges.DownhillElevationLeft.Value.Value.Equals(prevStageSurcharges.DownhillElevationLeft.Value.Value))
            {
                // When the elevation is unchanged, one call with the difference is enough. Because
                // applied loads are negated, prev - curr equals -(curr - prev). Example: prev 20,
                // curr 30 gives -10, which adds 10 more.
                double loadDiff = prevStageSurcharges.DownhillSurchargeLeft - currStageSurcharges.DownhillSurchargeLeft;
                res.Add(GetCommentForFishForLoads(currStageSurcharges.DownhillSurchargeLeft.Value.Value, "left downhill"));
                res.AddRange(GenerateSurchargesFishCallWithParameters(loadDiff, initX, currStageSurcharges.DownhillElevationLeft.Value.Value, tol, group, null, endX));
            }
            else
            {
                // Controllo se il valore era già stato impostato nello stage precedente
                if (!prevStageSurcharges.DownhillSurchargeLeft.Value.Value.Equals(0))
                {
                    // Mando l'opposto del valore dello stage precedente per resettare la precedente impostazione
                    res.Add(";Generating fish to cancel left downhill surcharge of the previous stage");
                    // The old load is cancelled at the previous stage's elevation, since that is
                    // where it was applied.
                    res.AddRange(GenerateSurchargesFishCallWithParameters((double)prevStageSurcharges.DownhillSurchargeLeft, initX, prevStageSurcharges.DownhillElevationLeft.Value.Value, tol, group, null, endX));
                }

                // Se il nuovo valore non è 0 allora effettuo la modifica
                if (currStageSurcharges.DownhillSurchargeLeft.Value.HasValue && currStageSurcharges.DownhillSurchargeLeft.Value.Value != 0)
                {
                    res.Add(";Generating fish for left downhill surcharge");
                    res.AddRange(GenerateSurchargesFishCallWithParameters(-(double)currStageSurcharges.DownhillSurchargeLeft, initX, currStageSurcharges.DownhillElevationLeft.Value.Value, tol, group, null, endX));
                }
            }

            return res;
        }
    }
}
