/*
 * Reads wire force entries for one structural element and one stage from a Postpara output, and
 * stores them per wall, design assumption, stage and element, optionally as increments against a
 * reference stage. Populate first collects matching rows into a temporary WireResult, scaling each
 * force when the design assumption's dead-load unfavourable factor is positive. It then walks that
 * temporary store and writes the increment, the full value or an empty entry into the persistent
 * store. GetWireResult and GetEnvelope read the persistent store, and GetEnvelope rebuilds the
 * element's envelope on every call.
 */
using ParatieAnalysis.Output;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.Globalization;
using ParatieAnalysis.Result;
using ParatieAnalysis.Utils;
using ParatiePlusModelAnalyzer;

namespace ParatieAnalysis.Service
{
    /// <summary>
    /// Paratie result handling for WIRE
    /// </summary>
    public class ParatieWireResultService
    {
        /// <summary>
        /// Persistent store filled by Populate and read by GetWireResult and GetEnvelope; only rows
        /// for the requested stage are written here.
        /// </summary>
        private WireResult _wireResult;

        /// <summary>
        /// Envelope per wall and element, cleared and rebuilt on each GetEnvelope call.
        /// </summary>
        private WireEnvelope _wireEnvelope;

        /// <summary>
        /// Unit of the force item, null until a Populate call reads a matching set.
        /// </summary>
        private string _wireResultUom;

        public DesignSection DesignSection { get; private set; }

        public DesignAssumption DesignAssumption { get; private set; }

        /// <summary>
        /// True only after a Populate call that collected at least one row into its temporary
        /// store.
        /// </summary>
        public bool Populated { get; private set; }

        public ParatieWireResultService()
        {
            _wireResult = new WireResult();
            _wireEnvelope = new WireEnvelope();
        }

        /// <summary>
        /// Populate the wire results of the given element and stage from the Paratie output
        /// </summary>
        /// <param name="ignoreIncremental">To reflect the fact that we ignore incremental results</param>
        public void Populate(Postpara result, BaseStructuralElement structuralElement, Stage stage,
            DesignSection designSection, DesignAssumption designAssumption, bool ignoreIncremental)
        {
            if (result != null && result.ResultSetList != null)
            {
                // Temporary store holding both the requested stage and its reference stage, so the
                // increment can be formed before anything reaches _wireResult.
                WireResult populateResult = new WireResult();
                // A missing factor, or one not above zero, leaves forces unscaled.
                DesignAssumptionProperty factor = DesignAssumptionUtils.GetDesignAssumptionProperty(
                    designAssumption.PropertyList, "F_dead_load_unfavour");

                int stageId = stage.Id;
                // -1 means no reference stage; a -2 from GetReferenceStageId later produces an
                // empty entry for this stage.
                int stageIdPreviousStage = -1;
                if (!ignoreIncremental)
                {
                    stageIdPreviousStage = IncrementalResultsSettings.GetReferenceStageId(stageId);
                }

                int stageIdFromResult = -1;

                // Only sets with the wire keyword and the all-steps stage marker are read; each
                // row's stage then comes from its own Step.
                foreach (ResultSet resultSet in result.ResultSetList)
                {
                    // Use the keyword definition to determine MEMBF
                    if (resultSet != null && resultSet.Info != null && resultSet.Info.Keyword != null &&
                        resultSet.Info.Keyword.Trim().Equals(Constants.KeywordWireResults) 
                        && resultSet.Info.Stage != null
                        && resultSet.Info.Stage.Trim().Equals(Constants.AllStepsIncluded))
                    {
                        // The group name carries the element id, and sets for any other element
                        // are skipped.
                        int? elementId = ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Group);

                        if (elementId == structuralElement.Id && elementId != null)
                        {
                            // Get Wall id
                            elementId = ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Wall);
                            
                            // The same variable now holds the id from the Wall name; a set whose
                            // wall has no id is skipped.
                            if (elementId != null)
                            {
                                int wallId = ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Wall).Value;

                                foreach (Entry entry in resultSet.EntryList)
                                {
                                    // Scaling below writes to cloneEntry, not entry. A Step that
                                    // does not translate gives -1, and only rows for the requested
                                    // stage or a non-negative reference stage are kept.
                                    Entry cloneEntry = CloneUtils.CloneEntry(entry);

                                    // Get stage id from modelling result
                                    stageIdFromResult = Conversion.TranslateParatieStageToStageId(
                                        designSection, cloneEntry.Step) ?? -1;

                                    // Get only required stage only
                                    if (stageIdFromResult == stageId
                                        || (stageIdPreviousStage >= 0 && stageIdFromResult == stageIdPreviousStage))
                                    {
                                        if (factor != null && factor.Value > 0.0d)
                                        {
                                            // A force that fails to parse or scale is left as read
                                            // because the exception is swallowed; the scaled value
                                            // is formatted with en-US culture, so it uses a dot as
                                            // decimal separator.
                                            try
                                            {
                                                // Multiply by dead load unfavourable
                                                double forceValue = Conversion
                                                    .StringToDouble(cloneEntry.Force);
                                                cloneEntry.Force = DesignAssumptionUtils.ApplyDesignAssumptionToActionResults(forceValue, designAssumption).ToString(CultureInfo.CreateSpecificCulture("en-US"));
                                            }
                                            catch
                                            {
                                                // Do nothing
                                            }
                                        }

                                        // A later row for the same wall, stage and element
                                        // overwrites an earlier one.
                                        populateResult.GetByWall(wallId)
                                            .GetByDesignAssumption(designAssumption.Id)
                                            .GetByStage(stageIdFromResult).GetByElement(structuralElement.Id)
                                            .Result = cloneEntry;
                                    }
                                }

                                // Set for every matching set, so the last one wins; it is empty
                                // when the set lists no force item.
                                _wireResultUom = GetUomForResultItem("force", resultSet);
                            }
                        }
                    }
                }

                // If no row was kept, nothing is written, and Populated, DesignSection and
                // DesignAssumption keep their previous values.
                if (!populateResult.IsNull())
                {
                    // Calculate incremental result
                    foreach (int wallKey in populateResult.Keys)
                    {
                        WireResultByWall populateResultByWall = populateResult.GetByWall(wallKey);
                        foreach (int designAssumptionKey in populateResultByWall.Keys)
                        {
                            WireResultByWallDesignAssumption populateResultByWallDesignAssumption
                                = populateResultByWall.GetByDesignAssumption(designAssumptionKey);

                            if(!populateResultByWallDesignAssumption.IsNull())    
                            {
                                // Only the requested stage is written out; reference-stage rows
                                // serve only as the subtrahend.
                                WireResultByWallDesignAssumptionStage populateResultByWallDesignAssumptionStage
                                    = populateResultByWallDesignAssumption.GetByStage(stageId);

                                if (!populateResultByWallDesignAssumptionStage.IsNull())
                                {
                                    foreach (int wallElementKey in populateResultByWallDesignAssumptionStage.Keys)
                                    {
                                        WireResultByWallDesignAssumptionStageElement
                                            populateResultByWallDesignAssumptionStageElement
                                            = populateResultByWallDesignAssumptionStage.GetByElement(wallElementKey);

                                        if (populateResultByWallDesignAssumptionStageElement.Result != null)
                                        {
                                            // With a non-negative reference the stored value is
                                            // GetForceIncrement(current, reference); -2 stores a
                                            // new empty Entry, and -1 stores a copy of the full
                                            // row.
                                            if (stageIdPreviousStage >= 0)
                                            {
                                                Entry result1 = populateResult.GetByWall(wallKey)
                                                    .GetByDesignAssumption(designAssumptionKey)
                                                    .GetByStage(stageIdPreviousStage).GetByElement(wallElementKey).Result;

                                                // If the reference stage has no entry, the full
                                                // value is written for this stage.
                                                if (result1 != null)
                                                {
                                                    Entry incrementalResult =
                                                    IncrementalResultsSettings.GetForceIncrement(
                                                        populateResultByWallDesignAssumptionStageElement.Result, result1);

                                                    // Assign to wire result
                                                    _wireResult.GetByWall(wallKey)
                                                        .GetByDesignAssumption(designAssumptionKey)
                                                        .GetByStage(stageId)
                                                        .GetByElement(wallElementKey).Result = incrementalResult;
                                                }
                                                else
                                                {
                                                    // Stores a copy of the full collected row for this
                                                    // stage.
                                                    _wireResult.GetByWall(wallKey)
                                                        .GetByDesignAssumption(designAssumptionKey)
                                                        .GetByStage(stageId)
                                                        .GetByElement(wallElementKey).Result = CloneUtils.CloneEntry(populateResultByWallDesignAssumptionStageElement.Result);
                                                }

                                            }
                                            else if (stageIdPreviousStage == -2)
                                            {
                                                // Set Empty result as this stage has no previous stage to subtract from
                                                Entry incrementalResult = new Entry();

                                                // Assign to wire result
                                                _wireResult.GetByWall(wallKey)
                                                    .GetByDesignAssumption(designAssumptionKey)
                                                    .GetByStage(stageId)
                                                    .GetByElement(wallElementKey).Result = incrementalResult;
                                            }
                                            else
                                            {
                                                // Assign clone of result to wire result
                                                Entry ResultClone = CloneUtils.CloneEntry(populateResultByWallDesignAssumptionStageElement.Result);
                                                // This branch is reached when incremental results
                                                // are ignored, with the reference left at -1.
                                                _wireResult.GetByWall(wallKey)
                                                    .GetByDesignAssumption(designAssumptionKey)
                                                    .GetByStage(stageId)
                                                    .GetByElement(wallElementKey).Result = ResultClone;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Overwritten on each call that collected rows, while _wireResult keeps data
                    // from every call.
                    this.DesignSection = designSection;
                    this.DesignAssumption = designAssumption;
                    this.Populated = true;
                }
            }
        }
        
        /// <summary>
        /// Get Wire Result Value for Specified Stage and Wire Design Assumption 
        /// </summary>
        /// <param name="wallId">The wall id this result belongs to</param>
        /// <param name="structuralElementId">Structural element Id</param>
        public Entry GetWireResult(int wallId, int designAssumptionId, int stageId, int structuralElementId)
        {
            // Reads the persistent store; in incremental mode this is the increment, not the stage
            // total.
            return _wireResult.GetByWall(wallId).GetByDesignAssumption(designAssumptionId)
                .GetByStage(stageId).GetByElement(structuralElementId).Result;
        }

        public string GetWireUom()
        {
            // Null before any Populate call read a matching set.
            return _wireResultUom;
        }

        /// <summary>
        /// Get the UOM for the result item received
        /// </summary>
        private string GetUomForResultItem(string resultItem, ResultSet resultSet)
        {
            string result = string.Empty;
            foreach (UnitEntry ue in resultSet.Info.Entries)
            {
                // Exact, case-sensitive match on the raw item name; with several matches the last
                // one wins, and no match yields an empty string.
                if (ue.Item == resultItem)
                    result = ue.Unit;
            }
            return result;
        }

        /// <summary>
        /// For Wire Envelope setting & operation
        /// </summary>
        public Entry GetEnvelope(int wallId, List<Tuple<int, int>> listForEnvelope,
            BaseStructuralElement structuralElement)
        {
            // Always cleared first, so each call rebuilds from the given pairs; a null list
            // returns the cleared envelope.
            _wireEnvelope.GetByWall(wallId).GetByElement(structuralElement.Id).Clear();

            if (listForEnvelope != null)
            {
                foreach (Tuple<int, int> tuple in listForEnvelope)
                {
                    // Only update if it is more extreme than existing
                    Entry result = _wireResult.GetByWall(wallId).GetByDesignAssumption(tuple.Item1)
                        .GetByStage(tuple.Item2).GetByElement(structuralElement.Id).Result;
                    if (result != null)
                        _wireEnvelope.GetByWall(wallId).GetByElement(structuralElement.Id).UpdateEnvelope(result);
                }

                
            }

            // Returns the envelope just rebuilt for this wall and element.
            return _wireEnvelope.GetByWall(wallId).GetByElement(structuralElement.Id).WireEnvelope; ;
        }
    }
}
