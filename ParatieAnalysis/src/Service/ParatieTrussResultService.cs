/*
 * Gathers truss force results for one structural element from a Postpara result and stores them
 * for both walls of the stage's parent, keyed by wall, design assumption, stage and element.
 * Populate collects entries for the requested stage, and its reference stage when incremental
 * results apply, into a local tree, optionally scaling force by the design assumption. A second
 * pass writes only the requested stage into the persistent tree as an increment, an empty entry or
 * a copy. GetTrussResult and GetEnvelope read that tree, and GetTrusUom gives the force unit of
 * the last matching set.
 */
using ParatieAnalysis.Output;
using ParatieAnalysis.Result;
using ParatieAnalysis.Utils;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;

namespace ParatieAnalysis.Service
{
    /// <summary>
    /// Results accumulate across Populate calls because the persistent tree is never cleared here.
    /// </summary>
    public class ParatieTrussResultService
    {
        /// <summary>
        /// Holds requested-stage results only, one copy per wall.
        /// </summary>
        private TrusResult _trussResult;
        /// <summary>
        /// Rebuilt per wall and element on each GetEnvelope call.
        /// </summary>
        private TrusEnvelope _trussEnvelope;

        /// <summary>
        /// Null until a matching result set is seen; empty text when that set has no force unit.
        /// </summary>
        private String? _trussResultUom;
        

        /// <summary>
        /// Assigned only when Populate collects something, alongside Populated.
        /// </summary>
        public DesignSection DesignSection { get; private set; }
        public DesignAssumption DesignAssumption { get; private set; }


        /// <summary>
        /// True after the first Populate that stores results; never reset.
        /// </summary>
        public bool Populated { get; private set; }

        public ParatieTrussResultService()
        {
            _trussResult = new TrusResult();
            _trussEnvelope = new TrusEnvelope();

        }

        /// <summary>
        /// A null result or ResultSetList leaves everything unchanged. Example: with stage 4 and
        /// reference stage 2, entries mapped to 4 or 2 are collected under both walls, then each
        /// wall stores for stage 4 the increment of 4 over 2.
        /// </summary>
        public void Populate(Postpara result, BaseStructuralElement structuralElement, Stage stage, DesignSection designSection, DesignAssumption designAssumption, bool ignoreIncremental)
        {
            if (result != null && result.ResultSetList != null)
            {
                TrusResult trusResult = new TrusResult();

                // Scaling below requires this property to exist with a value greater than zero.
                ParatiePlusModel.Model.ModelObject.DesignAssumptionProperty? fDesign = ParatiePlusModelAnalyzer.DesignAssumptionUtils.GetDesignAssumptionProperty(designAssumption.PropertyList, "F_dead_load_unfavour");
                int stageId = stage.Id;
                // -1 means no reference stage; negative ids from GetReferenceStageId also skip
                // reference collection.
                int refStageId = -1;
                if (!ignoreIncremental)
                {
                    refStageId = IncrementalResultsSettings.GetReferenceStageId(stageId);
                }
                int resultStageId = -1;

                foreach (ResultSet resultSet in result.ResultSetList)
                {
                    // Compared after trimming; sets with a null Info, Keyword or Stage are
                    // skipped.
                    if (resultSet != null && resultSet.Info != null && resultSet.Info.Keyword != null && resultSet.Info.Keyword.Trim().Equals(Constants.KeywordTrusResults) &&
                        resultSet.Info.Stage != null && resultSet.Info.Stage.Trim().Equals(Constants.AllStepsIncluded))
                    {
                        // Only sets whose Group resolves to this element's id are used; the set's
                        // Wall name is not read here.
                        int? rsElementId = ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Group);
                        if (rsElementId != null && rsElementId == structuralElement.Id)
                        {
                            // Walls come from the stage's parent, so the same truss result is
                            // filed under both its left and right wall.
                            int wallLeftId = stage.Parent.WallLeft.Id;
                            int wallRightId = stage.Parent.WallRight.Id;

                            foreach (Entry entry in resultSet.EntryList)
                            {
                                // Clone so the force rewrite changes a copy rather than the
                                // Postpara entry.
                                Entry newEntry = CloneUtils.CloneEntry(entry);
                                rsElementId = Conversion.TranslateParatieStageToStageId(designSection, newEntry.Step);
                                // An unmapped step gives -1, kept only if stageId is also -1.
                                resultStageId = rsElementId ?? -1;
                                if (resultStageId == stageId || (refStageId >= 0 && resultStageId == refStageId))
                                {
                                    if (fDesign != null && fDesign.Value > 0)
                                    {
                                        try
                                        {
                                            // If parsing or scaling throws, the raw force text is
                                            // kept; otherwise the scaled value is written with
                                            // en-US formatting.
                                            double rawForceValue = Conversion.StringToDouble(newEntry.Force);
                                            newEntry.Force = ParatiePlusModelAnalyzer.DesignAssumptionUtils.ApplyDesignAssumptionToActionResults(rawForceValue, designAssumption).ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    // Both walls receive the same Entry object in the local tree;
                                    // the second pass then stores a separate clone or increment
                                    // per wall. If both ids are equal, the second assignment
                                    // simply overwrites the first.
                                    trusResult.GetByWall(wallLeftId).GetByDesignAssumption(designAssumption.Id).GetByStage(resultStageId).GetByElement(structuralElement.Id).Result = newEntry;
                                    trusResult.GetByWall(wallRightId).GetByDesignAssumption(designAssumption.Id).GetByStage(resultStageId).GetByElement(structuralElement.Id).Result = newEntry;
                                }
                            }

                            // Overwritten by each matching set, so the last one's unit remains.
                            _trussResultUom = GetUomForResultItem("force", resultSet);
                        }
                    }
                }

                // Second pass; skipped when nothing was collected, which leaves DesignSection,
                // DesignAssumption and Populated as they were.
                if (!trusResult.IsNull())
                {
                    foreach (int wallKey in trusResult.Keys)
                    {
                        TrusResultByWall trusResultByWall = trusResult.GetByWall(wallKey);
                        foreach (int designAssKey in trusResultByWall.Keys)
                        {
                            TrusResultByWallDesignAssumption trusResultByWallDesignAssumption = trusResultByWall.GetByDesignAssumption(designAssKey);
                            if (!trusResultByWallDesignAssumption.IsNull())
                            {
                                // Only the requested stage is written out; the reference stage is
                                // read solely for increments.
                                TrusResultByWallDesignAssumptionStage trusResultByWallDesignAssumptionStage = trusResultByWallDesignAssumption.GetByStage(stageId);
                                if (!trusResultByWallDesignAssumptionStage.IsNull())
                                {
                                    foreach (int structuralElementKey in trusResultByWallDesignAssumptionStage.Keys)
                                    {
                                        TrusResultByWallDesignAssumptionStageElement trusResultByWallDesignAssumptionStageElement = trusResultByWallDesignAssumptionStage.GetByElement(structuralElementKey);
                                        // Nodes without a Result are skipped.
                                        if (trusResultByWallDesignAssumptionStageElement.Result != null)
                                        {
                                            //increment
                                            if (refStageId >= 0)
                                            {
                                                // Reference entry for the same wall, assumption and
                                                // element from the first-pass tree; if absent, the
                                                // full value is stored.
                                                Entry refEntry = trusResult.GetByWall(wallKey).GetByDesignAssumption(designAssKey).GetByStage(refStageId).GetByElement(structuralElementKey).Result;
                                                if (refEntry != null)
                                                {
                                                    // Whatever GetForceIncrement returns, possibly null,
                                                    // replaces the full entry.
                                                    Entry? increment = IncrementalResultsSettings.GetForceIncrement(trusResultByWallDesignAssumptionStageElement.Result, refEntry);
                                                    _trussResult.GetByWall(wallKey).GetByDesignAssumption(designAssKey).GetByStage(stageId).GetByElement(structuralElementKey).Result = increment;
                                                }
                                                else
                                                {
                                                    Entry fullEntry = CloneUtils.CloneEntry(trusResultByWallDesignAssumptionStageElement.Result);
                                                    _trussResult.GetByWall(wallKey).GetByDesignAssumption(designAssKey).GetByStage(stageId).GetByElement(structuralElementKey).Result = fullEntry;
                                                }
                                            }
                                            // total
                                            else if (refStageId == -2)
                                            {
                                                // A reference id of -2 stores an empty Entry instead
                                                // of the collected force.
                                                Entry emptyEntry = new Entry();
                                                _trussResult.GetByWall(wallKey).GetByDesignAssumption(designAssKey).GetByStage(stageId).GetByElement(structuralElementKey).Result = emptyEntry;
                                            }
                                            else
                                            {
                                                // No reference stage: a clone of the full entry is
                                                // stored.
                                                Entry cloneEntry = CloneUtils.CloneEntry(trusResultByWallDesignAssumptionStageElement.Result);
                                                _trussResult.GetByWall(wallKey).GetByDesignAssumption(designAssKey).GetByStage(stageId).GetByElement(structuralElementKey).Result = cloneEntry;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    DesignSection = designSection;
                    DesignAssumption = designAssumption;
                    Populated = true;
                }

            }
        }

        public Entry? GetTrussResult(int wallId, int designAssumptionId, int stageId, int structuralElementId)
        {
            // Keys follow Populate's order: wall, design assumption, stage, element.
            return _trussResult.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).GetByElement(structuralElementId).Result;
        }

        public string? GetTrusUom()
        {
            return _trussResultUom;
        }

        /// <summary>
        /// Exact, case-sensitive match on the item; the last match wins and empty text is returned
        /// when none matches.
        /// </summary>
        private String GetUomForResultItem(String resultItem, ResultSet resultSet)
        {
            String? resultUom = String.Empty;
            foreach (UnitEntry unitEntry in resultSet.Info.Entries)
            {
                if (unitEntry.Item == resultItem)
                {
                    resultUom = unitEntry.Unit;
                }
            }
            return resultUom;
        }

        /// <summary>
        /// Each tuple is (design assumption id, stage id); stored results are merged with
        /// UpdateEnvelope and missing ones skipped. Since results are filed under both walls,
        /// either wall id gives the same envelope.
        /// </summary>
        public Entry? GetEnvelope(int wallId, List<Tuple<int, int>> listForEnvelope, BaseStructuralElement structuralElement)
        {
            // Reset first so results from earlier calls are not merged in; a null list returns
            // this cleared envelope.
            _trussEnvelope.GetByWall(wallId).GetByElement(structuralElement.Id).Clear();
            if (listForEnvelope != null)
            {
                foreach (Tuple<int, int> bothIds in listForEnvelope)
                {
                    Entry? entry = _trussResult.GetByWall(wallId).GetByDesignAssumption(bothIds.Item1).GetByStage(bothIds.Item2).GetByElement(structuralElement.Id).Result;
                    if (entry != null)
                    {
                        _trussEnvelope.GetByWall(wallId).GetByElement(structuralElement.Id).UpdateEnvelope(entry);
                    }
                }
            }

            
            return _trussEnvelope.GetByWall(wallId).GetByElement(structuralElement.Id).TrusEnvelope;
        }
    }
}
