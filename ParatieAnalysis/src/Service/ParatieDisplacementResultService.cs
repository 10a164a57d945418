/*
 * Reads displacement result sets from a Paratie output, converts the selected Y or Z displacement
 * column to millimetres, and stores the values by wall, design assumption and stage. Entries that
 * also carry a slave value go into a separate slave list. Populate must run first. It fills that
 * store, can replace values with increments against a reference stage, and feeds every stored list
 * into a maximum per wall and assumption. UpdateEnvelope then rebuilds a wall's envelope from
 * chosen (assumption, stage) pairs of the store, and the getters read the lists, maxima, envelope
 * and unit label back.
 */
using ParatieAnalysis.Result;
using ParatieAnalysis.Utils;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.Globalization;
using Constants = ParatieAnalysis.Utils.Constants;

namespace ParatieAnalysis.Service;
public class ParatieDisplacementResultService
{

    /// <summary>
    /// Nested store keyed by wall id, then design assumption id, then stage id. Populate writes it,
    /// and the getters and UpdateEnvelope read it.
    /// </summary>
    private DisplacementResult _displacementResult;
    /// <summary>
    /// Maxima per wall and design assumption. Populate feeds them, for every accepted result set,
    /// with the stored primary list and with the slave list when that list is not empty.
    /// </summary>
    private DisplacementMax _displacementMax;
    /// <summary>
    /// Envelope per wall, cleared and rebuilt each time UpdateEnvelope is called for that wall.
    /// </summary>
    private DisplacementEnvelope _displacementEnvelope;
    /// <summary>
    /// Unit label for callers, overwritten by each accepted result set, so the last set decides it.
    /// It stays null until Populate accepts a set.
    /// </summary>
    private string _displacementUom;
    List<Tuple<int, int>> _envelopeDesginAssumptionAndStageLoaded = new List<Tuple<int, int>>();

    public DesignSection DesignSection { get; private set; }
    public DesignAssumption DesignAssumption { get; private set; }
    /// <summary>
    /// Set to true once Populate gets an output with a result set list, even if none of its sets
    /// matched.
    /// </summary>
    public bool Populated { get; private set; }
    public ParatieDisplacementResultService()
    {
        _displacementResult = new DisplacementResult();
        _displacementMax = new DisplacementMax();
        _displacementEnvelope = new DisplacementEnvelope();
    }
    /// <summary>
    /// A set is skipped unless its trimmed keyword equals the displacement keyword, its stage is
    /// non-null and translates to a stage id of designSection, and its wall name yields an id. A
    /// later set with the same wall and stage overwrites an earlier one for this design assumption.
    /// </summary>
    public void Populate(ResultType type, ParatieAnalysis.Output.Postpara result, DesignSection designSection, DesignAssumption designAssumption, bool ignoreIncremental)
    {
        // Item name used to look up the unit of the chosen column in each set's info entries.
        var resultItem = type == ResultType.YDISPLACEMENT ? "ydispl" : "zdispl";

        if (result != null && result.ResultSetList != null)
        {
            foreach (var resultSet in result.ResultSetList)
            {
                if (resultSet != null && resultSet.Info != null && resultSet.Info.Keyword != null
                    && resultSet.Info.Keyword.Trim().Equals(Constants.KeywordDisplacements)
                    && resultSet.Info.Stage != null)
                {
                    var stageOpt = Conversion.TranslateParatieStageToStageId(designSection, resultSet.Info.Stage);
                    if (stageOpt != null)
                    {
                        var wallIdOpt = ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Wall);
                        if (wallIdOpt != null)
                        {
                            var stageId = Conversion.TranslateParatieStageToStageId(designSection, resultSet.Info.Stage).Value;
                            var wallId = ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Wall).Value;
                            var currentUom = GetUomForResultItem(resultItem, resultSet);
                            // Keeps -1 when ignoreIncremental is true, so the entries are always
                            // read and the incremental block below is never entered.
                            var refId = -1;
                            if (!ignoreIncremental)
                            {
                                refId = IncrementalResultsSettings.GetReferenceStageId(stageId);
                            }

                            List<ZValuePair> zValuePairList = new List<ZValuePair>();
                            List<ZValuePair> zValuePairSlaveList = new List<ZValuePair>();
                            
                            // A reference id of -2 leaves both lists empty, so empty lists are
                            // stored for this wall and stage and passed on to the maximum.
                            if (refId != -2)
                            {
                                foreach (var entry in resultSet.EntryList)
                                {
                                    var value = type == ResultType.YDISPLACEMENT ? entry.Ydispl : entry.Zdispl;
                                    // Each value is converted with the unit of its own result set,
                                    // e.g. "0.0125" with unit "m" becomes "12.5".
                                    zValuePairList.Add(new ZValuePair(entry.Z, ConvertToMillimeter(value, currentUom)));
                                    var slaveValue = type == ResultType.YDISPLACEMENT ? entry.YdisplSlave : entry.ZdisplSlave;
                                    // Only entries with a slave value are added, so the slave list
                                    // can be shorter than the primary list or empty.
                                    if (slaveValue != null)
                                    {
                                        zValuePairSlaveList.Add(new ZValuePair(entry.Z, ConvertToMillimeter(slaveValue, currentUom)));
                                    }
                                }
                            }
                            
                            // Absolute values are stored first. The incremental block replaces
                            // them only when the reference data has matching counts.
                            _displacementResult.GetByWall(wallId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).ZValuePairList = zValuePairList;
                            _displacementResult.GetByWall(wallId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).ZValuePairSlaveList = zValuePairSlaveList;

                            // Mirrors ConvertToMillimeter: the three units it scales are reported
                            // as mm, and any other unit passes through together with unchanged
                            // values.
                            _displacementUom = currentUom == "m" || currentUom == "dm" || currentUom == "cm" ? "mm" : currentUom;

                            if (!ignoreIncremental)
                            {
                                refId = IncrementalResultsSettings.GetReferenceStageId(stageId);
                                // Only a non-negative reference id names a stage to subtract.
                                if (refId >= 0)
                                {
                                    //Get values to calculate incremental values
                                    var refZValuePairList = new List<ZValuePair>();
                                    var refZValuePairSlaveList = new List<ZValuePair>();

                                    // Second pass over all sets to collect the one with the same
                                    // wall and the reference stage. Entries of every such set are
                                    // appended to the reference lists.
                                    foreach (var refResultSet in result.ResultSetList)
                                    {
                                        if (refResultSet != null && refResultSet.Info != null && refResultSet.Info.Keyword != null && refResultSet.Info.Keyword.Trim().Equals(Constants.KeywordDisplacements) && refResultSet.Info.Stage != null)
                                        {
                                            var refStageOpt = Conversion.TranslateParatieStageToStageId(designSection, refResultSet.Info.Stage);
                                            if (refStageOpt != null)
                                            {
                                                var refWallIdOpt = ElementNameTranslator.GetIdFromParatieElementName(refResultSet.Info.Wall);
                                                if (refWallIdOpt != null)
                                                {
                                                    var refStageId = Conversion.TranslateParatieStageToStageId(designSection, refResultSet.Info.Stage).Value;
                                                    var refWallId = ElementNameTranslator.GetIdFromParatieElementName(refResultSet.Info.Wall).Value;
                                                    // The reference set's own unit is used, so both
                                                    // lists are in millimetres before the increment is
                                                    // taken.
                                                    var refUom = GetUomForResultItem(resultItem, refResultSet);
                                                    if (refWallId == wallId && refStageId == refId)
                                                    {
                                                        foreach (var entry in refResultSet.EntryList)
                                                        {
                                                            var value = type == ResultType.YDISPLACEMENT ? entry.Ydispl : entry.Zdispl;

                                                            refZValuePairList.Add(new ZValuePair(entry.Z, ConvertToMillimeter(value, refUom)));
                                                            var slaveValue = type == ResultType.YDISPLACEMENT ? entry.YdisplSlave : entry.ZdisplSlave;
                                                            if (slaveValue != null)
                                                            {
                                                                refZValuePairSlaveList.Add(new ZValuePair(entry.Z, ConvertToMillimeter(slaveValue, refUom)));
                                                            }
                                                        }
                                                    }   
                                                }
                                            }
                                        }
                                    }

                                    //Incremental results primary
                                    if (refZValuePairList.Count == zValuePairList.Count)
                                    {
                                        // The increment is taken only when the reference has
                                        // exactly as many points. Otherwise the absolute values
                                        // stay stored and also feed the maximum.
                                        zValuePairList = IncrementalResultsSettings.GetIncrement(zValuePairList, refZValuePairList);
                                        _displacementResult.GetByWall(wallId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).ZValuePairList = zValuePairList;
                                    }

                                    //Incremental results slave
                                    if (zValuePairSlaveList.Count > 0 && refZValuePairSlaveList.Count == zValuePairSlaveList.Count)
                                    {
                                        // An empty slave list is never replaced, and a slave list
                                        // whose reference count differs keeps its absolute values.
                                        zValuePairSlaveList = IncrementalResultsSettings.GetIncrement(zValuePairSlaveList, refZValuePairSlaveList);
                                        _displacementResult.GetByWall(wallId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).ZValuePairSlaveList = zValuePairSlaveList;
                                    }
                                }
                            }

                            if (zValuePairSlaveList.Count > 0)
                            {
                                // Slave values go to the same maximum as the primary values. Both
                                // are the lists as finally stored, incremental where the block
                                // above replaced them.
                                _displacementMax.GetByWall(wallId).GetByDesignAssumption(designAssumption.Id).UpdateMax(zValuePairSlaveList);
                            }
                            //Displacement MAX accounting for incremental only
                            _displacementMax.GetByWall(wallId).GetByDesignAssumption(designAssumption.Id).UpdateMax(zValuePairList); 
                        }
                    }
                }
            }
            // Recorded after the loop and only when the output had a result set list. A later call
            // replaces them.
            DesignSection = designSection;
            DesignAssumption = designAssumption;
            Populated = true;
        }
    }
    /// <summary>
    /// Returns the stored primary list, in millimetres unless the source unit was not m, dm or cm.
    /// </summary>
    public List<ZValuePair> GetDisplacementResult(int designAssumptionId, int wallId, int stageId)
    {
        return _displacementResult.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).ZValuePairList;
    }
    public List<ZValuePair> GetDisplacementSlaveResult(int designAssumptionId, int wallId, int stageId)
    {
        return _displacementResult.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).ZValuePairSlaveList;
    }
    /// <summary>
    /// Takes wallId first, unlike the result getters, which take the design assumption id first.
    /// </summary>
    public ZValuePair GetDisplacementMax(int wallId, int designAssumptionId)
    {
        return _displacementMax.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).ZValuePair;
    }
    public string GetDisplacementUom()
    {
        return _displacementUom;
    }

    /// <summary>
    /// Returns the unit of the last info entry whose item equals resultItem, or an empty string
    /// when none matches.
    /// </summary>
    private string GetUomForResultItem(string resultItem, ParatieAnalysis.Output.ResultSet resultSet)
    {
        var uom = string.Empty;
        foreach (var entry in resultSet.Info.Entries)
        {
            if (entry.Item == resultItem)
            {
                uom = entry.Unit;
            }
        }
        return uom;
    }
    /// <summary>
    /// Item1 of each pair is a design assumption id and Item2 a stage id. The envelope is cleared
    /// first, so a null list leaves it empty. Null primary lists and empty slave lists are skipped.
    /// </summary>
    public void UpdateEnvelope(int wallId, List<Tuple<int, int>> listForEnvelope)
    {
        _displacementEnvelope.GetByWall(wallId).Clear();
        if (listForEnvelope != null)
        {
            foreach (var item in listForEnvelope)
            {
                var list = _displacementResult.GetByWall(wallId).GetByDesignAssumption(item.Item1).GetByStage(item.Item2).ZValuePairList;
                var listSlave = _displacementResult.GetByWall(wallId).GetByDesignAssumption(item.Item1).GetByStage(item.Item2).ZValuePairSlaveList;
                if (list != null)
                {
                    _displacementEnvelope.GetByWall(wallId).UpdateEnvelope(list);
                }
                if (listSlave != null && listSlave.Count > 0)
                {
                    _displacementEnvelope.GetByWall(wallId).UpdateEnvelope(listSlave);
                }
            }
        }
    }

    /// <summary>
    /// Returns null for any side other than LEFT or RIGHT.
    /// </summary>
    public List<ZValuePair> GetEnvelope(Side s, int wallId)
    {
        if (s == Side.LEFT)
        {
            return GetEnvelopeLeft(wallId);
        }
        else if (s == Side.RIGHT)
        {
            return GetEnvelopeRight(wallId);
        }
        return null;
    }
    public List<ZValuePair> GetEnvelopeRight(int wallId)
    {
        return _displacementEnvelope.GetByWall(wallId).EnvelopeListRight;
    }
    public List<ZValuePair> GetEnvelopeLeft(int wallId)
    {
        return _displacementEnvelope.GetByWall(wallId).EnvelopeListLeft;
    }

    /// <summary>
    /// Reflects the last UpdateEnvelope call for this wall.
    /// </summary>
    public ZValuePair GetEnvelopeMax(int wallId)
    {
        return _displacementEnvelope.GetByWall(wallId).EnvelopeMax;
    }

    /// <summary>
    /// Scaled values are formatted with the invariant culture, e.g. "1.5" in "cm" gives "15". Any
    /// unit other than m, dm or cm leaves the text unchanged.
    /// </summary>
    private string ConvertToMillimeter(string value, string uom)
    {
        var valueAux = value;
        try
        {
            var valueNum = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            switch (uom)
            {
                case "m":
                    valueAux = Convert.ToString(valueNum * 1000, CultureInfo.InvariantCulture);
                    break;
                case "dm":
                    valueAux = Convert.ToString(valueNum * 100, CultureInfo.InvariantCulture);
                    break;
                case "cm":
                    valueAux = Convert.ToString(valueNum * 10, CultureInfo.InvariantCulture);
                    break;
            }
        }
        catch
        {
            // Text that does not parse as a number is returned as it was.
            return valueAux;
        }

        return valueAux;
    }

    /// <summary>
    /// Returns true only when the given pairs have the same count as the stored list and each of
    /// them is contained in it.
    /// </summary>
    private bool AreConditionChanged(List<Tuple<int, int>> combination)
    {
        if (combination.Count != _envelopeDesginAssumptionAndStageLoaded.Count)
        {
            return false;
        }
        foreach (var item in combination)
        {
            if (!_envelopeDesginAssumptionAndStageLoaded.Contains(item))
            {
                return false;
            }
        }
        return true;
    }
}
