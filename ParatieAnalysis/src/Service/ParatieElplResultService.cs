/*
 * Gathers the ELPL force results of one structural element from a Postpara result and stores them
 * by wall, design assumption, stage and element. Populate first collects entries for the requested
 * stage, and for its reference stage when incremental results apply, into a local tree, scaling
 * force by the design assumption when its factor is positive. A second pass then writes only the
 * requested stage into the persistent tree as an increment, an empty entry or a copy.
 * GetElplResult and GetEnvelope read that tree, and GetElplUom reports the force unit of the last
 * matching result set.
 */
using ParatieAnalysis.Output;
using ParatieAnalysis.Result;
using ParatieAnalysis.Service;
using ParatieAnalysis.Utils;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;

namespace ParatieAnalysis.Service
{
    /// <summary>
    /// Nothing here clears the persistent tree, so successive Populate calls accumulate results for
    /// different stages, assumptions and elements.
    /// </summary>
    public class ParatieElplResultService
    {
        /// <summary>
        /// Receives only requested-stage entries; reference-stage entries are used for increments
        /// and then dropped with the local tree.
        /// </summary>
        private ElplResult _elplResult;
        /// <summary>
        /// Reset per wall and element by each GetEnvelope call.
        /// </summary>
        private ElplEnvelope _elplEnvelope;

        /// <summary>
        /// Null until a matching result set is found; empty text if that set has no force unit
        /// entry.
        /// </summary>
        private String? _elplResultUom;


        /// <summary>
        /// Updated only when Populate collects at least one entry, together with Populated.
        /// </summary>
        public DesignSection DesignSection { get; private set; }
        public DesignAssumption DesignAssumption { get; private set; }


        /// <summary>
        /// Turns true on the first Populate that stores results and is never set back to false.
        /// </summary>
        public bool Populated { get; private set; }

        public ParatieElplResultService()
        {
            _elplResult = new ElplResult();
            _elplEnvelope = new ElplEnvelope();

        }

        /// <summary>
        /// Does nothing when result or its ResultSetList is null. Example: stage 7 with reference
        /// stage 6 collects entries mapped to 7 and 6, then stores for stage 7 the increment of 7
        /// over 6; with ignoreIncremental true the reference stays -1 and stage 7 is stored in
        /// full.
        /// </summary>
        public void Populate(Postpara result, BaseStructuralElement structuralElement, Stage stage, DesignSection designSection, DesignAssumption designAssumption, bool ignoreIncremental)
        {
            if (result != null && result.ResultSetList != null) {
                ElplResult elplResult = new ElplResult();

                // Force is rescaled below only if this property exists with a value above zero.
                ParatiePlusModel.Model.ModelObject.DesignAssumptionProperty? fDesign = DesignAssumptionUtils.GetDesignAssumptionProperty(designAssumption.PropertyList, "F_dead_load_unfavour");
                int stageId = stage.Id;
                // Stays -1 when incremental results are ignored; any negative id disables
                // reference-stage collection.
                int refStageId = -1;
                if (!ignoreIncremental)
                {
                    refStageId = IncrementalResultsSettings.GetReferenceStageId(stageId);
                }
                int resultStageId = -1;

                foreach (ResultSet resultSet in result.ResultSetList){
                    // Both tests are made on trimmed text; a null Info, Keyword or Stage skips the
                    // set.
                    if (resultSet != null && resultSet.Info != null && resultSet.Info.Keyword != null  && resultSet.Info.Keyword.Trim().Equals(Constants.KeywordElplResults) && 
                        resultSet.Info.Stage != null && resultSet.Info.Stage.Trim().Equals(Constants.AllStepsIncluded))
                {
                        // The Group name must resolve to this element's id, otherwise the set
                        // belongs to another element and is ignored.
                        int? rsElementId = ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Group);
                        if (rsElementId != null && rsElementId == structuralElement.Id) {
                            rsElementId = ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Wall);
                            if (rsElementId != null) {
                                rsElementId = ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Wall);
                                // Safe cast: the null case was excluded on the line above.
                                int rsWallId = (int)rsElementId;

                                foreach (Entry entry in resultSet.EntryList)
                                {
                                    // Clone so the force rewrite below changes the stored copy,
                                    // not the entry inside the Postpara result.
                                    Entry newEntry = CloneUtils.CloneEntry(entry);
                                    rsElementId = Conversion.TranslateParatieStageToStageId(designSection, newEntry.Step);
                                    // Steps that do not map to a stage become -1 and are kept only
                                    // if stageId is also -1.
                                    resultStageId = rsElementId ?? -1;
                                    if (resultStageId == stageId || (refStageId >= 0 && resultStageId == refStageId))
                                    {
                                        if (fDesign != null && fDesign.Value > 0)
                                        {
                                            try
                                            {
                                                // If the force text cannot be parsed or scaled, the
                                                // exception is swallowed and the raw text is stored
                                                // unchanged; a scaled value is written with en-US
                                                // formatting.
                                                double rawForceValue = Conversion.StringToDouble(newEntry.Force);
                                                newEntry.Force = DesignAssumptionUtils.ApplyDesignAssumptionToActionResults(rawForceValue, designAssumption).ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        // Entries mapping to the same stage overwrite each other,
                                        // so the last one in EntryList wins.
                                        elplResult.GetByWall(rsWallId).GetByDesignAssumption(designAssumption.Id).GetByStage(resultStageId).GetByElement(structuralElement.Id).Result = newEntry;
                                    }
                                }

                                // Overwritten by each matching set, leaving the unit of the last.
                                _elplResultUom = GetUomForResultItem("force", resultSet);
                            }
                        }
                    }
                }

                // Second pass; skipped entirely when nothing was collected, which also leaves
                // DesignSection, DesignAssumption and Populated unchanged.
                if (!elplResult.IsNull()) {
                    foreach (int wallKey in elplResult.Keys)
                    {
                        ElplResultByWall elplResultByWall = elplResult.GetByWall(wallKey);
                        foreach (int designAssKey in elplResultByWall.Keys) {
                            ElplResultByWallDesignAssumption elplResultByWallDesignAssumption = elplResultByWall.GetByDesignAssumption(designAssKey);
                            if (!elplResultByWallDesignAssumption.IsNull()) {
                                // Only stageId is read for output; the reference-stage branch is
                                // consulted for increments alone.
                                ElplResultByWallDesignAssumptionStage elplResultByWallDesignAssumptionStage = elplResultByWallDesignAssumption.GetByStage(stageId);
                                if (!elplResultByWallDesignAssumptionStage.IsNull())
                                {
                                    foreach (int structuralElementKey in elplResultByWallDesignAssumptionStage.Keys)
                                    {
                                        ElplResultByWallDesignAssumptionStageElement elplResultByWallDesignAssumptionStageElement = elplResultByWallDesignAssumptionStage.GetByElement(structuralElementKey);
                                        // Element nodes without a Result are skipped and write
                                        // nothing.
                                        if (elplResultByWallDesignAssumptionStageElement.Result != null)
                                        {
                                            //increment
                                            if (refStageId >= 0)
                                            {
                                                // Looked up in the local tree, where the first pass
                                                // kept the reference-stage entries.
                                                Entry refEntry = elplResult.GetByWall(wallKey).GetByDesignAssumption(designAssKey).GetByStage(refStageId).GetByElement(structuralElementKey).Result;
                                                // If there is no reference entry, the full value is
                                                // stored.
                                                if (refEntry != null)
                                                {
                                                    // The increment from GetForceIncrement replaces the
                                                    // full entry for this stage and may be null as its
                                                    // type allows.
                                                    Entry? increment = IncrementalResultsSettings.GetForceIncrement(elplResultByWallDesignAssumptionStageElement.Result, refEntry);
                                                    _elplResult.GetByWall(wallKey).GetByDesignAssumption(designAssKey).GetByStage(stageId).GetByElement(structuralElementKey).Result = increment;
                                                }
                                                else
                                                {
                                                    Entry fullEntry = CloneUtils.CloneEntry(elplResultByWallDesignAssumptionStageElement.Result);
                                                    _elplResult.GetByWall(wallKey).GetByDesignAssumption(designAssKey).GetByStage(stageId).GetByElement(structuralElementKey).Result = fullEntry;
                                                }
                                            }
                                            // total
                                            else if (refStageId == -2)
                                            {
                                                // A reference id of -2 stores an empty Entry rather
                                                // than the collected force.
                                                Entry emptyEntry = new Entry();
                                                _elplResult.GetByWall(wallKey).GetByDesignAssumption(designAssKey).GetByStage(stageId).GetByElement(structuralElementKey).Result = emptyEntry;
                                            }
                                            else
                                            {
                                                // No reference stage: a clone of the full entry is
                                                // stored.
                                                Entry cloneEntry = CloneUtils.CloneEntry(elplResultByWallDesignAssumptionStageElement.Result);
                                                _elplResult.GetByWall(wallKey).GetByDesignAssumption(designAssKey).GetByStage(stageId).GetByElement(structuralElementKey).Result = cloneEntry;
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

        public Entry? GetElplResult(int wallId, int designAssumptionId, int stageId, int structuralElementId)
        {
            // Uses the same key order that Populate writes with.
            return _elplResult.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).GetByElement(structuralElementId).Result;
        }

        public string? GetElplUom()
        {
            return _elplResultUom;
        }

        /// <summary>
        /// Case-sensitive exact match on the item; the last match wins and empty text is returned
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
        /// Tuples are (design assumption id, stage id); results absent from the persistent tree are
        /// skipped, and a null list yields the just-cleared envelope.
        /// </summary>
        public Entry? GetEnvelope(int wallId, List<Tuple<int, int>> listForEnvelope, BaseStructuralElement structuralElement)
        {
            // Without this reset the persistent envelope would keep merging results from earlier
            // calls.
            _elplEnvelope.GetByWall(wallId).GetByElement(structuralElement.Id).Clear();
            if (listForEnvelope != null)
            {
                foreach (Tuple<int, int> bothIds in listForEnvelope)
                {
                    Entry? entry = _elplResult.GetByWall(wallId).GetByDesignAssumption(bothIds.Item1).GetByStage(bothIds.Item2).GetByElement(structuralElement.Id).Result;
                    if (entry != null)
                    {
                        _elplEnvelope.GetByWall(wallId).GetByElement(structuralElement.Id).UpdateEnvelope(entry);
                    }
                }
            }

            
            return _elplEnvelope.GetByWall(wallId).GetByElement(structuralElement.Id).ElplEnvelope;
        }
    }
}
