/*
 * Loads annular-ring force results for one structural element from parsed Paratie output
 * (Postpara) into a store keyed by wall, design assumption, stage and element, and answers
 * lookups, unit queries and envelopes from that store. Populate reads matching result sets into a
 * per-call working collection. It keeps entries of the active stage and, when incremental results
 * apply, of its reference stage, and can scale each force through the design assumption. It then
 * writes the increment, the copied entry or an empty entry for the active stage into the
 * long-lived store. GetAnnularRingResult, the unit getters and GetEnvelope only read what earlier
 * Populate calls stored.
 */
using System;
using System.Collections.Generic;
using ParatieAnalysis.Output;
using ParatieAnalysis.Result;
using ParatieAnalysis.Utils;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModelAnalyzer;


namespace ParatieAnalysis.Service
{
    /// <summary>
    /// An instance accumulates results over several Populate calls: the store is never cleared
    /// here, so each call adds or overwrites entries only for its own wall, assumption, stage and
    /// element keys.
    /// </summary>
    public class ParatieAnnularRingResultService
    {
        /// <summary>
        /// Long-lived store indexed by wall, then design assumption, then stage, then element;
        /// Populate writes only active-stage values here, never the raw reference-stage entries.
        /// </summary>
        private AnnularRingResult _AnnularRingResult;
        /// <summary>
        /// Scratch envelope indexed by wall then element; GetEnvelope clears and refills the node
        /// it uses on every call.
        /// </summary>
        private AnnularRingEnvelope _AnnularRingEnvelope;

        /// <summary>
        /// Unit for AnnularRingResult force using SI-system
        /// </summary>
        private string _AnnularRingResultUomForce;


        /// <summary>
        /// Unit for AnnularRingResult Moment using SI-system
        /// </summary>
        private string _AnnularRingResultUomMoment;

        /// <summary>
        /// Set to the arguments of the last Populate call that stored results; earlier values are
        /// overwritten.
        /// </summary>
        public DesignSection DesignSection { get; private set; }
        public DesignAssumption DesignAssumption { get; private set; }

        /// <summary>
        /// Becomes true only after a Populate call that stored at least one entry, and is never set
        /// back to false.
        /// </summary>
        public bool Populated { get; private set; }


        public ParatieAnnularRingResultService()
        {
            _AnnularRingResult = new AnnularRingResult();
            _AnnularRingEnvelope = new AnnularRingEnvelope();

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

            // Without a result or a result set list nothing changes. When results are present,
            // stage, designAssumption and structuralElement are dereferenced below, so they must
            // be non-null.
            if (result != null && result.ResultSetList != null)
            {
                // Per-call collection holding both active and reference stage entries, so
                // increments can be formed before anything reaches the long-lived store.
                AnnularRingResult annularRingResult = new AnnularRingResult();

                // Forces are scaled only when this property exists with a positive value;
                // otherwise they are kept as read.
                DesignAssumptionProperty designAssumptionActionFactorProp = DesignAssumptionUtils.GetDesignAssumptionProperty(designAssumption.PropertyList, "F_dead_load_unfavour");

                int activeStageId = stage.Id;
                // ignoreIncremental gives -1, which sends every element through the plain copy
                // branch below; otherwise the settings decide, and a returned -2 leads to empty
                // entries for the active stage.
                int referenceStageId = ignoreIncremental ? -1 : IncrementalResultsSettings.GetReferenceStageId(activeStageId);


                int currentStageId = -1;

                // Collect the 'actual' force independent of NaturalCoordinate
                foreach (ResultSet resultSet in result.ResultSetList)
                {
                    // Only sets whose trimmed keyword equals Constants.KeywordCelaResults and
                    // whose trimmed stage marker equals Constants.AllStepsIncluded are read; all
                    // others are skipped.
                    if (resultSet != null && resultSet.Info != null &&
                        resultSet.Info.Keyword != null && resultSet.Info.Keyword.Trim().Equals(ParatieAnalysis.Utils.Constants.KeywordCelaResults)
                        && resultSet.Info.Stage != null && resultSet.Info.Stage.Trim().Equals(ParatieAnalysis.Utils.Constants.AllStepsIncluded))
                    {
                        // The group name carries the element id; a name yielding null never equals
                        // structuralElement.Id, so that set is skipped.
                        int? structuralElementId = ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Group);

                        if (structuralElementId == structuralElement.Id)
                        {
                            // The wall name gives the first-level key; sets whose wall name yields
                            // no id are ignored.
                            int? wallId = ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Wall);

                            if (wallId.HasValue)
                            { 
                                wallId = ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Wall);
                                int beamId = wallId.Value;

                                foreach (Entry entry in resultSet.EntryList)
                                {
                                    Entry entryToAdd = CloneUtils.CloneEntry(entry);
                                    //Cloning the entry just in case the action-factor will affect the entry values

                                    currentStageId = Conversion.TranslateParatieStageToStageId(designSection, entryToAdd.Step) ?? -1;

                                    // Example: active stage 5 and reference stage 3 keep entries
                                    // whose step maps to 5 or 3 and drop one mapping to 4; with a
                                    // negative reference id only stage 5 entries are kept.
                                    if (currentStageId == activeStageId || (referenceStageId >= 0 && currentStageId == referenceStageId))
                                    {
                                        if (designAssumptionActionFactorProp != null && designAssumptionActionFactorProp.Value > 0)
                                        {
                                            try
                                            {
                                                // Force is held as text, so it is parsed, scaled
                                                // with the whole design assumption and written back
                                                // in en-US format to keep a dot as decimal
                                                // separator; if any step throws, the entry keeps its
                                                // unscaled force.
                                                double forceValue = Conversion.StringToDouble(entryToAdd.Force);
                                                double newForceValue = DesignAssumptionUtils.ApplyDesignAssumptionToActionResults(forceValue, designAssumption);

                                                entryToAdd.Force = newForceValue.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                            }
                                            catch
                                            {

                                            }
                                        }

                                        // Entries are filed under their own stage, so
                                        // reference-stage entries sit beside active-stage ones; a
                                        // later entry for the same wall, stage and element
                                        // replaces an earlier one.
                                        annularRingResult.GetByWall(beamId).GetByDesignAssumption(designAssumption.Id).GetByStage(currentStageId).GetByElement(structuralElement.Id).Result = entryToAdd;
                                    }


                                }

                                // Read from every matching set, even one with no entries in the
                                // requested stages, so the last matching set decides the units.
                                _AnnularRingResultUomForce = GetUomForResultItem("force", resultSet);
                                _AnnularRingResultUomMoment = GetUomForResultItem("moment", resultSet);
                            }
                        }
                    }
                }

                // If nothing matched, the store, DesignSection, DesignAssumption and Populated
                // keep their values from earlier calls.
                if (!annularRingResult.IsNull())
                {
                    foreach (int wallIdKey in annularRingResult.Keys)
                    {
                        AnnularRingResultByWall byWall = annularRingResult.GetByWall(wallIdKey);

                        foreach (int designAssumpId in  byWall.Keys)
                        {
                            AnnularRingResultByWallDesignAssumption byDesignAssumption = byWall.GetByDesignAssumption(designAssumpId);
                            if (!byDesignAssumption.IsNull())
                            {
                                // Only the active stage is carried over; reference-stage entries
                                // serve just as the base for increments and are dropped with the
                                // working collection.
                                AnnularRingResultByWallDesignAssumptionStage byStage = byDesignAssumption.GetByStage(activeStageId);
                                if (!byStage.IsNull())
                                {
                                    foreach (int resultId in byStage.Keys)
                                    {
                                        AnnularRingResultByWallDesignAssumptionStageElement byResult = byStage.GetByElement(resultId);
                                        if (byResult != null)
                                        {
                                            // Incremental case: the stored value is the active
                                            // stage minus the reference stage. If the reference
                                            // entry is missing, the full value is stored for that
                                            // element.
                                            if (referenceStageId >= 0)
                                            {
                                                // Looks up the same wall, assumption and element
                                                // under the reference stage, which holds an entry
                                                // only if a step mapping to that stage appeared in
                                                // the output.
                                                Entry entryReference = annularRingResult.GetByWall(wallIdKey).GetByDesignAssumption(designAssumpId).GetByStage(referenceStageId).GetByElement(resultId).Result;

                                                if(entryReference != null)
                                                {

                                                    Entry entryIncrement = IncrementalResultsSettings.GetForceIncrement(byResult.Result, entryReference);

                                                    _AnnularRingResult.GetByWall(wallIdKey).GetByDesignAssumption(designAssumpId).GetByStage(activeStageId).GetByElement(resultId).Result = entryIncrement;
                                                }
                                                else
                                                {
                                                    _AnnularRingResult.GetByWall(wallIdKey).GetByDesignAssumption(designAssumpId).GetByStage(activeStageId).GetByElement(resultId).Result = CloneUtils.CloneEntry(byResult.Result);
                                                }
                                            }
                                            else if(referenceStageId == -2)
                                            {
                                                // A new default Entry replaces the value read from
                                                // the output.
                                                Entry entryEmpty = new Entry();
                                                _AnnularRingResult.GetByWall(wallIdKey).GetByDesignAssumption(designAssumpId).GetByStage(activeStageId).GetByElement(resultId).Result = entryEmpty;

                                            }
                                            else
                                            {
                                                // Non-incremental case: the active-stage entry,
                                                // scaled if the factor applied, is stored through
                                                // CloneUtils.CloneEntry.
                                                Entry entryToAdd = CloneUtils.CloneEntry(byResult.Result);

                                                _AnnularRingResult.GetByWall(wallIdKey).GetByDesignAssumption(designAssumpId).GetByStage(activeStageId).GetByElement(resultId).Result = entryToAdd;
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                    // Recorded only after a population that stored something, and overwritten by
                    // each later one.
                    DesignSection = designSection;
                    DesignAssumption = designAssumption;

                    Populated = true;
                }

            }
        }

        /// <summary>
        /// Returns what Populate stored for the four keys; the wall key is the id parsed from the
        /// wall name. GetEnvelope treats a null Result as absent, so callers should expect null for
        /// combinations never populated.
        /// </summary>
        public Entry GetAnnularRingResult(int wallId, int designAssumptionId, int stageId, int structuralElementId)
        {
            return _AnnularRingResult.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).GetByElement(structuralElementId).Result;
        }

        public string GetAnnularRingForceUom()
        {
            return _AnnularRingResultUomForce;
        }
        public string GetAnnularRingMomentUom()
        {
            return _AnnularRingResultUomMoment;
        }


        /// <summary>
        /// Compares each unit entry's item with an exact, case-sensitive match; the last match wins
        /// and an empty string is returned when none match.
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
        /// Rebuilds the envelope of one wall and element from stored results; each tuple is read as
        /// (design assumption id, stage id).
        /// </summary>
        public Entry GetEnvelope(int wallId, System.Collections.Generic.List<Tuple<int, int>> listForEnvelope, BaseStructuralElement structuralElement)
        {
            // The envelope node is shared per wall and element, so clearing makes each call
            // independent of earlier ones.
            _AnnularRingEnvelope.GetByWall(wallId).GetByElement(structuralElement.Id).Clear();

            // A null list leaves the envelope cleared, and that cleared state is returned.
            if (listForEnvelope != null)
            {
                foreach (Tuple<int, int> forEnvTuple in listForEnvelope)
                {
                    Entry returnEntry = _AnnularRingResult.GetByWall(wallId).GetByDesignAssumption(forEnvTuple.Item1).GetByStage(forEnvTuple.Item2).GetByElement(structuralElement.Id).Result;

                    // Pairs never populated are skipped and do not affect the envelope.
                    if (returnEntry != null)
                    {
                        _AnnularRingEnvelope.GetByWall(wallId).GetByElement(structuralElement.Id).UpdateEnvelope(returnEntry);
                    }
                }
            }

            // A later GetEnvelope call for the same wall and element clears and rebuilds this
            // node, so what is returned reflects the most recent call.
            return _AnnularRingEnvelope.GetByWall(wallId).GetByElement(structuralElement.Id).AnnularRingEnvelope;

        }

    }
}
