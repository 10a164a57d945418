/*
 * Gathers the CELA result entries of one structural element from a Postpara result and stores them
 * by wall, design assumption, stage and element, for single lookups and for envelopes. Populate
 * runs in two passes: it first copies matching entries for the requested stage, and for its
 * reference stage when incremental results apply, into a local tree, rescaling force and moment by
 * the design assumption when the factor is set. The second pass writes only the requested stage
 * into the persistent tree, either as an increment, an empty entry or a copy. GetCelaResult and
 * GetEnvelope read that persistent tree, so they see only what earlier Populate calls stored.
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
    /// The persistent tree is never cleared here, so repeated Populate calls add or overwrite
    /// entries for their own stage, design assumption and element.
    /// </summary>
    public class ParatieCelaResultService
    {
        /// <summary>
        /// Holds only the requested stage of each Populate call; reference-stage entries stay in
        /// the local tree and are never copied here.
        /// </summary>
        private CelaResult _celaResult;
        /// <summary>
        /// Working store for GetEnvelope, cleared per wall and element at the start of each call so
        /// envelopes do not carry over.
        /// </summary>
        private CelaEnvelope _celaEnvelope;

        /// <summary>
        /// Null until a Populate call finds a matching result set; empty text if that set lists no
        /// such unit item.
        /// </summary>
        private String? _celaResultUomForce;
        private String? _celaResultUomMoment;


        /// <summary>
        /// Assigned only when Populate collects something, so they reflect the last call that found
        /// results, not necessarily the last call made.
        /// </summary>
        public DesignSection DesignSection { get; private set; }
        public DesignAssumption DesignAssumption { get; private set; }


        /// <summary>
        /// Set to true by the first Populate that collects an entry and never reset.
        /// </summary>
        public bool Populated { get; private set; }

        public ParatieCelaResultService()
        {
            _celaResult = new CelaResult();
            _celaEnvelope = new CelaEnvelope();
            
        }

        /// <summary>
        /// A null result or ResultSetList leaves all state unchanged. Example: for stage 5 with
        /// reference stage 3, entries whose step maps to 5 or 3 are collected, then stage 5 is
        /// stored as its increment over stage 3; with ignoreIncremental true, only stage 5 entries
        /// are collected and stored in full.
        /// </summary>
        public void Populate(Postpara result, BaseStructuralElement structuralElement, Stage stage, DesignSection designSection, DesignAssumption designAssumption, bool ignoreIncremental)
        {
            if (result != null && result.ResultSetList != null) {
                CelaResult celaResult = new CelaResult();

                // Rescaling below happens only when this property exists and its value is greater
                // than zero.
                ParatiePlusModel.Model.ModelObject.DesignAssumptionProperty? fDesign = DesignAssumptionUtils.GetDesignAssumptionProperty(designAssumption.PropertyList, "F_dead_load_unfavour");
                int stageId = stage.Id;
                int refStageId = -1;
                // -1 means no reference stage; any negative id from GetReferenceStageId also turns
                // off reference collection, because the filter below tests refStageId >= 0.
                if (!ignoreIncremental)
                {
                    refStageId = IncrementalResultsSettings.GetReferenceStageId(stageId);
                }
                int resultStageId = -1;

                foreach (ResultSet resultSet in result.ResultSetList){
                    // Keyword and Stage are compared after trimming; sets with a null Info,
                    // Keyword or Stage are skipped.
                    if (resultSet != null && resultSet.Info != null && resultSet.Info.Keyword != null  && resultSet.Info.Keyword.Trim().Equals(Constants.KeywordCelaResults) && 
                        resultSet.Info.Stage != null && resultSet.Info.Stage.Trim().Equals(Constants.AllStepsIncluded))
                {
                        // The Group name must translate to this element's id; sets for other
                        // elements or with untranslatable names are ignored.
                        int? rsElementId = ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Group);
                        if (rsElementId != null && rsElementId == structuralElement.Id) {
                            rsElementId = ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Wall);
                            if (rsElementId != null) {
                                rsElementId = ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Wall);
                                // The cast cannot fail because the null case was excluded just
                                // above.
                                int rsWallId = (int)rsElementId;

                                foreach (Entry entry in resultSet.EntryList)
                                {
                                    // Work on a clone so the Force and Moment rewrites below go to
                                    // the stored copy rather than to the source entry.
                                    Entry newEntry = CloneUtils.CloneEntry(entry);
                                    rsElementId = Conversion.TranslateParatieStageToStageId(designSection, newEntry.Step);
                                    // An unmapped step becomes -1 and, since the reference test
                                    // needs refStageId >= 0, passes only if stageId is also -1.
                                    resultStageId = rsElementId ?? -1;
                                    if (resultStageId == stageId || (refStageId >= 0 && resultStageId == refStageId))
                                    {
                                        if (fDesign != null && fDesign.Value > 0)
                                        {
                                            // Parsed, scaled and written back with en-US
                                            // formatting, giving a dot decimal separator; if
                                            // parsing or scaling throws, the original text stays.
                                            try
                                            {
                                                double rawForceValue = Conversion.StringToDouble(newEntry.Force);
                                                newEntry.Force = DesignAssumptionUtils.ApplyDesignAssumptionToActionResults(rawForceValue, designAssumption).ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                            }
                                            catch
                                            {
                                            }
                                            // Moment has its own try block, so a failure on force
                                            // does not stop moment from being scaled, and the
                                            // reverse.
                                            try
                                            {
                                                double rawMomentValue = Conversion.StringToDouble(newEntry.Moment);
                                                newEntry.Moment = DesignAssumptionUtils.ApplyDesignAssumptionToActionResults(rawMomentValue, designAssumption).ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        // A later entry whose step maps to the same stage
                                        // overwrites an earlier one.
                                        celaResult.GetByWall(rsWallId).GetByDesignAssumption(designAssumption.Id).GetByStage(resultStageId).GetByElement(structuralElement.Id).Result = newEntry;
                                    }
                                }

                                // Read once per matching set; when several sets match, the units
                                // of the last one remain.
                                _celaResultUomForce = GetUomForResultItem("force", resultSet);
                                _celaResultUomMoment = GetUomForResultItem("moment", resultSet);

                            }
                        }
                    }
                }

                if (!celaResult.IsNull()) {
                    foreach (int wallKey in celaResult.Keys)
                    {
                        CelaResultByWall celaResultByWall = celaResult.GetByWall(wallKey);
                        foreach (int designAssKey in celaResultByWall.Keys) {
                            CelaResultByWallDesignAssumption celaResultByWallDesignAssumption = celaResultByWall.GetByDesignAssumption(designAssKey);
                            if (!celaResultByWallDesignAssumption.IsNull()) {
                                // Only the requested stage is written out; the reference-stage
                                // branch is read below but never stored.
                                CelaResultByWallDesignAssumptionStage celaResultByWallDesignAssumptionStage = celaResultByWallDesignAssumption.GetByStage(stageId);
                                if (!celaResultByWallDesignAssumptionStage.IsNull())
                                {
                                    foreach (int structuralElementKey in celaResultByWallDesignAssumptionStage.Keys)
                                    {
                                        CelaResultByWallDesignAssumptionStageElement celaResultByWallDesignAssumptionStageElement = celaResultByWallDesignAssumptionStage.GetByElement(structuralElementKey);
                                        if (celaResultByWallDesignAssumptionStageElement != null)
                                        {
                                            //increment
                                            if (refStageId >= 0)
                                            {
                                                // Reference entry for the same wall, design
                                                // assumption and element, taken from the local tree
                                                // built in the first pass.
                                                Entry refEntry = celaResult.GetByWall(wallKey).GetByDesignAssumption(designAssKey).GetByStage(refStageId).GetByElement(structuralElementKey).Result;
                                                // If there is no reference entry, the full value is
                                                // stored.
                                                if (refEntry != null)
                                                {
                                                    // The stored value is whatever GetForceIncrement
                                                    // returns for current and reference entries, and may
                                                    // be null as its type allows.
                                                    Entry? increment = IncrementalResultsSettings.GetForceIncrement(celaResultByWallDesignAssumptionStageElement.Result, refEntry);
                                                    _celaResult.GetByWall(wallKey).GetByDesignAssumption(designAssKey).GetByStage(stageId).GetByElement(structuralElementKey).Result = increment;
                                                }
                                                else
                                                {
                                                    Entry fullEntry = CloneUtils.CloneEntry(celaResultByWallDesignAssumptionStageElement.Result);
                                                    _celaResult.GetByWall(wallKey).GetByDesignAssumption(designAssKey).GetByStage(stageId).GetByElement(structuralElementKey).Result = fullEntry;
                                                }
                                            }
                                            // total
                                            else if (refStageId == -2)
                                            {
                                                // A reference id of -2 stores a fresh empty Entry
                                                // instead of the collected values.
                                                Entry emptyEntry = new Entry();
                                                _celaResult.GetByWall(wallKey).GetByDesignAssumption(designAssKey).GetByStage(stageId).GetByElement(structuralElementKey).Result = emptyEntry;
                                            }
                                            else {
                                                // With no reference stage, as when ignoreIncremental
                                                // is true, the collected entry is stored as a clone,
                                                // separate from the local tree.
                                                Entry cloneEntry = CloneUtils.CloneEntry(celaResultByWallDesignAssumptionStageElement.Result);
                                                _celaResult.GetByWall(wallKey).GetByDesignAssumption(designAssKey).GetByStage(stageId).GetByElement(structuralElementKey).Result = cloneEntry;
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

        /// <summary>
        /// Keys follow the order Populate writes them: wall, design assumption, stage, element.
        /// </summary>
        public Entry? GetCelaResult(int wallId, int designAssumptionId, int stageId, int structuralElementId)
        {
            return _celaResult.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).GetByElement(structuralElementId).Result;
        }

        public string? GetCelaForceUom()
        {
            return _celaResultUomForce;
        }

        public string? GetCelaMomentUom()
        {
            return _celaResultUomMoment;
        }

        /// <summary>
        /// Returns the unit of the last entry whose item equals resultItem exactly
        /// (case-sensitive), or empty text when none matches.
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
        /// Each tuple gives a design assumption id (Item1) and a stage id (Item2); each stored
        /// result found under them is merged through UpdateEnvelope and missing ones are skipped.
        /// Example: [(1,5),(2,5)] merges the stage 5 results of assumptions 1 and 2. A null list
        /// returns the cleared envelope.
        /// </summary>
        public Entry? GetEnvelope(int wallId, List<Tuple<int, int>> listForEnvelope, BaseStructuralElement structuralElement)
        {
            // Clearing first matters because the envelope store persists; otherwise results from
            // earlier lists would stay merged in.
            _celaEnvelope.GetByWall(wallId).GetByElement(structuralElement.Id).Clear();
            if (listForEnvelope != null)
            {
                foreach (Tuple<int, int> bothIds in listForEnvelope)
                {
                    Entry? entry = _celaResult.GetByWall(wallId).GetByDesignAssumption(bothIds.Item1).GetByStage(bothIds.Item2).GetByElement(structuralElement.Id).Result;
                    if (entry != null)
                    {
                        _celaEnvelope.GetByWall(wallId).GetByElement(structuralElement.Id).UpdateEnvelope(entry);
                    }
                }
            }

                
            return _celaEnvelope.GetByWall(wallId).GetByElement(structuralElement.Id).CelaEnvelope;
        }
    }
}
