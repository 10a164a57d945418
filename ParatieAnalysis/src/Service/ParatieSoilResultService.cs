/*
 * Reads soil result sets from a Postpara output into a nested store keyed by wall, design
 * assumption, stage, side and result type, and serves them back as depth/value lists. Populate
 * keeps only sets with the soil keyword and resolves stage, wall and side from each set's names.
 * It reads every Entry by reflection through an alias map and can turn selected items into
 * increments against a reference stage. It then fills the result store, the per-wall maxima and a
 * unit cache. GetEnvelope folds chosen design-assumption and stage pairs of stored results into an
 * envelope, and rebuilds it only when that selection changes.
 */
using ParatieAnalysis.Output;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.Reflection;
using ParatieAnalysis.Result;
using ParatieAnalysis.Utils;
using ParatiePlusModelAnalyzer;

namespace ParatieAnalysis.Service
{
    /// <summary>
    /// Paratie result handling for SOIL
    /// </summary>
    public class ParatieSoilResultService
    {
        /// <summary>
        /// Main store, keyed wall, design assumption, stage, side and type; Populate writes to it
        /// and GetResult and GetEnvelope read from it.
        /// </summary>
        private SoilResult _soilResult;
        /// <summary>
        /// Running maxima per wall, design assumption and type, fed by Populate for every concerned
        /// type except SOIL_STATE.
        /// </summary>
        private SoilMax _soilMax;
        /// <summary>
        /// Envelope store per wall, type and side; GetEnvelope clears and refills it only when the
        /// requested selection changes.
        /// </summary>
        private SoilEnvelope _soilEnvelope;

        // For the purpose of checking if existing envelope condition has changed
        // We need to have a record of what stage, design assumption and side
        // has been loaded for which envelope
        private Dictionary<Side,
            Dictionary<ResultType, List<System.Tuple<int, int, int>>>> _envelopeDesginAssumptionAndStageLoadedForSideResultType
            = new Dictionary<Side, Dictionary<ResultType, List<System.Tuple<int, int, int>>>>();

        /// <summary>
        /// Unit per result type, added once per type from the first processed result set, even when
        /// that set yields an empty unit; later sets never replace it.
        /// </summary>
        private Dictionary<ResultType, string> _soilUom
            = new Dictionary<ResultType, string>();

        /// <summary>
        /// Only the three stores are created here; the tracking and unit dictionaries are
        /// initialised at their declarations.
        /// </summary>
        public ParatieSoilResultService()
        {
            _soilResult = new SoilResult();
            _soilMax = new SoilMax();
            _soilEnvelope = new SoilEnvelope();
        }

        /// <summary>
        /// Set at the end of each Populate that gets a non-null set list, so it reflects the last
        /// call only, while the stores keep data from every call.
        /// </summary>
        public DesignSection DesignSection { get; private set; }

        public DesignAssumption DesignAssumption { get; private set; }

        /// <summary>
        /// True once any Populate call got a non-null output with a non-null set list, even if no
        /// set in it matched the soil keyword.
        /// </summary>
        public bool Populated { get; private set; }

        /// <summary>
        /// Populate the soil results from the Paratie output
        /// </summary>
        /// <param name="ignoreIncremental">To reflect the fact that we ignore incremental results</param>
        public void Populate(Postpara result,
            DesignSection designSection,
            DesignAssumption designAssumption,
            bool ignoreIncremental)
        {
            // A null output or null set list leaves the stores, the properties and Populated
            // unchanged.
            if (result != null && result.ResultSetList != null)
            {
                // The list of result types to be concerned. Extra result items will be ignored.
                List<ResultType> resultsType
                    = new List<ResultType>
                    {
                        ResultType.SOIL_SIGMAV,
                        ResultType.SOIL_SIGMAH,
                        ResultType.SOIL_PORE,
                        ResultType.SOIL_GRADIENT,
                        ResultType.SOIL_USTAR,
                        ResultType.SOIL_FORCE,
                        ResultType.SOIL_EDISPL,
                        ResultType.SOIL_STATE,
                        ResultType.SOIL_KA,
                        ResultType.SOIL_KP,
                        ResultType.SOIL_COHESION,
                        ResultType.SOIL_PEQ,
                        ResultType.SOIL_SU_A,
                        ResultType.SOIL_SU_P,
                        ResultType.SOIL_ADHESION,
                        ResultType.SOIL_APPCOHE_A,
                        ResultType.SOIL_APPCOHE_P,
                        ResultType.SOIL_ZTAU,
                        ResultType.SOIL_EVC,
                        ResultType.SOIL_EUR,
                        ResultType.SOIL_EU,
                        ResultType.SOIL_KVC,
                        ResultType.SOIL_KUR,
                        ResultType.SOIL_KU,
                    };

                // Each set is handled on its own; it is skipped unless it has the soil keyword, a
                // stage that maps to a stage id, a wall name with an id and a group naming a known
                // side.
                foreach (ResultSet resultSet in result.ResultSetList)
                {
                    // Use the keyword definition to determine SOIL
                    if (resultSet != null && resultSet.Info != null && resultSet.Info.Keyword != null &&
                        resultSet.Info.Keyword.Trim().Equals(Constants.KeywordSoilResults) && resultSet.Info.Stage != null)
                    {
                        // Get stage id
                        if (Conversion.TranslateParatieStageToStageId(designSection, resultSet.Info.Stage).HasValue)
                        {
                            // Get Wall id
                            if (ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Wall).HasValue &&
                                ElementNameTranslator.GetLeftRightFromParatieElementName(resultSet.Info.Group) != Side.UNKNOWN)
                            {
                                // The translators are called again for the values; the checks
                                // above guarantee a value for each and a side other than UNKNOWN.
                                int stageId = Conversion.TranslateParatieStageToStageId(designSection, resultSet.Info.Stage).Value;
                                int wallId = ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Wall).Value;
                                Side side = ElementNameTranslator.GetLeftRightFromParatieElementName(resultSet.Info.Group);
                                
                                // -1 means no reference stage and stays so when incremental
                                // results are ignored.
                                int stageIdPreviousStage = -1;
                                if (!ignoreIncremental)
                                {
                                    stageIdPreviousStage = IncrementalResultsSettings.GetReferenceStageId(stageId);
                                }

                                // A reference id of -2 drops the whole set: nothing is stored for
                                // this stage, wall and side, no maximum is updated and no unit is
                                // recorded from it.
                                if (stageIdPreviousStage != -2)
                                {
                                    // Set up the dictionary to store all result items
                                    // in the current result set (with stage, element 
                                    // & design assumption consideration)
                                    Dictionary<ResultType, List<ZValuePair>> resultsValue
                                    = new Dictionary<ResultType, List<ZValuePair>>();
                                    // Every concerned type gets an empty list first, so the
                                    // lookups by type further down never miss a key.
                                    foreach (ResultType type in resultsType)
                                    {
                                        resultsValue.Add(type, new List<ZValuePair>());
                                    }

                                    // The Alias is for situation where the Community name may be different from the Parati Postpara class name
                                    Dictionary<string, string> aliasList = Alias.GetAliasListing(typeof(Entry));

                                    // Use reflection to find out what result item (ResultType) in the result set
                                    PropertyInfo[] results = typeof(Entry).GetProperties();
 
                                    // For each entry read in the result item
                                    Dictionary<string, string> entryValuesForCurrent = new Dictionary<string, string>();
                                    // entryTranslateResult maps an Entry property name, or its
                                    // alias, to a ResultType name; entryValuesForCurrent holds the
                                    // current row's value under each ResultType name, plus Z.
                                    Dictionary<string, string> entryTranslateResult = new Dictionary<string, string>();
                                    // Z is registered under its own name so the depth property is
                                    // read from every entry.
                                    entryValuesForCurrent.Add("Z", "");
                                    entryTranslateResult.Add("Z", "Z");

                                    foreach (ResultType type in resultsType)
                                    {
                                        // The enum name, for example SOIL_PORE, is the key that
                                        // links properties, row values and units.
                                        string typeKey = System.Enum.GetName(typeof(ResultType), type);
                                        entryValuesForCurrent.Add(typeKey, "");

                                        // With an alias, the Entry property for this type has a
                                        // different name; Add throws if two types resolve to the
                                        // same property name.
                                        if (aliasList.ContainsKey(typeKey))
                                        {
                                            entryTranslateResult.Add(aliasList[typeKey], typeKey);
                                        }
                                        else
                                        {
                                            entryTranslateResult.Add(typeKey, typeKey);
                                        }
                                    }

                                    // For each entry read in the data & update to
                                    // the result set with stage, element as well as
                                    // design assumption consideration
                                    foreach (Entry entry in resultSet.EntryList)
                                    {
                                        // Every public property of Entry is inspected; only those
                                        // whose name translates to a registered key are read, all
                                        // others are ignored. The values dictionary is reused
                                        // between rows, and keys with no matching property stay
                                        // empty strings.
                                        foreach (PropertyInfo item in results)
                                        {
                                            if (entryTranslateResult.ContainsKey(item.Name) && entryValuesForCurrent.ContainsKey(entryTranslateResult[item.Name]))
                                            {
                                                // State is a special treatment
                                                if (item.Name == "State")
                                                {
                                                    // The raw state string goes through
                                                    // TranslateSoilState before it is kept; a matched
                                                    // property whose value is not a string would make
                                                    // the cast throw.
                                                    entryValuesForCurrent[entryTranslateResult[item.Name]]
                                                        = Conversion.TranslateSoilState((string)item.GetValue(entry));
                                                }
                                                else
                                                {
                                                    entryValuesForCurrent[entryTranslateResult[item.Name]]
                                                        = (string)item.GetValue(entry);
                                                }
                                            }
                                        }

                                        // One ZValuePair per type per entry, so all lists have the
                                        // same length and row order as EntryList, each sharing
                                        // that row's Z.
                                        foreach (ResultType type in resultsType)
                                        {
                                            resultsValue[type].Add(
                                                new ZValuePair(
                                                    entryValuesForCurrent["Z"],
                                                    entryValuesForCurrent[System.Enum.GetName(typeof(ResultType), type)]
                                                    ));
                                        }
                                    }

                                    // Incremental mode with a known reference stage: every set is
                                    // scanned again for the one at that stage with the same wall
                                    // and side; if none matches, the totals read above are stored
                                    // unchanged.
                                    if (!ignoreIncremental && stageIdPreviousStage >= 0)
                                    {
                                        foreach (ResultSet previousResultSet in result.ResultSetList)
                                        {
                                            // Use the keyword definition to determine SOIL
                                            if (previousResultSet != null && previousResultSet.Info != null && previousResultSet.Info.Keyword != null &&
                                                previousResultSet.Info.Keyword.Trim().Equals(Constants.KeywordSoilResults) && previousResultSet.Info.Stage != null)
                                            {
                                                // Get stage id
                                                if (Conversion.TranslateParatieStageToStageId(designSection, previousResultSet.Info.Stage).HasValue)
                                                {
                                                    // Get Wall id
                                                    if (ElementNameTranslator.GetIdFromParatieElementName(previousResultSet.Info.Wall).HasValue &&
                                                        ElementNameTranslator.GetLeftRightFromParatieElementName(previousResultSet.Info.Group) != Side.UNKNOWN)
                                                    {
                                                        int stageIdLoop = Conversion.TranslateParatieStageToStageId(designSection, previousResultSet.Info.Stage).Value;
                                                        int wallIdLoop = ElementNameTranslator.GetIdFromParatieElementName(previousResultSet.Info.Wall).Value;
                                                        Side sideLoop = ElementNameTranslator.GetLeftRightFromParatieElementName(previousResultSet.Info.Group);

                                                        // Only a set at the reference stage for this same
                                                        // wall and side serves as the subtrahend.
                                                        if (stageIdLoop == stageIdPreviousStage && wallIdLoop == wallId && 
                                                            sideLoop == side)
                                                        {
                                                            // Set up the dictionary to store all result items
                                                            // in the current result set (with stage, element 
                                                            // & design assumption consideration)
                                                            Dictionary<ResultType, List<ZValuePair>> resultsValueOfPreviousOnce
                                                            = new Dictionary<ResultType, List<ZValuePair>>();
                                                            // The reference set is parsed exactly as the current
                                                            // one, with the same alias list and State handling,
                                                            // so its lists line up with the current lists by
                                                            // type.
                                                            foreach (ResultType type in resultsType)
                                                            {
                                                                resultsValueOfPreviousOnce.Add(type, new List<ZValuePair>());
                                                            }

                                                            // Use reflection to find out what result item (ResultType) in the result set
                                                            PropertyInfo[] resultsOfPreviousOnce = typeof(Entry).GetProperties();

                                                            // For each entry read in the result item
                                                            Dictionary<string, string> entryValuesForCurrentOfPreviousOnce = new Dictionary<string, string>();
                                                            Dictionary<string, string> entryTranslateResultOfPreviousOnce = new Dictionary<string, string>();
                                                            entryValuesForCurrentOfPreviousOnce.Add("Z", "");
                                                            entryTranslateResultOfPreviousOnce.Add("Z", "Z");

                                                            foreach (ResultType type in resultsType)
                                                            {
                                                                string typeKey = System.Enum.GetName(typeof(ResultType), type);
                                                                entryValuesForCurrentOfPreviousOnce.Add(typeKey, "");

                                                                if (aliasList.ContainsKey(typeKey))
                                                                {
                                                                    entryTranslateResultOfPreviousOnce.Add(aliasList[typeKey], typeKey);
                                                                }
                                                                else
                                                                {
                                                                    entryTranslateResultOfPreviousOnce.Add(typeKey, typeKey);
                                                                }
                                                            }

                                                            // For each entry read in the data & update to
                                                            // the result set with stage, element as well as
                                                            // design assumption consideration
                                                            foreach (Entry entry in previousResultSet.EntryList)
                                                            {
                                                                foreach (PropertyInfo item in resultsOfPreviousOnce)
                                                                {
                                                                    if (entryTranslateResultOfPreviousOnce.ContainsKey(item.Name) && entryValuesForCurrentOfPreviousOnce.ContainsKey(entryTranslateResultOfPreviousOnce[item.Name]))
                                                                    {
                                                                        // State is a special treatment
                                                                        if (item.Name == "State")
                                                                        {
                                                                            entryValuesForCurrentOfPreviousOnce[entryTranslateResultOfPreviousOnce[item.Name]]
                                                                                = Conversion.TranslateSoilState((string)item.GetValue(entry));
                                                                        }
                                                                        else
                                                                        {
                                                                            entryValuesForCurrentOfPreviousOnce[entryTranslateResultOfPreviousOnce[item.Name]]
                                                                                = (string)item.GetValue(entry);
                                                                        }
                                                                    }
                                                                }

                                                                foreach (ResultType type in resultsType)
                                                                {
                                                                    resultsValueOfPreviousOnce[type].Add(
                                                                        new ZValuePair(
                                                                            entryValuesForCurrentOfPreviousOnce["Z"],
                                                                            entryValuesForCurrentOfPreviousOnce[System.Enum.GetName(typeof(ResultType), type)]
                                                                            ));
                                                                }
                                                            }

                                                            // With pre-requisite that preceding stage is known - i.e. not Autostart
                                                            foreach (ResultType type in resultsType)
                                                            {
                                                                // Only the stress, pore pressure, USTAR and ZTAU
                                                                // items become increments through
                                                                // GetIncrement(current, reference); all other types
                                                                // keep their stage totals.
                                                                if (type == ResultType.SOIL_SIGMAH || type == ResultType.SOIL_SIGMAV ||
                                                                    type == ResultType.SOIL_EFF_SIGMAH || type == ResultType.SOIL_EFF_SIGMAV ||
                                                                    type == ResultType.SOIL_PORE || type == ResultType.SOIL_USTAR ||
                                                                    type == ResultType.SOIL_ZTAU
                                                                    )
                                                                {
                                                                    resultsValue[type] =
                                                                        IncrementalResultsSettings.GetIncrement(resultsValue[type], resultsValueOfPreviousOnce[type]);
                                                                }
                                                                else if (type == ResultType.SOIL_STATE)
                                                                {
                                                                    // In incremental mode the state list is set to null;
                                                                    // GetResult then returns null for SOIL_STATE at this
                                                                    // stage and GetEnvelope skips it.
                                                                    resultsValue[type] = null;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                        }
                                    }

                                    // Writing replaces any list stored earlier for the same wall,
                                    // design assumption, stage, side and type, for example when
                                    // Populate runs twice for one design assumption.
                                    foreach (ResultType type in resultsType)
                                    {
                                        _soilResult.GetByWall(wallId).GetByDesignAssumption(designAssumption.Id)
                                        .GetByStage(stageId).GetBySide(side).GetByType(type).ZValuePairList = resultsValue[type];

                                        // Call the computation of Max value only for non-STATE result type
                                        if (type != ResultType.SOIL_STATE)
                                        {
                                            // UpdateMax gets every list for this wall and design
                                            // assumption, across stages and both sides, so the
                                            // kept maximum spans them all; skipping STATE also
                                            // keeps the null incremental state list away from it.
                                            _soilMax.GetByWall(wallId).GetByDesignAssumption(designAssumption.Id)
                                                .GetByType(type).UpdateMax(resultsValue[type]);
                                        }

                                        // The unit is looked up once per type, using the
                                        // translation map so aliased item names match.
                                        if (!_soilUom.ContainsKey(type))
                                        {
                                            _soilUom.Add(type, GetUomForResultItem(
                                                type, resultSet, entryTranslateResult));
                                        }
                                    }
                                }

                            }
                        }
                    }
                }

                // Recorded after the loop; the stores are never cleared, so results from earlier
                // calls with other design assumptions remain reachable by their ids.
                this.DesignSection = designSection;
                this.DesignAssumption = designAssumption;
                this.Populated = true;
            }
        }

        /// <summary>
        /// Get Soil Result Value for Specified Stage and Side and Design Assumption
        /// </summary>
        /// <param name="type">Result Type</param>
        /// <param name="stageId">Stage Id</param>
        /// <returns>
        /// List of ZValuePair where Z is the depth value and V is the result (soil of soldier modelling either di or wall) value in percentage.
        /// </returns>
        public List<ZValuePair> GetResult(ResultType type, int wallId, int stageId, Side side, int designAssumptionId)
        {
            // Reads straight from the store; for SOIL_STATE in incremental mode the list is null.
            return _soilResult.GetByWall(wallId).GetByDesignAssumption(designAssumptionId)
                        .GetByStage(stageId).GetBySide(side).GetByType(type).ZValuePairList;
        }

        /// <summary>
        /// Get Max Soil Result for Specified Wall & Design Assumption
        /// </summary>
        /// <param name="type">Result Type</param>
        /// <param name="wallId">Wall Id</param>
        /// <returns>
        /// Z Value & Result (soil of soldier modelling either di or wall) Value
        /// </returns>
        public ZValuePair GetMax(ResultType type, int wallId, int designAssumptionId)
        {
            // The maximum covers every stage and side populated so far for this wall and design
            // assumption.
            return _soilMax.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByType(type).ZValuePair;
        }

        /// <summary>
        /// Get UOM for a result item
        /// </summary>
        /// <param name="type">Result Item - using ResultType enum</param>
        /// <returns>the UOM for the given result item</returns>
        public string GetUom(ResultType type)
        {
            // A type never met in a processed set gives an empty string rather than an exception.
            if(_soilUom.ContainsKey(type))
                return _soilUom[type];
            return string.Empty;
        }

        /// <summary>
        /// Get the UOM for the result item received
        /// </summary>
        private string GetUomForResultItem(string resultItem, ResultSet resultSet)
        {
            string result = string.Empty;            
            // Exact, case-sensitive match on the raw item name; with several matches the last one
            // wins, and no match yields an empty string.
            foreach(UnitEntry ue in resultSet.Info.Entries)
            {                
                if (ue.Item == resultItem)
                    result = ue.Unit;
            }
            return result;
        }

        private string GetUomForResultItem(ResultType resultItem, ResultSet resultSet, Dictionary<string, string> alias = null)
        {
            string result = string.Empty;            
            foreach (UnitEntry ue in resultSet.Info.Entries)
            {
                // The item name is normalised by upper-casing its first character and removing
                // hyphens, so "ab-cd" becomes "Abcd", to compare it with property-style names.
                string entryReference = ue.Item[0].ToString().ToUpper() + ue.Item.Substring(1).Replace("-", "");
                // The optional map, which Populate fills as entryTranslateResult, turns a property
                // name or alias into its ResultType name.
                if (alias != null && alias.ContainsKey(entryReference))
                    entryReference = alias[entryReference];
                
                // The first match wins because of the break; no match yields an empty string.
                if (entryReference == System.Enum.GetName(typeof(ResultType), resultItem))
                {
                    result = ue.Unit;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// For Soil Envelope setting & operation
        /// </summary>
        public List<ZValuePair> GetEnvelope(ResultType type, int wallId, Side side,
            List<Tuple<int, int>> listForEnvelope)
        {
            // The wall id is folded into each tuple, so a request for another wall differs from
            // the stored selection even though tracking is keyed only by side and type.
            List<Tuple<int, int, int>> combination = new List<Tuple<int, int, int>>();
            if (listForEnvelope != null)
            {
                foreach (Tuple<int, int> tuple in listForEnvelope)
                {
                    combination.Add(Tuple.Create(wallId, tuple.Item1, tuple.Item2));
                }
            }

            // The envelope is rebuilt only when the selection differs; otherwise the one already
            // built is returned. Example: a first call with a null list gives an empty selection
            // equal to the fresh empty record, so nothing is cleared or built.
            if (AreEnvelopeConditionChanged(side, type, combination))
            {
                // Clearing first keeps pairs dropped from the selection out of the rebuilt
                // envelope.
                _soilEnvelope.GetByWall(wallId).GetByType(type).GetBySide(side, null).Clear();

                if (listForEnvelope != null)
                {
                    foreach (Tuple<int, int> resultCombination in listForEnvelope)
                    {
                        // Item1 of each pair is the design assumption id and Item2 the stage id.
                        List<ZValuePair> currentResult
                            = _soilResult.GetByWall(wallId).GetByDesignAssumption(resultCombination.Item1)
                                .GetByStage(resultCombination.Item2).GetBySide(side).GetByType(type).ZValuePairList;

                        // Null lists, such as SOIL_STATE in incremental mode, are skipped rather
                        // than folded in.
                        if (currentResult != null)
                        {
                            _soilEnvelope.GetByWall(wallId).GetByType(type).GetBySide(side, currentResult).UpdateEnvelope(currentResult);
                        }
                    }
                }

                // Records the selection, so a repeat request with the same pairs in any order
                // returns the cached envelope.
                _envelopeDesginAssumptionAndStageLoadedForSideResultType[side][type] = combination;
            }

            // The envelope reflects the results present at its last rebuild; a later Populate
            // alone does not trigger a rebuild.
            return _soilEnvelope.GetByWall(wallId).GetByType(type).GetBySide(side, null).EnvelopeList; ;
        }

        public ZValuePair GetEnvelopeMax(ResultType type, int wallId)
        {
            // Returns the maximum kept by the envelope for this wall and type without rebuilding,
            // so it depends on earlier GetEnvelope calls; it takes no side.
            return _soilEnvelope.GetByWall(wallId).GetByType(type).EnvelopeMax;
        }

        /// <summary>
        /// Check if the given combination of designAssumption, stageId, Side & ResultType
        /// was previously all loaded for an existing envelope
        /// </summary>
        private bool AreEnvelopeConditionChanged(Side side, ResultType type, List<Tuple<int, int, int>> combination)
        {
            // A missing side or type entry is created empty, so a first call compares against an
            // empty list.
            if (!_envelopeDesginAssumptionAndStageLoadedForSideResultType.ContainsKey(side))
            {
                _envelopeDesginAssumptionAndStageLoadedForSideResultType
                    .Add(side,
                    new Dictionary<ResultType, List<Tuple<int, int, int>>>());
            }

            if (!_envelopeDesginAssumptionAndStageLoadedForSideResultType[side].ContainsKey(type))
            {
                _envelopeDesginAssumptionAndStageLoadedForSideResultType[side]
                    .Add(type, new List<Tuple<int, int, int>>());
            }

            // Different sizes mean a changed selection, for example two pairs stored and three
            // requested.
            if (combination.Count != _envelopeDesginAssumptionAndStageLoadedForSideResultType[side][type].Count)
            {
                return true;
            }

            // Tuples compare by their components, so pair order does not matter; any requested
            // tuple absent from the record counts as a change.
            foreach (Tuple<int, int, int> combi in combination)
            {
                if (!_envelopeDesginAssumptionAndStageLoadedForSideResultType[side][type].Contains(combi))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
