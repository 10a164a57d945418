/*
 * Extracts cslip force results for one structural element from parsed Paratie output (Postpara)
 * and keeps active-stage values in a store keyed by wall, design assumption, stage and element.
 * Where a reference stage applies, the kept value is the increment over it. Result, unit and
 * envelope queries are answered from that store. Populate reads into a per-call working collection
 * and can scale forces through the design assumption, then copies only active-stage values into
 * the long-lived store. The getters and GetEnvelope depend on earlier Populate calls; before any,
 * GetCslipUom returns null.
 */
using ParatieAnalysis.Output;
using ParatieAnalysis.Result;
using ParatieAnalysis.Utils;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;

namespace ParatieAnalysis.Service
{
    /// <summary>
    /// The store is never cleared by this class, so successive Populate calls accumulate results,
    /// each overwriting only its own keys.
    /// </summary>
    public class ParatieCslipResultService
    {
        /// <summary>
        /// Long-lived store ordered wall, design assumption, stage, element; Populate writes it
        /// only for its active stage.
        /// </summary>
        private CslipResult _cslipResult;

        /// <summary>
        /// Reused per wall and element by GetEnvelope, which clears the node before each rebuild.
        /// </summary>
        private CslipEnvelope _cslipEnvelope;

        /// <summary>
        /// Unit for cslip force using SI-system
        /// </summary>
        private string _cslipResultUom;
        /// <summary>
        /// Replaced by the arguments of each Populate call that stores results.
        /// </summary>
        public DesignSection DesignSection { get; private set; }
        public DesignAssumption DesignAssumption { get; private set; }

        /// <summary>
        /// Turns true once a Populate call has stored something and stays true.
        /// </summary>
        public bool Populated { get; private set; }


        public ParatieCslipResultService()
        {
            _cslipResult = new CslipResult();
            _cslipEnvelope = new CslipEnvelope();

        }

        /// <summary>
        /// The Result is retried based on a specific structuralElement, stage, designSection and designAssumption
        /// 
        /// The stage is retrieved including reference stage if present for increment calculation
        /// 
        /// The remaining is loaded on management for later retrieval
        /// </summary>
        /// <param name="result"></param>
        /// <param name="structuralElement"></param>
        /// <param name="stage"></param>
        /// <param name="designSection"></param>
        /// <param name="designAssumption"></param>
        public void Populate(Postpara result, BaseStructuralElement structuralElement, Stage stage, DesignSection designSection, DesignAssumption designAssumption, bool ignoreIncremental)
        {

            // Absent results leave every field as it was. With results present, stage,
            // designAssumption and structuralElement must be non-null because they are
            // dereferenced.
            if (result != null && result.ResultSetList != null)
            {
                // Gathers active and reference stage entries for this call so an increment can be
                // formed before copying into the store.
                CslipResult workingResult = new CslipResult();

                // Forces are rescaled only if this property is present with a value above zero.
                DesignAssumptionProperty designAssumptionActionFactorProp = DesignAssumptionUtils.GetDesignAssumptionProperty(designAssumption.PropertyList, "F_dead_load_unfavour");

                int activeStageId = stage.Id;
                // With ignoreIncremental the id is -1 and entries are copied as read; otherwise
                // the settings supply it, and -2 makes the active-stage result an empty entry.
                int referenceStageId = ignoreIncremental ? -1 : IncrementalResultsSettings.GetReferenceStageId(activeStageId);


                int currentStageId = -1;

                // Collect the 'actual' force independent of NaturalCoordinate
                foreach (ResultSet resultSet in result.ResultSetList)
                {
                    // Only sets whose trimmed keyword equals Constants.KeywordCslipResults and
                    // that cover all steps are considered.
                    if (resultSet != null && resultSet.Info != null &&
                        resultSet.Info.Keyword != null && resultSet.Info.Keyword.Trim().Equals(ParatieAnalysis.Utils.Constants.KeywordCslipResults)
                        && resultSet.Info.Stage != null && resultSet.Info.Stage.Trim().Equals(ParatieAnalysis.Utils.Constants.AllStepsIncluded))
                    {
                        // The group name yields the element id; null or a different id skips the
                        // whole set.
                        int? structuralElementId = ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Group);

                        if (structuralElementId == structuralElement.Id)
                        {
                            int? wallId = ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Wall);

                            // A wall name that yields no id means the set is not stored.
                            if (wallId.HasValue)
                            {
                                wallId = ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Wall);
                                int beamId = wallId.Value;

                                foreach (Entry entry in resultSet.EntryList)
                                {
                                    Entry entryToAdd = CloneUtils.CloneEntry(entry);
                                    //Cloning the entry just in case the action-factor will affect the entry values

                                    currentStageId = Conversion.TranslateParatieStageToStageId(designSection, entryToAdd.Step) ?? -1;

                                    // Example: active stage 8 with reference 6 keeps steps mapping
                                    // to 8 or 6; a reference of -1 or -2 keeps only steps mapping
                                    // to 8. Unmapped steps become -1 and fall out.
                                    if (currentStageId == activeStageId || (referenceStageId >= 0 && currentStageId == referenceStageId))
                                    {
                                        if (designAssumptionActionFactorProp != null && designAssumptionActionFactorProp.Value > 0)
                                        {
                                            try
                                            {
                                                // The text force is parsed, scaled by the design
                                                // assumption and rewritten in en-US format; an
                                                // exception in any step leaves the original text in
                                                // place.
                                                double forceValue = Conversion.StringToDouble(entryToAdd.Force);
                                                double newForceValue = DesignAssumptionUtils.ApplyDesignAssumptionToActionResults(forceValue, designAssumption);

                                                entryToAdd.Force = newForceValue.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                            }
                                            catch
                                            {

                                            }
                                        }

                                        // Keyed by the entry's own stage; a repeated entry for the
                                        // same keys overwrites the earlier one.
                                        workingResult.GetByWall(beamId).GetByDesignAssumption(designAssumption.Id).GetByStage(currentStageId).GetByElement(structuralElement.Id).Result = entryToAdd;
                                    }


                                }

                                // Only the force unit is read for cslip; every matching set
                                // refreshes it.
                                _cslipResultUom = GetUomForResultItem("force", resultSet);
    
                            }
                        }
                    }
                }

                // An empty working collection leaves the store and all properties from previous
                // calls untouched.
                if (!workingResult.IsNull())
                {
                    foreach (int wallIdKey in workingResult.Keys)
                    {
                        CslipResultByWall byWall = workingResult.GetByWall(wallIdKey);

                        foreach (int designAssumpId in byWall.Keys)
                        {
                            CslipResultByWallDesignAssumption byDesignAssumption = byWall.GetByDesignAssumption(designAssumpId);
                            if (!byDesignAssumption.IsNull())
                            {
                                // Reference-stage nodes are only read below as the base for
                                // increments and are never copied.
                                CslipResultByWallDesignAssumptionStage byStage = byDesignAssumption.GetByStage(activeStageId);
                                if (!byStage.IsNull())
                                {
                                    foreach (int resultId in byStage.Keys)
                                    {
                                        CslipResultByWallDesignAssumptionStageElement byResult = byStage.GetByElement(resultId);
                                        // Elements whose Result is null are skipped, so any value
                                        // stored for them earlier stays.
                                        if (byResult.Result != null)
                                        {
                                            // Incremental case: the stored value is the active
                                            // stage minus the reference stage. If the reference
                                            // entry is missing, the full value is stored for that
                                            // element.
                                            if (referenceStageId >= 0)
                                            {
                                                // Reference entry for the same wall, assumption and
                                                // element, present only if a step mapping to the
                                                // reference stage was read.
                                                Entry entryReference = workingResult.GetByWall(wallIdKey).GetByDesignAssumption(designAssumpId).GetByStage(referenceStageId).GetByElement(resultId).Result;

                                                if (entryReference != null)
                                                {

                                                    Entry entryIncrement = IncrementalResultsSettings.GetForceIncrement(byResult.Result, entryReference);

                                                    _cslipResult.GetByWall(wallIdKey).GetByDesignAssumption(designAssumpId).GetByStage(activeStageId).GetByElement(resultId).Result = entryIncrement;
                                                }
                                                else
                                                {
                                                    _cslipResult.GetByWall(wallIdKey).GetByDesignAssumption(designAssumpId).GetByStage(activeStageId).GetByElement(resultId).Result = CloneUtils.CloneEntry(byResult.Result);
                                                }
                                            }
                                            else if (referenceStageId == -2)
                                            {
                                                // A default Entry is stored in place of the read
                                                // value.
                                                Entry entryEmpty = new Entry();
                                                _cslipResult.GetByWall(wallIdKey).GetByDesignAssumption(designAssumpId).GetByStage(activeStageId).GetByElement(resultId).Result = entryEmpty;

                                            }
                                            else
                                            {
                                                // Plain case: the active-stage entry, scaled if the
                                                // factor applied, goes through CloneUtils.CloneEntry
                                                // into the store.
                                                Entry entryToAdd = CloneUtils.CloneEntry(byResult.Result);

                                                _cslipResult.GetByWall(wallIdKey).GetByDesignAssumption(designAssumpId).GetByStage(activeStageId).GetByElement(resultId).Result = entryToAdd;
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                    // Kept only when something was stored, so they describe the last successful
                    // population.
                    DesignSection = designSection;
                    DesignAssumption = designAssumption;

                    Populated = true;
                }

            }
        }

        /// <summary>
        /// Looks up the stored entry for the given keys; null is possible for combinations never
        /// populated, as GetEnvelope also expects.
        /// </summary>
        public Entry GetCslipResult(int wallId, int designAssumptionId, int stageId, int structuralElementId)
        {
            return _cslipResult.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).GetByElement(structuralElementId).Result;
        }

        public string GetCslipUom()
        {
            return _cslipResultUom;
        }


        /// <summary>
        /// Scans all unit entries with an exact, case-sensitive match; the last match wins, empty
        /// string when none.
        /// </summary>
        private string GetUomForResultItem(string resultItem, ResultSet resultSet)
        {
            string returnValue = string.Empty;
            foreach (UnitEntry unitEntry in resultSet.Info.Entries)
            {
                if (unitEntry.Item == resultItem)
                {
                    returnValue = unitEntry.Unit;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Builds the envelope for one wall and element from stored results; each tuple gives the
        /// design assumption id first, then the stage id.
        /// </summary>
        public Entry GetEnvelope(int wallId, System.Collections.Generic.List<Tuple<int, int>> listForEnvelope, BaseStructuralElement structuralElement)
        {
            // Cleared first so results from an earlier call for the same wall and element do not
            // carry over.
            _cslipEnvelope.GetByWall(wallId).GetByElement(structuralElement.Id).Clear();

            if (listForEnvelope != null)
            {
                foreach (Tuple<int, int> forEnvTuple in listForEnvelope)
                {
                    Entry returnEntry = _cslipResult.GetByWall(wallId).GetByDesignAssumption(forEnvTuple.Item1).GetByStage(forEnvTuple.Item2).GetByElement(structuralElement.Id).Result;

                    // Missing combinations are ignored instead of feeding the envelope.
                    if (returnEntry != null)
                    {
                        _cslipEnvelope.GetByWall(wallId).GetByElement(structuralElement.Id).UpdateEnvelope(returnEntry);
                    }
                }
            }

            // The node is shared, so a later call for the same wall and element replaces what this
            // returns.
            return _cslipEnvelope.GetByWall(wallId).GetByElement(structuralElement.Id).CslipEnvelope;

        }


    }
}
