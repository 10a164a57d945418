/*
 * Turns slab results from a post-processing result set into per-stage data for one design
 * assumption and element, and serves that data to callers. PopulateParatieSlabResult picks the
 * result sets with the slab keyword and scales each matching entry by the design assumption. It
 * stores the entry as a raw end-force record and also builds moment and shear diagrams along the
 * span. The diagrams come from closed-form statics, or from the native EFWINK routine when the
 * slab has a positive Winkler constant. Current-stage data is then published as full values, as
 * increments against a reference stage, or as blanks, and the getters and envelope methods read it
 * from there. Unit strings are captured in the same call, so unit getters return null until a
 * populate call has seen a matching result set.
 */
using ParatieAnalysis.Output;
using ParatieAnalysis.Result;
using ParatieAnalysis.Utils;
using FormulasLibrary;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ParatieAnalysis.Service
{
    /// <summary>
    /// One instance accumulates results across calls. Each populate call writes only the current
    /// stage's slots and keeps what earlier calls stored for other stages, design assumptions and
    /// elements.
    /// </summary>
    public class ParatieSlabResultService
    {
        /// <summary>
        /// Raw end-force entries keyed by design assumption, stage, element and result type.
        /// Populate stores the same Entry instance under all eight slab types of a key.
        /// </summary>
        private SlabResult _slabResult;
        /// <summary>
        /// Envelopes of the raw entries keyed by wall and element; GetEnvelope clears and rebuilds
        /// the one it is asked for.
        /// </summary>
        private SlabEnvelope _slabEnvelope;
        /// <summary>
        /// Sampled moment and shear diagrams along the span, keyed like _slabResult under the
        /// SLAB_MOMENT and SLAB_SHEAR types.
        /// </summary>
        private SlabHorizontalResult _slabHorizontalResult;
        /// <summary>
        /// Moment and shear envelopes per slab, each cleared and rebuilt by UpdateMomentEnvelope or
        /// UpdateShearEnvelope.
        /// </summary>
        private SlabHorizontalEnvelope _slabHorizontalEnvelope;
        /// <summary>
        /// Unit strings copied from the last matching result set's info entries. They are null
        /// before any such set is seen and empty when the item is absent from it.
        /// </summary>
        private string _momentUom;
        private string _shearUom;
        private string _axialUom;
        private string _surchargeUom;
        private string _elevationUom;
        /// <summary>
        /// Native routine called with end forces in ef, normalized section positions in xpos, the
        /// section count, the span, the Winkler constant and the bending stiffness.
        /// CalculateSlabResultList reads the requested component of every section back from ef
        /// after the call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("FortranSubs.dll", EntryPoint = "EFWINK")]
        public static extern void EFWINK(ref int icomp, double[] ef, double[] xpos, ref int nsez, ref double xl, ref double wink, ref double ej);

        /// <summary>
        /// Starts with empty result and envelope containers, which populate and envelope calls fill
        /// over time.
        /// </summary>
        public ParatieSlabResultService()
        {
            _slabResult = new();
            _slabEnvelope = new();
            _slabHorizontalResult = new();
            _slabHorizontalEnvelope = new();
        }
        /// <summary>
        /// Design section and assumption of the last populate call that stored anything; both stay
        /// null until then.
        /// </summary>
        public ParatiePlusModel.Model.ModelObject.DesignSection DesignSection { get; private set; }
        public ParatiePlusModel.Model.ModelObject.DesignAssumption DesignAssumption { get; private set; }
        /// <summary>
        /// Set once any populate call has stored slab entries or diagrams, and never reset by this
        /// class.
        /// </summary>
        public bool Populated { get; private set; }

        /// <summary>
        /// Populates one element at one stage. A null result or null set list leaves every field
        /// unchanged. Entries are kept only for the current stage or the reference stage, and only
        /// when the design assumption has the named property with a positive value.
        /// </summary>
        public void PopulateParatieSlabResult(Postpara result, BaseStructuralElement structuralElement, Stage stage, DesignSection designSection, DesignAssumption designAssumption, bool ignoreIncremental)
        {
            if (result != null && result.ResultSetList != null)
            {
                var localSlabResult = new SlabResult();
                var sloHorizontalResult = new SlabHorizontalResult();
                // This property gates all storage below: when it is missing or not positive, no
                // entry reaches the local results, so nothing is published for this call.
                DesignAssumptionProperty designAssumptionProperty = ParatiePlusModelAnalyzer.DesignAssumptionUtils.GetDesignAssumptionProperty(designAssumption.PropertyList, "F_dead_load_unfavour");
                var stageId = stage.Id;
                // -1 means full values, and ignoreIncremental forces it. Otherwise the settings
                // supply a reference stage id (zero or more gives increments), -2 (blank output),
                // or another value, which is handled like -1.
                int referenceStageId = -1;
                if (!ignoreIncremental)
                {
                    referenceStageId = IncrementalResultsSettings.GetReferenceStageId(stageId);
                }
                int paratieStageId = -1;
                foreach (ResultSet resultSet in result.ResultSetList)
                {
                    // The keyword and stage text are trimmed before an exact comparison, so
                    // surrounding spaces do not stop a match.
                    if (resultSet != null &&
                        resultSet.Info != null && resultSet.Info.Keyword != null && resultSet.Info.Keyword.Trim().Equals(Constants.KeywordSlabResults)
                        && resultSet.Info.Stage != null && resultSet.Info.Stage.Trim().Equals(Constants.AllStepsIncluded))
                    {
                        // A group name that does not translate yields null, and a null id never
                        // equals the element id, so that set is skipped.
                        int? structuralElementIdFromParatieName = ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Group);
                        var structuralElementId = structuralElement.Id;
                        if (structuralElementIdFromParatieName == structuralElementId)
                        {
                            foreach (Entry originalEntry in resultSet.EntryList)
                            {
                                // Works on a new Entry, so the scaled strings below are assigned
                                // to it and not to the entry held by resultSet.
                                var entry = new Entry(originalEntry);
                                var paratieStageIdFromParatie = Conversion.TranslateParatieStageToStageId(designSection, entry.Step);
                                // A step that does not map to a stage becomes -1.
                                paratieStageId = paratieStageIdFromParatie != null ? paratieStageIdFromParatie.Value : -1;
                                // Entries for both the current and the reference stage are
                                // collected so the increment can be formed later. A later entry
                                // for the same stage replaces an earlier one.
                                if (paratieStageId == stageId || (referenceStageId >= 0 && paratieStageId == referenceStageId))
                                {
                                    if (designAssumptionProperty != null && designAssumptionProperty.Value > 0)
                                    {
                                        // Each field is parsed, scaled by the design assumption
                                        // and written back as text in the en-US culture, so the
                                        // decimal separator is a point whatever the machine
                                        // culture. If parsing or scaling throws, that field keeps
                                        // its original text and the remaining fields are still
                                        // processed.
                                        try
                                        {
                                            double slabMomentA = Conversion.StringToDouble(entry.Moment_a);
                                            entry.Moment_a = ParatiePlusModelAnalyzer.DesignAssumptionUtils.ApplyDesignAssumptionToActionResults(slabMomentA, designAssumption).ToString(CultureInfo.CreateSpecificCulture("en-US"));
                                        }
                                        catch { }
                                        try
                                        {
                                            double slabMomentB = Conversion.StringToDouble(entry.Moment_b);
                                            entry.Moment_b = ParatiePlusModelAnalyzer.DesignAssumptionUtils.ApplyDesignAssumptionToActionResults(slabMomentB, designAssumption).ToString(CultureInfo.CreateSpecificCulture("en-US"));
                                        }
                                        catch { }
                                        try
                                        {
                                            double slabShearA = Conversion.StringToDouble(entry.Shear_a);
                                            entry.Shear_a = ParatiePlusModelAnalyzer.DesignAssumptionUtils.ApplyDesignAssumptionToActionResults(slabShearA, designAssumption).ToString(CultureInfo.CreateSpecificCulture("en-US"));
                                        }
                                        catch { }
                                        try
                                        {
                                            double slabShearB = Conversion.StringToDouble(entry.Shear_b);
                                            entry.Shear_b = ParatiePlusModelAnalyzer.DesignAssumptionUtils.ApplyDesignAssumptionToActionResults(slabShearB, designAssumption).ToString(CultureInfo.CreateSpecificCulture("en-US"));
                                        }
                                        catch { }
                                        try
                                        {
                                            double slabAxial = Conversion.StringToDouble(entry.Axial);
                                            entry.Axial = ParatiePlusModelAnalyzer.DesignAssumptionUtils.ApplyDesignAssumptionToActionResults(slabAxial, designAssumption).ToString(CultureInfo.CreateSpecificCulture("en-US"));
                                        }
                                        catch { }
                                        try
                                        {
                                            double slabSurcharge = Conversion.StringToDouble(entry.Surcharge);
                                            entry.Surcharge = ParatiePlusModelAnalyzer.DesignAssumptionUtils.ApplyDesignAssumptionToActionResults(slabSurcharge, designAssumption).ToString(CultureInfo.CreateSpecificCulture("en-US"));
                                        }
                                        catch { }
                                        try
                                        {
                                            double slabX1 = Conversion.StringToDouble(entry.Q1);
                                            entry.Q1 = ParatiePlusModelAnalyzer.DesignAssumptionUtils.ApplyDesignAssumptionToActionResults(slabX1, designAssumption).ToString(CultureInfo.CreateSpecificCulture("en-US"));
                                        }
                                        catch { }
                                        try
                                        {
                                            double slabX2 = Conversion.StringToDouble(entry.Q2);
                                            entry.Q2 = ParatiePlusModelAnalyzer.DesignAssumptionUtils.ApplyDesignAssumptionToActionResults(slabX2, designAssumption).ToString(CultureInfo.CreateSpecificCulture("en-US"));
                                        }
                                        catch { }

                                        // The same scaled Entry goes into all eight slab slots, so
                                        // every Entry getter returns the whole record and callers
                                        // pick the field they need.
                                        localSlabResult.GetByDesignAssumption(designAssumption.Id).GetByStage(paratieStageId).GetByElement(structuralElement.Id).GetByType(ResultType.SLAB_MOMENT_A).Result = entry;
                                        localSlabResult.GetByDesignAssumption(designAssumption.Id).GetByStage(paratieStageId).GetByElement(structuralElement.Id).GetByType(ResultType.SLAB_MOMENT_B).Result = entry;
                                        localSlabResult.GetByDesignAssumption(designAssumption.Id).GetByStage(paratieStageId).GetByElement(structuralElement.Id).GetByType(ResultType.SLAB_SHEAR_A).Result = entry;
                                        localSlabResult.GetByDesignAssumption(designAssumption.Id).GetByStage(paratieStageId).GetByElement(structuralElement.Id).GetByType(ResultType.SLAB_SHEAR_B).Result = entry;
                                        localSlabResult.GetByDesignAssumption(designAssumption.Id).GetByStage(paratieStageId).GetByElement(structuralElement.Id).GetByType(ResultType.SLAB_AXIAL).Result = entry;
                                        localSlabResult.GetByDesignAssumption(designAssumption.Id).GetByStage(paratieStageId).GetByElement(structuralElement.Id).GetByType(ResultType.SLAB_SURCHARGE).Result = entry;
                                        localSlabResult.GetByDesignAssumption(designAssumption.Id).GetByStage(paratieStageId).GetByElement(structuralElement.Id).GetByType(ResultType.SLAB_Q1).Result = entry;
                                        localSlabResult.GetByDesignAssumption(designAssumption.Id).GetByStage(paratieStageId).GetByElement(structuralElement.Id).GetByType(ResultType.SLAB_Q2).Result = entry;

                                        // Diagrams are derived from the already scaled entry, with
                                        // the element cast to Slab.
                                        var sloHorizontalMoment = CalculateMomentResultsList(designSection, structuralElement as Slab, entry);
                                        var sloHorizontalShear = CalculateShearResults(designSection, structuralElement as Slab, entry);

                                        sloHorizontalResult.GetByDesignAssumption(designAssumption.Id).GetByStage(paratieStageId).GetByElement(structuralElement.Id).GetByType(ResultType.SLAB_MOMENT).Result = sloHorizontalMoment;
                                        sloHorizontalResult.GetByDesignAssumption(designAssumption.Id).GetByStage(paratieStageId).GetByElement(structuralElement.Id).GetByType(ResultType.SLAB_SHEAR).Result = sloHorizontalShear;
                                    }
                                }
                            }
                            // Units are read once per matching result set, after its entries; with
                            // several matching sets the last one wins. Moment and shear units come
                            // from the end-A items.
                            _momentUom = GetUomForResultItem("moment-a", resultSet);
                            _shearUom = GetUomForResultItem("shear-a", resultSet);
                            _axialUom = GetUomForResultItem("axial", resultSet);
                            _surchargeUom = GetUomForResultItem("surcharge", resultSet);
                            _elevationUom = GetUomForResultItem("elevation", resultSet);
                        }
                    }
                }
                // Only the current stage's slots are published; reference stage data serves only
                // as the base of the increment.
                if (!localSlabResult.IsNull())
                {
                    var types = new List<ResultType>()
                    {
                        ResultType.SLAB_MOMENT_A,
                        ResultType.SLAB_MOMENT_B,
                        ResultType.SLAB_SHEAR_A,
                        ResultType.SLAB_SHEAR_B,
                        ResultType.SLAB_AXIAL,
                        ResultType.SLAB_SURCHARGE,
                        ResultType.SLAB_Q1,
                        ResultType.SLAB_Q2,
                    };
                    foreach (var daKey in localSlabResult.Keys)
                    {
                        var localDaResult = localSlabResult.GetByDesignAssumption(daKey);
                        if (!localDaResult.IsNull())
                        {
                            var localdaStageResult = localDaResult.GetByStage(stageId);
                            if (!localdaStageResult.IsNull())
                            {
                                foreach (var daStageKey in localdaStageResult.Keys)
                                {
                                    var localdaStageElementResult = localdaStageResult.GetByElement(daStageKey);
                                    if (!localdaStageElementResult.IsNull())
                                    {
                                        // Three output modes: a reference stage of zero or more
                                        // gives increments, -2 gives an empty Entry, and anything
                                        // else gives the full value.
                                        if (referenceStageId >= 0)
                                        {
                                            Entry localEntry = null;
                                             
                                            // The output is computed once, at i == 0 from the
                                            // first type's entry, and that object is then stored
                                            // for all eight types. This works because every type
                                            // slot of one key holds the same Entry.
                                            for (int i = 0; i < types.Count; i++)
                                            {
                                                if (i == 0)
                                                {
                                                    var entryOnRefStage = localSlabResult.GetByDesignAssumption(daKey).GetByStage(referenceStageId)
                                                                                .GetByElement(daStageKey).GetByType(types[i]).Result;
                                                    // With no stored reference entry, the full value
                                                    // is published for every type.
                                                    if (entryOnRefStage != null)
                                                    {
                                                        // GetForceIncrement receives the current-stage entry
                                                        // first and the reference-stage entry second.
                                                        localEntry = IncrementalResultsSettings.GetForceIncrement(localdaStageElementResult.GetByType(types[i]).Result, entryOnRefStage);
                                                    }
                                                    else
                                                    {
                                                        localEntry = CloneUtils.CloneEntry(localdaStageElementResult.GetByType(types[i]).Result);
                                                    }
                                                }
                                                _slabResult.GetByDesignAssumption(daKey).GetByStage(stageId).GetByElement(daStageKey)
                                                           .GetByType(types[i]).Result = localEntry;
                                            }
                                        }
                                        else if(referenceStageId == -2)
                                        {
                                            // One new empty Entry is shared by all eight slots, so
                                            // its fields are whatever Entry's parameterless
                                            // constructor sets.
                                            var localEntry = new Entry();
                                            for (int i = 0; i < types.Count; i++)
                                                _slabResult.GetByDesignAssumption(daKey).GetByStage(stageId).GetByElement(daStageKey)
                                                           .GetByType(types[i]).Result = localEntry;
                                        }
                                        else
                                        {
                                            Entry localEntry = null;
                                            for (int i = 0; i < types.Count; i++)
                                            {
                                                if (i == 0)
                                                {
                                                    // Same single computation and sharing as in the
                                                    // incremental branch, without a reference stage.
                                                    localEntry = CloneUtils.CloneEntry(localdaStageElementResult.GetByType(types[i]).Result);
                                                }
                                                _slabResult.GetByDesignAssumption(daKey).GetByStage(stageId).GetByElement(daStageKey)
                                                           .GetByType(types[i]).Result = localEntry;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Recorded only when entries were stored. The diagram block below does the
                    // same, so either kind of data marks the service as populated.
                    DesignSection = designSection;
                    DesignAssumption = designAssumption;
                    Populated = true;
                }
                if (!sloHorizontalResult.IsNull())
                {
                    var types = new List<ResultType>()
                    {
                        ResultType.SLAB_MOMENT,
                        ResultType.SLAB_SHEAR,
                    };
                    // Walks the diagrams the same way as the entries above, but handles each type
                    // separately because moment and shear are different lists.
                    foreach (var daKey in sloHorizontalResult.Keys)
                    {
                        var localDaResult = sloHorizontalResult.GetByDesignAssumption(daKey);
                        if (!localDaResult.IsNull())
                        {
                            var localdaStageResult = localDaResult.GetByStage(stageId);
                            if (!localdaStageResult.IsNull())
                            {
                                foreach (var daStageKey in localdaStageResult.Keys)
                                {
                                    var localdaStageElementResult = localdaStageResult.GetByElement(daStageKey);
                                    if (!localdaStageElementResult.IsNull())
                                    {
                                        foreach (var type in types)
                                        {
                                            var localdaStageElementResultByType = localdaStageElementResult.GetByType(type);
                                            if (referenceStageId >= 0)
                                            {
                                                // Here the null test is on the type node, not on its
                                                // list. When the node is null nothing is written for
                                                // this type, so a value stored for this stage and
                                                // element by an earlier call stays.
                                                var entryOnRefStage = sloHorizontalResult.GetByDesignAssumption(daKey).GetByStage(referenceStageId)
                                                                            .GetByElement(daStageKey).GetByType(type);
                                                if (entryOnRefStage != null)
                                                {
                                                    // GetSlabHorizontalIncrement receives the
                                                    // current-stage list first and the reference-stage
                                                    // list second.
                                                    List<XValuePair> localEntry = IncrementalResultsSettings.GetSlabHorizontalIncrement(localdaStageElementResultByType.Result, entryOnRefStage.Result);
                                                    _slabHorizontalResult.GetByDesignAssumption(daKey).GetByStage(stageId).GetByElement(daStageKey)
                                                                         .GetByType(type).Result = localEntry;
                                                }
                                            }
                                            else if (referenceStageId == -2)
                                            {
                                                // Blank mode stores null, so GetResult and
                                                // GetShearResults return null for this key, while
                                                // GetMomentResults turns it into an empty list.
                                                _slabHorizontalResult.GetByDesignAssumption(daKey).GetByStage(stageId).GetByElement(daStageKey)
                                                                         .GetByType(type).Result = null;
                                            }
                                            else
                                            {
                                                // A new list holding the same XValuePair objects as
                                                // the local diagram.
                                                List<XValuePair> localEntry = new List<XValuePair>(localdaStageElementResultByType.Result);
                                                _slabHorizontalResult.GetByDesignAssumption(daKey).GetByStage(stageId).GetByElement(daStageKey)
                                                                     .GetByType(type).Result = localEntry;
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
        /// Returns the stored list or null; unlike GetMomentResults it does not substitute an empty
        /// list.
        /// </summary>
        public List<XValuePair> GetResult(ResultType type, int structuralElementId, int stageId, int designAssumptionId) 
        {
            return _slabHorizontalResult.GetByDesignAssumption(designAssumptionId).GetByStage(stageId).GetByElement(structuralElementId).GetByType(type).Result;
        }

        /// <summary>
        /// Maps a result type to the unit captured by the last populate call. Beam and slab moment
        /// share the moment unit, and beam and slab shear share the shear unit. Every other type,
        /// the slab entry types included, throws NotSupportedException.
        /// </summary>
        public string GetUom(ResultType type)
        {
            switch (type)
            {
                case ResultType.BEAM_AXIAL:
                    return _axialUom;
                case ResultType.BEAM_MOMENT:
                case ResultType.SLAB_MOMENT:
                    return _momentUom;
                case ResultType.BEAM_SHEAR:
                case ResultType.SLAB_SHEAR:
                    return _shearUom;
                default:
                    throw new NotSupportedException("ParatieSlabResultService.GetUom");
            }
        }

        /// <summary>
        /// The type in this lookup only selects which slot is read; after a populate call all eight
        /// slots of a key hold the same record. The other Entry getters below work the same way.
        /// </summary>
        public Entry GetMomentAResult(int stageId, int designAssumptionId, int structuralElementId) 
        {
            return _slabResult.GetByDesignAssumption(designAssumptionId).GetByStage(stageId).GetByElement(structuralElementId).GetByType(ResultType.SLAB_MOMENT_A).Result; 
        }

        public string GetMomentUom()
        {
            return _momentUom;
        }

        public Entry GetMomentBResult(int stageId, int designAssumptionId, int structuralElementId)
        {
            return _slabResult.GetByDesignAssumption(designAssumptionId).GetByStage(stageId).GetByElement(structuralElementId).GetByType(ResultType.SLAB_MOMENT_B).Result;
        }

        public Entry GetShearAResult(int stageId, int designAssumptionId, int structuralElementId)
        {
            return _slabResult.GetByDesignAssumption(designAssumptionId).GetByStage(stageId).GetByElement(structuralElementId).GetByType(ResultType.SLAB_SHEAR_A).Result;
        }
        public string GetShearUom()
        {
            return _shearUom;
        }
        public Entry GetShearBResult(int stageId, int designAssumptionId, int structuralElementId)
        {
            return _slabResult.GetByDesignAssumption(designAssumptionId).GetByStage(stageId).GetByElement(structuralElementId).GetByType(ResultType.SLAB_SHEAR_B).Result;
        }

        public Entry GetAxialResult(int stageId, int designAssumptionId, int structuralElementId)
        {
            return _slabResult.GetByDesignAssumption(designAssumptionId).GetByStage(stageId).GetByElement(structuralElementId).GetByType(ResultType.SLAB_AXIAL).Result;
        }
        public string GetAxialUom()
        {
            return _axialUom;
        }

        public string GetElevationUom()
        {
            return _elevationUom;
        }

        public Entry GetSurchargeResult(int stageId, int designAssumptionId, int structuralElementId)
        {
            return _slabResult.GetByDesignAssumption(designAssumptionId).GetByStage(stageId).GetByElement(structuralElementId).GetByType(ResultType.SLAB_SURCHARGE).Result;
        }

        public string GetSurchargeUom()
        {
            return _surchargeUom;
        }

        /// <summary>
        /// Reads the SLAB_Q1 slot, the same slot GetQ1Result reads.
        /// </summary>
        public Entry GetXQ1Result(int stageId, int designAssumptionId, int structuralElementId)
        {
            return _slabResult.GetByDesignAssumption(designAssumptionId).GetByStage(stageId).GetByElement(structuralElementId).GetByType(ResultType.SLAB_Q1).Result;
        }

        /// <summary>
        /// Reads the SLAB_Q2 slot, the same slot GetQ2Result reads.
        /// </summary>
        public Entry GetXQ2Result(int stageId, int designAssumptionId, int structuralElementId)
        {
            return _slabResult.GetByDesignAssumption(designAssumptionId).GetByStage(stageId).GetByElement(structuralElementId).GetByType(ResultType.SLAB_Q2).Result;
        }

        public Entry GetQ1Result(int stageId, int designAssumptionId, int structuralElementId)
        {
            return _slabResult.GetByDesignAssumption(designAssumptionId).GetByStage(stageId).GetByElement(structuralElementId).GetByType(ResultType.SLAB_Q1).Result;
        }

        public Entry GetQ2Result(int stageId, int designAssumptionId, int structuralElementId)
        {
            return _slabResult.GetByDesignAssumption(designAssumptionId).GetByStage(stageId).GetByElement(structuralElementId).GetByType(ResultType.SLAB_Q2).Result;
        }

        public List<XValuePair> GetMomentResults(int stageId, int designAssumptionId, int structuralElementId)
        {
            // The null-conditional chain with ?? new() gives callers an empty list that is not
            // stored when no diagram exists, so GetMomentMax never sees null.
            return _slabHorizontalResult?.GetByDesignAssumption(designAssumptionId)?.GetByStage(stageId)?.GetByElement(structuralElementId)?.GetByType(ResultType.SLAB_MOMENT)?.Result ?? new();
        }

        /// <summary>
        /// Returns the position of the largest absolute moment together with that absolute value,
        /// dropping the sign, or null when there is no diagram. For values 3, -5, 5 it returns the
        /// position of -5 with value 5.
        /// </summary>
        public XValuePair GetMomentMax(Stage stage, int designAssumptionId, int structuralElementId)
        {
            List<XValuePair> momentResults = GetMomentResults(stage.Id, designAssumptionId, structuralElementId);
            if (momentResults.Count == 0)
            {
                return null;
            }
            XValuePair max = null;
            for (int i = 0; i < momentResults.Count; i++)
            {
                var val = momentResults[i].Value;
                // The strict comparison keeps the first point that reaches the maximum.
                if (max == null || max.Value < Math.Abs(val))
                {
                    max = new XValuePair(momentResults[i].X, Math.Abs(val));
                }
            }
            return max;
        }

        /// <summary>
        /// Dispatches to the moment or shear maximum; every other type yields null.
        /// </summary>
        public XValuePair GetMax(Stage stage, int designAssumptionId, int structuralElementId, ResultType type)
        {
            if (type == ResultType.SLAB_MOMENT)
            {
                return GetMomentMax(stage, designAssumptionId, structuralElementId);
            }
            if (type == ResultType.SLAB_SHEAR)
            {
                return GetShearMax(stage, designAssumptionId, structuralElementId);
            }
            return null;
        }

        public List<XValuePair> GetShearResults(int stageId, int designAssumptionId, int structuralElementId)
        {
            // Can return null, for example after a blank-mode populate call; GetShearMax handles
            // that case.
            return _slabHorizontalResult.GetByDesignAssumption(designAssumptionId).GetByStage(stageId).GetByElement(structuralElementId).GetByType(ResultType.SLAB_SHEAR).Result;
        }

        public XValuePair GetShearMax(Stage stage, int designAssumptionId, int structuralElementId)
        {
            var shearResults = GetShearResults(stage.Id, designAssumptionId, structuralElementId);
            XValuePair max = null;
            // Same absolute-value scan as GetMomentMax. Testing for null in the loop condition
            // makes a null or empty diagram return null.
            for (int i = 0; shearResults != null && i < shearResults.Count; i++)
            {
                var val = shearResults[i].Value;
                if (max == null || max.Value < Math.Abs(val))
                {
                    max = new XValuePair(shearResults[i].X, Math.Abs(val));
                }
            }
            return max;
        }


        /// <summary>
        /// Scans all unit entries without stopping, so the last entry whose item equals resultItem
        /// sets the unit. The comparison is exact, and with no match the result is an empty string.
        /// </summary>
        private string GetUomForResultItem(string resultItem, ResultSet resultSet)
        {
            var ret = string.Empty;
            foreach (var unitEntry in resultSet.Info.Entries)
            {
                if (unitEntry.Item == resultItem)
                {
                    ret = unitEntry.Unit;
                }
            }
            return ret;
        }

        /// <summary>
        /// Rebuilds the envelope for one wall and element from the listed (design assumption id,
        /// stage id) pairs. It clears first so only those pairs contribute, and a null list leaves
        /// the envelope empty.
        /// </summary>
        public Entry GetEnvelope(int wallId, List<Tuple<int, int>> listForEnvelope, BaseStructuralElement structuralElement)
        {
            _slabEnvelope.GetByWall(wallId).GetByElement(structuralElement.Id).Clear();
            if (listForEnvelope != null)
            {
                foreach (var item in listForEnvelope)
                {
                    // Reads the SLAB_AXIAL slot, which holds the same Entry as the other slab
                    // slots, so whole records enter the envelope.
                    var entry = _slabResult.GetByDesignAssumption(item.Item1).GetByStage(item.Item2).GetByElement(structuralElement.Id).GetByType(ResultType.SLAB_AXIAL).Result;
                    _slabEnvelope.GetByWall(wallId).GetByElement(structuralElement.Id).UpdateEnvelope(entry);
                }
            }
            return _slabEnvelope.GetByWall(wallId).GetByElement(structuralElement.Id).SlabEnvelope;
        }

        /// <summary>
        /// Rebuilds the moment envelope of one slab from the listed (design assumption id, stage
        /// id) pairs and skips pairs with no stored diagram. It is cleared first so pairs from
        /// earlier calls do not linger, and the getters below read the result.
        /// </summary>
        public void UpdateMomentEnvelope(int slabId, List<Tuple<int, int>> listForEnvelope)
        {
            _slabHorizontalEnvelope.GetBySlab(slabId).GetByType(ResultType.SLAB_MOMENT).Clear();
            if (listForEnvelope != null)
            {
                foreach (var item in listForEnvelope)
                {
                    var entry = _slabHorizontalResult.GetByDesignAssumption(item.Item1).GetByStage(item.Item2).GetByElement(slabId).GetByType(ResultType.SLAB_MOMENT).Result;
                    if (entry != null)
                        _slabHorizontalEnvelope.GetBySlab(slabId).GetByType(ResultType.SLAB_MOMENT).UpdateEnvelope(entry);
                }
            }
        }

        /// <summary>
        /// "Right" returns the envelope's top list and "Left" its bottom list; the shear getters
        /// use the same mapping.
        /// </summary>
        public List<XValuePair> GetMomentEnvelopeRight(int slabId)
        {
            return _slabHorizontalEnvelope.GetBySlab(slabId).GetByType(ResultType.SLAB_MOMENT).EnvelopeListTop;
        }

        public List<XValuePair> GetMomentEnvelopeLeft(int slabId)
        {
            return _slabHorizontalEnvelope.GetBySlab(slabId).GetByType(ResultType.SLAB_MOMENT).EnvelopeListBottom;
        }

        public XValuePair GetMomentEnvelopeMax(int slabId)
        {
            return _slabHorizontalEnvelope.GetBySlab(slabId).GetByType(ResultType.SLAB_MOMENT).EnvelopeMax;
        }

        /// <summary>
        /// Same rebuild as UpdateMomentEnvelope, applied to the stored shear diagrams.
        /// </summary>
        public void UpdateShearEnvelope(int slabId, List<Tuple<int, int>> listForEnvelope)
        {
            _slabHorizontalEnvelope.GetBySlab(slabId).GetByType(ResultType.SLAB_SHEAR).Clear();
            if (listForEnvelope != null)
            {
                foreach (var item in listForEnvelope)
                {
                    var entry = _slabHorizontalResult.GetByDesignAssumption(item.Item1).GetByStage(item.Item2).GetByElement(slabId).GetByType(ResultType.SLAB_SHEAR).Result;
                    if (entry != null)
                        _slabHorizontalEnvelope.GetBySlab(slabId).GetByType(ResultType.SLAB_SHEAR).UpdateEnvelope(entry);
                }
            }
        }

        public List<XValuePair> GetShearEnvelopeRight(int slabId)
        {
            return _slabHorizontalEnvelope.GetBySlab(slabId).GetByType(ResultType.SLAB_SHEAR).EnvelopeListTop;
        }

        public List<XValuePair> GetShearEnvelopeLeft(int slabId)
        {
            return _slabHorizontalEnvelope.GetBySlab(slabId).GetByType(ResultType.SLAB_SHEAR).EnvelopeListBottom;
        }

        public XValuePair GetShearEnvelopeMax(int slabId)
        {
            return _slabHorizontalEnvelope.GetBySlab(slabId).GetByType(ResultType.SLAB_SHEAR).EnvelopeMax;
        }

        /// <summary>
        /// Bending stiffness passed to EFWINK: the elastic modulus of the homogenization material
        /// times the per-unit equivalent inertia divided by the slab's horizontal spacing. For
        /// example, E = 30000, per-unit inertia 0.01 and spacing 2 give 30000 × 0.005 = 150. A null
        /// slab gives 0.
        /// </summary>
        static private double calculateEJ(Slab slab)
        {
            double EJ = 0;
            if (slab != null)
            {
                var material = FormulasLibrary.FormulasLibrary.GetMaterialForHomogeneization(slab.Section);
                // The material goes through TranslateElement with its own name before its elastic
                // modulus is read.
                ElementNameTranslator.TranslateElement(material, material.Name);
                double equivalentMomentOfInertia = FormulasLibrary.FormulasLibrary.CalculateEquivalentInertiaPerUnit(slab.Section) / slab.HorizontalSpacing.Value.Value;
                EJ = material.Elastic.Value.Value * equivalentMomentOfInertia;
            }
            return EJ;
        }

        /// <summary>
        /// Selects the quantity CalculateSlabResultList produces; PRESSURE is derived from the
        /// sampled shear component.
        /// </summary>
        private enum KNOWNSLABRESULT
        {
            MOMENT,
            SHEAR,
            PRESSURE,
        }

        /// <summary>
        /// Samples one quantity at nsections evenly spaced points between the two walls. With a
        /// positive Winkler constant the values come from EFWINK; otherwise they come from
        /// closed-form statics starting at end A. A null entry gives null.
        /// </summary>
        static private List<XValuePair> CalculateSlabResultList(KNOWNSLABRESULT result, DesignSection designSection, Slab slab, Entry entry)
        {
            if (entry == null)
            {
                return null;
            }
            // Shear B and moment A are negated relative to the stored text, while shear A and
            // moment B are used as stored. These signed values feed both EFWINK and the closed
            // forms.
            double shearA = Conversion.StringToDouble(entry.Shear_a);
            double shearB = -Conversion.StringToDouble(entry.Shear_b);
            double momentA = -Conversion.StringToDouble(entry.Moment_a);
            double momentB = Conversion.StringToDouble(entry.Moment_b);
            Conversion.StringToDouble(entry.Axial);
            double q = Conversion.StringToDouble(entry.Surcharge);
            double xq1 = Conversion.StringToDouble(entry.Xq1);
            double xq2 = Conversion.StringToDouble(entry.Xq2);
            double q1 = Conversion.StringToDouble(entry.Q1);
            double q2 = Conversion.StringToDouble(entry.Q2);
            var localSlabResult = new List<XValuePair>();
            // The span is the horizontal distance between the design section's two walls, and the
            // left wall's X is the origin of every output position.
            double window_start = designSection.WallLeft.X.Value.Value;
            double window_end = designSection.WallRight.X.Value.Value;
            double actualWallDistance = window_end - window_start;
            // With 101 sections the step is the span divided by 100, so walls at 0 and 20 give
            // points 0, 0.2, …, 20.
            double increment = actualWallDistance / (nsections - 1);
            double x = 0;
            double val = 0;
            // A missing or non-positive Winkler constant selects the closed-form branch.
            double K_winkler = slab.WinklerConstant != null && slab.WinklerConstant.Value.HasValue ? slab.WinklerConstant.Value.Value : 0;
            if (K_winkler > 0)
            {
                // ef holds eight components per section, and xpos holds one normalized position
                // per section.
                double[] ef = new double[8 * nsections];
                double[] xpos = new double[nsections];
                double EJ = calculateEJ(slab);
                // icomp is the 1-based component read back: 5 for moment, and 3 for shear and
                // pressure. This matches the input slots ef[4] (moment) and ef[2] (shear) of the
                // first section.
                int icomp = 5;
                switch (result)
                {
                    case KNOWNSLABRESULT.MOMENT:
                        icomp = 5;
                        break;
                    case KNOWNSLABRESULT.SHEAR:
                    case KNOWNSLABRESULT.PRESSURE:
                        icomp = 3;
                        break;
                }
                double[] pressure = new double[nsections];
                // End A goes into section block 0 and end B into block 1 (offset 8), in the same
                // component slots.
                ef[2] = shearA;
                ef[4] = momentA;
                ef[10] = shearB;
                ef[12] = momentB;
                // Sections are ordered end A at 0, end B at 1, then the interior points. With 101
                // sections the loop fills xpos[2] to xpos[100] with 0.01 to 0.99.
                xpos[0] = 0;
                xpos[1] = 1;
                // ls equals the sampling step, and xs starts one step in, so the interior
                // positions exclude both ends, which already sit in slots 0 and 1.
                double ls = actualWallDistance / (nsections - 1);
                double xs = ls;
                for (int i = 3; i < nsections + 1; i++)
                {
                    xpos[i - 1] = xs / actualWallDistance;
                    xs += ls;
                }
                EFWINK(ref icomp, ef, xpos, ref nsections, ref actualWallDistance, ref K_winkler, ref EJ);
                x = 0;
                for (int i = 0; i < nsections; i++)
                {
                    // Maps output point i back to the section order above: point 0 reads block 0,
                    // the last point reads block 1, and interior point i reads block i + 1. For
                    // moment (icomp 5) and i = 1 the index is 4 + 8 × 2 = 20.
                    if (i == 0)
                        val = ef[icomp - 1];
                    else if (i == nsections - 1)
                        val = ef[icomp + 8 - 1];
                    else
                        val = ef[icomp + 8 - 1 + (i * 8)];
                    if (result != KNOWNSLABRESULT.PRESSURE)
                        localSlabResult.Add(new XValuePair(window_start + x, val));
                    else
                        pressure[i] = val;
                    x += increment;
                }
                // Pressure is the slope of the sampled values: central differences inside and
                // one-sided differences at the ends, divided by the step. Values 0, 2, 6 with step
                // 1 give 2, 3 and 4.
                if (result == KNOWNSLABRESULT.PRESSURE)
                {
                    x = 0;
                    for (int i = 0; i < nsections; i++)
                    {
                        double normVal = 0;
                        if (i == 0)
                        {
                            normVal = pressure[i + 1] - pressure[i];
                        }
                        else if (i == nsections - 1)
                        {
                            normVal = pressure[i] - pressure[i - 1];
                        }
                        else
                        {
                            normVal = (pressure[i + 1] - pressure[i]);
                            normVal += (pressure[i] - pressure[i - 1]);
                            normVal *= 0.5;
                        }
                        normVal /= increment;
                        localSlabResult.Add(new XValuePair(window_start + x, normVal));
                        x += increment;
                    }
                }
            }
            else
            {
                // The closed forms receive the offset from the left wall, so Xq1 and Xq2 are
                // compared in that frame. Only end A's shear and moment and the loads enter them.
                x = 0;
                for (int i = 0; i < nsections; i++)
                {
                    switch (result)
                    {
                        case KNOWNSLABRESULT.MOMENT:
                            val = CalculateMoment(x, shearA, momentA, q, xq1, xq2, q1, q2);
                            break;
                        case KNOWNSLABRESULT.SHEAR:
                            val = CalculateShear(x, shearA, momentA, q, xq1, xq2, q1, q2);
                            break;
                    }
                    localSlabResult.Add(new XValuePair(window_start + x, val));
                        x += increment;
                }
            }
            return localSlabResult;
        }

        static private List<XValuePair> CalculateMomentResultsList(DesignSection designSection, Slab slab, Entry entry)
        {
            return CalculateSlabResultList(KNOWNSLABRESULT.MOMENT, designSection, slab, entry);
        }

        static private List<XValuePair> CalculateShearResults(DesignSection designSection, Slab slab, Entry entry)
        {
            return CalculateSlabResultList(KNOWNSLABRESULT.SHEAR, designSection, slab, entry);
        }

        /// <summary>
        /// Number of sample points along the span. It is static and shared by all calls, and it is
        /// passed by reference to EFWINK.
        /// </summary>
        static private int nsections = 101;
        /// <summary>
        /// Moment at offset x from end A: V_A·x + M_A − q·x²/2, minus the part of the linearly
        /// varying load from Xq1 to Xq2 that lies left of x. With V_A = 10, M_A = 0, q = 2 and no
        /// varying load, x = 3 gives 30 − 9 = 21.
        /// </summary>
        static private double CalculateMoment(double relativeX, double shearA, double momentA, double surcharge, double xq1 = 0, double xq2 = 0, double q1 = 0, double q2 = 0)
        {
            double ret = shearA * relativeX;
            ret += momentA;
            ret -= surcharge * Math.Pow(relativeX, 2) / 2;
            var lx = xq2 - xq1;
            // The varying load counts only when Xq2 > Xq1 and x lies past Xq1; the default zeros
            // leave it out.
            if (lx > 0)
            {
                if (relativeX > xq1)
                {
                    var q = (relativeX - xq1) * (q2 - q1) / lx + q1;
                    if (relativeX < xq2)
                    {
                        // Inside the load, the length a = x − Xq1 carries a trapezoid from q1 to
                        // q(x), whose moment about x is a²(q1/3 + q/6). With Xq1 = 1, Xq2 = 3, q1
                        // = 1, q2 = 3 and x = 2: a = 1 and q = 2, so 2/3 is subtracted.
                        ret -= (relativeX - xq1) * (relativeX - xq1) * (q1 / 3 + q / 6);
                    }
                    else
                    {
                        // Past Xq2 the whole trapezoid acts. It is a uniform q1·lx acting at the
                        // middle of the loaded length, plus a triangle of resultant (q2 − q1)·lx/2
                        // acting lx/3 before Xq2.
                        ret -= lx * q1 * (relativeX - (xq1 + xq2) / 2) + 0.5 * (q2 - q1) * lx * (relativeX - xq2 + lx / 3);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Shear at offset x from end A: V_A − q·x, minus the area of the varying load between Xq1
        /// and min(x, Xq2). With Xq1 = 1, Xq2 = 3, q1 = 1 and q2 = 3, x = 2 subtracts 1 × (1 + 2)/2
        /// = 1.5, and x = 4 subtracts 2 × (1 + 3)/2 = 4.
        /// </summary>
        static private double CalculateShear(double relativeX, double shearA, double momentA, double surcharge, double xq1 = 0, double xq2 = 0, double q1 = 0, double q2 = 0)
        {
            double ret = shearA;
            ret -= surcharge * relativeX;
            var lx = xq2 - xq1;
            if (lx > 0)
            {
                if (relativeX > xq1)
                {
                    var q = relativeX < xq2 ? (relativeX - xq1) * (q2 - q1) / lx + q1 : q2;
                    ret -= (Math.Min(relativeX, xq2) - xq1) * (q1 + q) / 2;
                }
            }
            return ret;
        }
    }

}
