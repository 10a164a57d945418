/*
 * Reads thrust-summary result sets from a parsed output and stores five thrust figures, turned
 * from text into doubles, keyed by wall, design assumption, stage and side, along with the unit of
 * each figure. Populate works in two passes. The first fills a fresh raw summary from every
 * matching set. The second walks that summary's keys and writes either absolute values or values
 * with the reference stage subtracted into the long-lived _thrustSummary. Nothing in the class
 * clears _thrustSummary between calls. The getters read that store and the last recorded units.
 */
using ParatieAnalysis.Result;
using ParatieAnalysis.Utils;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Globalization;
using log4net;

namespace ParatieAnalysis.Service;
/// <summary>
/// Collects thrust summaries per wall, design assumption, stage and side, then applies the
/// reference-stage subtraction when incremental results are wanted.
/// </summary>
public class ParatieThrustResultService
{
    /// <summary>
    /// Only parse failures are logged; the affected field keeps its previous or default value.
    /// </summary>
    private static readonly ILog logger = LogManager.GetLogger(typeof(ParatieThrustResultService));
    /// <summary>
    /// Written only in the second pass of Populate; because it is created once and never cleared,
    /// keys stored by earlier calls persist alongside newer ones.
    /// </summary>
    private ThrustSummaryResult _thrustSummary;
    /// <summary>
    /// Each unit field holds the unit from the last result set that had an entry carrying that
    /// value, or an empty string if the set listed no matching item; it stays null until such an
    /// entry is read.
    /// </summary>
    private string _trueEffectiveThrustUom;
    private string _porePressureThrustUom;
    private string _trueTotalThrustUom;
    private string _minimumAllowableThrustUom;
    private string _maximumAllowableThrustUom;

    /// <summary>
    /// Set together with Populated, and only when a Populate call's raw summary was not empty.
    /// </summary>
    public DesignSection DesignSection { get; private set; }
    public DesignAssumption DesignAssumption { get; private set; }
    public bool Populated { get; private set; }
    public ParatieThrustResultService()
    {
        _thrustSummary = new ThrustSummaryResult();
    }
    /// <summary>
    /// Raw values go into a local summary first. The increments below need the reference stage,
    /// which may appear later in the file, so subtraction must wait until every set has been read.
    /// </summary>
    public void Populate(ParatieAnalysis.Output.Postpara result, DesignSection designSection, DesignAssumption designAssumption, bool ignoreIncremental)
    {
        // A null output or a null set list leaves every field and flag exactly as it was.
        if (result != null && result.ResultSetList != null)
        {
            // Created fresh on every call, so reference stages are looked up only among sets in
            // this same output.
            var _thrustSummaryWithoutMAT = new ThrustSummaryResult();
            foreach (var resultSet in result.ResultSetList)
            {
                // The set-level Stage must be present but is never translated; stages come from
                // each entry's Step below.
                if (resultSet != null && resultSet.Info != null && resultSet.Info.Keyword != null
                    && resultSet.Info.Keyword.Trim().Equals(Constants.KeywordThrustSummary)
                    && resultSet.Info.Stage != null)
                {
                    var wallIdOpt = ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Wall);
                    // A set whose wall name does not translate to an id is skipped whole, with all
                    // its entries.
                    if (wallIdOpt != null)
                    {
                        var wallId = ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Wall).Value;
                        // The side is taken from the set's group name, while the wall id comes
                        // from its wall name.
                        var side = ElementNameTranslator.GetLeftRightFromParatieElementName(resultSet.Info.Group);
                        // One set may carry rows for several stages; each row's Step chooses the
                        // stage it is stored under.
                        foreach (var entry in resultSet.EntryList)
                        {
                            // Entries whose step does not translate to a stage are skipped.
                            var stageIdOpt = Conversion.TranslateParatieStageToStageId(designSection, entry.Step);
                            if (stageIdOpt == null) continue;
                            var stageId = stageIdOpt.Value;
                            if (entry.True_effective_thrust != null)
                            {
                                try
                                {
                                    _thrustSummaryWithoutMAT.GetByWall(wallId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetBySide(side).TrueEffectiveThrust = 
                                        Convert.ToDouble(entry.True_effective_thrust.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
                                }
                                catch (FormatException fe)
                                {
                                    logger.Error(fe);
                                }
                                // The unit is recorded even if parsing failed. The last set read
                                // sets the unit used for every wall and stage.
                                _trueEffectiveThrustUom = GetUomForResultItem("true_effective_thrust", resultSet);
                            }
                            if (entry.Pore_pressure_thrust != null)
                            {
                                try
                                {
                                    // This uses the same dot-to-culture swap. A later row for the
                                    // same wall, assumption, stage and side overwrites the value
                                    // stored here.
                                    _thrustSummaryWithoutMAT.GetByWall(wallId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetBySide(side).PorePressureThrust = Convert.ToDouble(entry.Pore_pressure_thrust.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
                                }
                                catch (FormatException fe)
                                {
                                    logger.Error(fe);
                                }
                                // The match against this lowercase item name is case-sensitive.
                                _porePressureThrustUom = GetUomForResultItem("pore_pressure_thrust", resultSet);
                            }
                            if (entry.True_total_thrust != null)
                            {
                                try
                                {
                                    _thrustSummaryWithoutMAT.GetByWall(wallId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetBySide(side).TrueTotalThrust = Convert.ToDouble(entry.True_total_thrust.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
                                }
                                catch (FormatException fe)
                                {
                                    logger.Error(fe);
                                }
                                _trueTotalThrustUom = GetUomForResultItem("true_total_thrust", resultSet);
                            }
                            if (entry.Minimum_allowable_thrust != null)
                            {
                                try
                                {
                                    _thrustSummaryWithoutMAT.GetByWall(wallId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetBySide(side).MinimumAllowableThrust = Convert.ToDouble(entry.Minimum_allowable_thrust.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
                                }
                                catch (FormatException fe)
                                {
                                    logger.Error(fe);
                                }
                                _minimumAllowableThrustUom = GetUomForResultItem("minimum_allowable_thrust", resultSet);
                            }
                            if (entry.Maximum_allowable_thrust != null)
                            {
                                try
                                {
                                    _thrustSummaryWithoutMAT.GetByWall(wallId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetBySide(side).MaximumAllowableThrust = Convert.ToDouble(entry.Maximum_allowable_thrust.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
                                }
                                catch (FormatException fe)
                                {
                                    logger.Error(fe);
                                }
                                _maximumAllowableThrustUom = GetUomForResultItem("maximum_allowable_thrust", resultSet);
                            }
                        }
                    }
                }
            }

            // Stores results and sets Populated only when at least one thrust value was collected.
            if (!_thrustSummaryWithoutMAT.IsNull())
            {
                // Second pass: walks the wall, design assumption, stage and side keys of the raw
                // summary, skipping any level whose IsNull reports no data.
                foreach (var wallKey in _thrustSummaryWithoutMAT.Keys)
                {
                    var wallRes = _thrustSummaryWithoutMAT.GetByWall(wallKey);
                    if (!wallRes.IsNull())
                    {
                        foreach (var designAssumptionKey in wallRes.Keys)
                        {
                            var designAssumptionRes = wallRes.GetByDesignAssumption(designAssumptionKey);
                            if (!designAssumptionRes.IsNull())
                            {
                                foreach (var stageKey in designAssumptionRes.Keys)
                                {
                                    // -1 copies absolute values; -2 drops the stage, so the
                                    // getters return whatever the containers give for a stage
                                    // never written.
                                    var refId = -1;
                                    // With ignoreIncremental set, the reference setting is never
                                    // consulted, so every stage is copied as absolute values.
                                    if (!ignoreIncremental)
                                    {
                                        refId = IncrementalResultsSettings.GetReferenceStageId(stageKey);
                                    }
                                    if (refId != -2)
                                    {
                                        var stageRes = designAssumptionRes.GetByStage(stageKey);
                                        if (!stageRes.IsNull())
                                        {
                                            foreach (var sideKey in stageRes.Keys)
                                            {
                                                var sideRes = stageRes.GetBySide(sideKey);
                                                // Any reference id other than -1 reaches this
                                                // branch, including negatives other than -2, and the
                                                // lookup uses it as a stage key.
                                                if (refId != -1)
                                                {
                                                    // The reference lookup goes through GetBy accessors
                                                    // on the raw summary, so its result depends on those
                                                    // accessors for a stage that was never read.
                                                    var ref_sideRes = _thrustSummaryWithoutMAT.GetByWall(wallKey).GetByDesignAssumption(designAssumptionKey).GetByStage(refId).GetBySide(sideKey);
                                                    // When the reference side is null, nothing is
                                                    // written for this stage and side, so any values an
                                                    // earlier call stored there remain.
                                                    if (ref_sideRes != null)
                                                    {
                                                        // Incremental mode subtracts only the three thrust
                                                        // values. The minimum and maximum allowable thrusts
                                                        // are left unset for that stage.
                                                        _thrustSummary.GetByWall(wallKey).GetByDesignAssumption(designAssumptionKey).GetByStage(stageKey).GetBySide(sideKey).TrueTotalThrust = (sideRes.TrueTotalThrust - ref_sideRes.TrueTotalThrust);
                                                        // For example, an effective thrust of 80 at this
                                                        // stage with 50 at the reference stage stores 30.
                                                        _thrustSummary.GetByWall(wallKey).GetByDesignAssumption(designAssumptionKey).GetByStage(stageKey).GetBySide(sideKey).TrueEffectiveThrust = (sideRes.TrueEffectiveThrust - ref_sideRes.TrueEffectiveThrust);
                                                        _thrustSummary.GetByWall(wallKey).GetByDesignAssumption(designAssumptionKey).GetByStage(stageKey).GetBySide(sideKey).PorePressureThrust = (sideRes.PorePressureThrust - ref_sideRes.PorePressureThrust);
                                                    }
                                                }
                                                else
                                                {
                                                    // Absolute mode copies all five values, including
                                                    // the allowable limits.
                                                    _thrustSummary.GetByWall(wallKey).GetByDesignAssumption(designAssumptionKey).GetByStage(stageKey).GetBySide(sideKey).TrueTotalThrust = sideRes.TrueTotalThrust;
                                                    _thrustSummary.GetByWall(wallKey).GetByDesignAssumption(designAssumptionKey).GetByStage(stageKey).GetBySide(sideKey).TrueEffectiveThrust = sideRes.TrueEffectiveThrust;
                                                    _thrustSummary.GetByWall(wallKey).GetByDesignAssumption(designAssumptionKey).GetByStage(stageKey).GetBySide(sideKey).PorePressureThrust = sideRes.PorePressureThrust;
                                                    _thrustSummary.GetByWall(wallKey).GetByDesignAssumption(designAssumptionKey).GetByStage(stageKey).GetBySide(sideKey).MaximumAllowableThrust = sideRes.MaximumAllowableThrust;
                                                    _thrustSummary.GetByWall(wallKey).GetByDesignAssumption(designAssumptionKey).GetByStage(stageKey).GetBySide(sideKey).MinimumAllowableThrust = sideRes.MinimumAllowableThrust;
                                                }

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Reached only when the raw summary held data, so a run with no usable thrust
                // entries keeps the previous section, assumption and flag.
                DesignSection = designSection;
                DesignAssumption = designAssumption;
                Populated = true;
            }
        }
    }
    /// <summary>
    /// The value is incremental or absolute depending on the stage's reference setting when
    /// Populate ran. It shares one unit across all walls and stages.
    /// </summary>
    public double GetTrueEffectiveThrust(int wallId, int stageId, Side side, int designAssumptionId)
    {
        // Reads straight from the stored summary; for keys never written, the result is whatever
        // the containers give for an unset field.
        return _thrustSummary.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).GetBySide(side).TrueEffectiveThrust;
    }
    /// <summary>
    /// Returns the unit recorded by the last Populate that read this value, which may be empty or
    /// still null.
    /// </summary>
    public string GetTrueEffectiveThrustVUom()
    {
        return _trueEffectiveThrustUom;
    }
    public double GetPorePressureThrust(int wallId, int stageId, Side side, int designAssumptionId)
    {
        // Like the other thrust getters, this is incremental or absolute according to the stage's
        // reference setting when it was stored.
        return _thrustSummary.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).GetBySide(side).PorePressureThrust;
    }
    public string GetPorePressureThrustUom()
    {
        return _porePressureThrustUom;
    }
    public double GetTrueTotalThrust(int wallId, int stageId, Side side, int designAssumptionId)
    {
        return _thrustSummary.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).GetBySide(side).TrueTotalThrust;
    }
    public string GetTrueTotalThrustUom()
    {
        return _trueTotalThrustUom;
    }
    public double GetMinimumAllowableThrust(int wallId, int stageId, Side side, int designAssumptionId)
    {
        // Incremental stages never have this value written, so it holds the container's unset
        // value or a value left from an earlier absolute run.
        return _thrustSummary.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).GetBySide(side).MinimumAllowableThrust;
    }
    public string GetMinimumAllowableThrustUom()
    {
        return _minimumAllowableThrustUom;
    }
    public double GetMaximumAllowableThrust(int wallId, int stageId, Side side, int designAssumptionId)
    {
        // As with the minimum, incremental stages leave this at the unset value or at a value from
        // an earlier absolute run.
        return _thrustSummary.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).GetBySide(side).MaximumAllowableThrust;
    }
    public string GetMaximumAllowableThrustUom()
    {
        return _maximumAllowableThrustUom;
    }

    /// <summary>
    /// Unlike the displacement service, this trims the item name before comparing. The last match
    /// wins, and an empty string is returned when none match.
    /// </summary>
    private string GetUomForResultItem(string resultItem, ParatieAnalysis.Output.ResultSet resultSet)
    {
        var uom = string.Empty;
        foreach (var entry in resultSet.Info.Entries)
        {
            // Only the item name is trimmed; the unit is returned exactly as stored.
            if (entry.Item.Trim() == resultItem)
            {
                uom = entry.Unit;
            }
        }
        return uom;
    }
}
