/*
 * Holds analysis results in nested dictionaries keyed by design assumption, stage, wall, element,
 * side or result type. Every level creates its dictionary, and any missing child, on first lookup,
 * so callers reach a leaf by chaining GetBy calls. Leaves either store raw data (an Entry,
 * ZValuePair lists, thrust doubles) or fold successive inputs into a running extreme: the largest
 * absolute wire force, or the largest-magnitude displacement or soil point.
 * DisplacementEnvelopeByWall merges each displacement profile into a depth-keyed map of positive
 * and negative extremes, adding zero-crossing depths. AdjustList then rebuilds right and left
 * lists from that map, and UpdateMax picks the overall peak. Accumulators start from their first
 * input, so Clear is what restarts them for a new set of inputs.
 */
using log4net;
using ParatieAnalysis.Output;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ParatieAnalysis.Result
{
    /// <summary>
    /// Result-type level of the slab tree: maps each ResultType to a holder of one Entry for one
    /// element in one stage of one design assumption.
    /// </summary>
    public class SlabResultByDesignAssumptionStageElement
    {
        /// <summary>
        /// Null until the first GetByType call; IsNull reports exactly that state, not whether any
        /// holder has a Result assigned.
        /// </summary>
        Dictionary<ResultType, SlabResultByDesignAssumptionStageElementType> _dictionary;

        /// <summary>
        /// Creates the dictionary and then the holder when absent, so it never returns null, and
        /// every call with a new type adds a key even if nothing is stored afterwards. Example:
        /// GetByType(t) on a fresh instance leaves Keys with the single key t, whose Result is
        /// still null.
        /// </summary>
        public SlabResultByDesignAssumptionStageElementType GetByType(ResultType type)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<ResultType, SlabResultByDesignAssumptionStageElementType>();
            }
            if (!_dictionary.ContainsKey(type))
            {
                _dictionary.Add(type, new SlabResultByDesignAssumptionStageElementType());
            }
            return _dictionary[type];
        }

        public bool IsNull()
        {
            return (_dictionary == null);
        }

        /// <summary>
        /// Keys and Values read the dictionary without a null check, so they are usable only after
        /// IsNull returns false, that is after at least one GetByType call.
        /// </summary>
        public Dictionary<ResultType, SlabResultByDesignAssumptionStageElementType>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }

        public Dictionary<ResultType, SlabResultByDesignAssumptionStageElementType>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }
    }

    /// <summary>
    /// Leaf of the slab tree; Result stays null until a caller assigns it.
    /// </summary>
    public class SlabResultByDesignAssumptionStageElementType
    {
        public Entry Result { get; set; }
    }

    /// <summary>
    /// Element level of the slab tree, keyed by structural element id; GetByElement follows the
    /// same get-or-create rule as GetByType, so any id passed in becomes a key.
    /// </summary>
    public class SlabResultByDesignAssumptionStage
    {
        Dictionary<int, SlabResultByDesignAssumptionStageElement> _dictionary;

        public SlabResultByDesignAssumptionStageElement GetByElement(int structuralElementId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, SlabResultByDesignAssumptionStageElement>();
            }
            if (!_dictionary.ContainsKey(structuralElementId))
            {
                _dictionary.Add(structuralElementId, new SlabResultByDesignAssumptionStageElement());
            }
            return _dictionary[structuralElementId];
        }

        public bool IsNull()
        {
            return (_dictionary == null);
        }

        /// <summary>
        /// As on every level here, Keys and Values require at least one earlier GetByElement call.
        /// </summary>
        public Dictionary<int, SlabResultByDesignAssumptionStageElement>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }

        public Dictionary<int, SlabResultByDesignAssumptionStageElement>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }
    }

    /// <summary>
    /// Stage level of the slab tree, keyed by stage id, with the same lazy creation and the same
    /// precondition on Keys and Values.
    /// </summary>
    public class SlabResultByDesignAssumption
    {
        Dictionary<int, SlabResultByDesignAssumptionStage> _dictionary;

        public SlabResultByDesignAssumptionStage GetByStage(int stageId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, SlabResultByDesignAssumptionStage>();
            }
            if (!_dictionary.ContainsKey(stageId))
            {
                _dictionary.Add(stageId, new SlabResultByDesignAssumptionStage());
            }
            return _dictionary[stageId];
        }

        public bool IsNull()
        {
            return (_dictionary == null);
        }

        public Dictionary<int, SlabResultByDesignAssumptionStage>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }

        public Dictionary<int, SlabResultByDesignAssumptionStage>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }
    }

    /// <summary>
    /// Root of the slab tree: design assumption id, then stage id, then structural element id, then
    /// ResultType, ending at one Entry.
    /// </summary>
    public class SlabResult
    {
        Dictionary<int, SlabResultByDesignAssumption> _dictionary;

        /// <summary>
        /// Chained calls such as
        /// GetByDesignAssumption(1).GetByStage(2).GetByElement(3).GetByType(t) create every missing
        /// level on the way, so even a read-only lookup grows the tree and later shows up in Keys
        /// and Values.
        /// </summary>
        public SlabResultByDesignAssumption GetByDesignAssumption(int designAssumptionId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, SlabResultByDesignAssumption>();
            }
            if (!_dictionary.ContainsKey(designAssumptionId))
            {
                _dictionary.Add(designAssumptionId, new SlabResultByDesignAssumption());
            }
            return _dictionary[designAssumptionId];
        }

        public bool IsNull()
        {
            return (_dictionary == null);
        }

        public Dictionary<int, SlabResultByDesignAssumption>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }

        public Dictionary<int, SlabResultByDesignAssumption>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }
    }

    /// <summary>
    /// Depth paired with a textual value; the string constructor converts the depth through
    /// Utils.Conversion.StringToDouble while the value stays as text.
    /// </summary>
    public class ZValueStringPair
    {
        public ZValueStringPair(double z, string value)
        {
            Z = z;
            Value = value;
        }
        public ZValueStringPair(string z, string value)
        {
            Z = Utils.Conversion.StringToDouble(z);
            Value = value;
        }

        public double Z { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// Per-element running envelope of wire entries, holding whichever entry passed to
    /// UpdateEnvelope has had the largest absolute force so far.
    /// </summary>
    public class WireEnvelopeByWallElement
    {
        public Entry WireEnvelope { get; set; }

        /// <summary>
        /// Resets the envelope so the next UpdateEnvelope call adopts its argument outright.
        /// </summary>
        public void Clear()
        {
            WireEnvelope = null;
        }

        /// <summary>
        /// Parses both Force strings with Utils.Conversion.StringToDouble and keeps the entry with
        /// the larger absolute value; null input is ignored and a tie keeps the stored entry.
        /// Example: stored Force "-12" and incoming "10" keep the stored entry, because 10 is not
        /// greater than 12.
        /// </summary>
        public void UpdateEnvelope(Entry original)
        {
            if (original != null)
            {
                if (WireEnvelope == null)
                {
                    // The first non-null entry is taken as is, without parsing its Force.
                    WireEnvelope = original;
                    return;
                }

                if (Math.Abs(Utils.Conversion.StringToDouble(original.Force)) > Math.Abs(Utils.Conversion.StringToDouble(WireEnvelope.Force)))
                {
                    WireEnvelope = original;
                }
            }
        }
    }

    /// <summary>
    /// Root of the wire envelope tree: wall id, then element id, then one
    /// WireEnvelopeByWallElement; unlike the result trees it exposes no IsNull, Keys or Values.
    /// </summary>
    public class WireEnvelope
    {
        Dictionary<int, WireEnvelopeByWall> _dictionary;

        public WireEnvelopeByWall GetByWall(int wallId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, WireEnvelopeByWall>();
            }
            if (!_dictionary.ContainsKey(wallId))
            {
                _dictionary.Add(wallId, new WireEnvelopeByWall());
            }
            return _dictionary[wallId];
        }
    }

    public class WireEnvelopeByWall
    {
        Dictionary<int, WireEnvelopeByWallElement> _dictionary;

        public WireEnvelopeByWallElement GetByElement(int elementId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, WireEnvelopeByWallElement>();
            }
            if (!_dictionary.ContainsKey(elementId))
            {
                _dictionary.Add(elementId, new WireEnvelopeByWallElement());
            }
            return _dictionary[elementId];
        }
    }

    /// <summary>
    /// Leaf of the wire result tree holding one Entry, null until assigned.
    /// </summary>
    public class WireResultByWallDesignAssumptionStageElement
    {
        public Entry Result
        {
            get; set;
        }
    }

    /// <summary>
    /// Wall level of the wire result tree, keyed by design assumption id; lookups create missing
    /// entries, and Keys and Values need a prior GetByDesignAssumption call.
    /// </summary>
    public class WireResultByWall
    {
        Dictionary<int, WireResultByWallDesignAssumption> _dictionary;

        public WireResultByWallDesignAssumption GetByDesignAssumption(int designAssumptionId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, WireResultByWallDesignAssumption>();
            }
            if (!_dictionary.ContainsKey(designAssumptionId))
            {
                _dictionary.Add(designAssumptionId, new WireResultByWallDesignAssumption());
            }
            return _dictionary[designAssumptionId];
        }

        public bool IsNull()
        {
            return (_dictionary == null);
        }

        public Dictionary<int, WireResultByWallDesignAssumption>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }

        public Dictionary<int, WireResultByWallDesignAssumption>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }
    }

    /// <summary>
    /// Design assumption level of the wire result tree, keyed by stage id.
    /// </summary>
    public class WireResultByWallDesignAssumption
    {
        Dictionary<int, WireResultByWallDesignAssumptionStage> _dictionary;

        public WireResultByWallDesignAssumptionStage GetByStage(int stageId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, WireResultByWallDesignAssumptionStage>();
            }
            if (!_dictionary.ContainsKey(stageId))
            {
                _dictionary.Add(stageId, new WireResultByWallDesignAssumptionStage());
            }
            return _dictionary[stageId];
        }

        public bool IsNull()
        {
            return (_dictionary == null);
        }

        public Dictionary<int, WireResultByWallDesignAssumptionStage>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }

        public Dictionary<int, WireResultByWallDesignAssumptionStage>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }
    }

    /// <summary>
    /// Stage level of the wire result tree, keyed by element id; its values are the leaves holding
    /// one Entry each.
    /// </summary>
    public class WireResultByWallDesignAssumptionStage
    {
        Dictionary<int, WireResultByWallDesignAssumptionStageElement> _dictionary;

        public WireResultByWallDesignAssumptionStageElement GetByElement(int elementId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, WireResultByWallDesignAssumptionStageElement>();
            }
            if (!_dictionary.ContainsKey(elementId))
            {
                _dictionary.Add(elementId, new WireResultByWallDesignAssumptionStageElement());
            }
            return _dictionary[elementId];
        }

        public bool IsNull()
        {
            return (_dictionary == null);
        }

        public Dictionary<int, WireResultByWallDesignAssumptionStageElement>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }

        public Dictionary<int, WireResultByWallDesignAssumptionStageElement>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }
    }

    /// <summary>
    /// Root of the wire result tree: wall id, then design assumption id, then stage id, then
    /// element id.
    /// </summary>
    public class WireResult
    {
        Dictionary<int, WireResultByWall> _dictionary;

        public WireResultByWall GetByWall(int wallId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, WireResultByWall>();
            }
            if (!_dictionary.ContainsKey(wallId))
            {
                _dictionary.Add(wallId, new WireResultByWall());
            }
            return _dictionary[wallId];
        }

        public bool IsNull()
        {
            return (_dictionary == null);
        }

        public Dictionary<int, WireResultByWall>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }

        public Dictionary<int, WireResultByWall>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }
    }

    /// <summary>
    /// Design assumption level of the thrust summary tree, keyed by stage id;
    /// ThrustSummaryResultByWall sits above it and ThrustSummaryResultByWallDesignAssumptionStage
    /// below.
    /// </summary>
    public class ThrustSummaryResultByWallDesignAssumption
    {
        Dictionary<int, ThrustSummaryResultByWallDesignAssumptionStage> _dictionary;

        public ThrustSummaryResultByWallDesignAssumptionStage GetByStage(int id)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, ThrustSummaryResultByWallDesignAssumptionStage>();
            }
            if (!_dictionary.ContainsKey(id))
            {
                _dictionary.Add(id, new ThrustSummaryResultByWallDesignAssumptionStage());
            }
            return _dictionary[id];
        }

        public bool IsNull()
        {
            return (_dictionary == null);
        }

        public Dictionary<int, ThrustSummaryResultByWallDesignAssumptionStage>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }

        public Dictionary<int, ThrustSummaryResultByWallDesignAssumptionStage>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }
    }

    /// <summary>
    /// Design assumption level of the soil maxima tree, one running maximum per ResultType; the
    /// holders persist across calls, so their maxima accumulate until Clear is called on them.
    /// </summary>
    public class SoilMaxByWallDesignAssumption
    {
        Dictionary<ResultType, SoilMaxByWallDesignAssumptionType> _dictionary;


        public SoilMaxByWallDesignAssumptionType GetByType(ResultType type)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<ResultType, SoilMaxByWallDesignAssumptionType>();
            }
            if (!_dictionary.ContainsKey(type))
            {
                _dictionary.Add(type, new SoilMaxByWallDesignAssumptionType());
            }
            return _dictionary[type];
        }
    }
    /// <summary>
    /// Design assumption level for soil results, keyed by stage id, with get-or-create lookups and
    /// no enumeration members.
    /// </summary>
    public class SoilResultByWallDesignAssumption
    {
        Dictionary<int, SoilResultByWallDesignAssumptionStage> _dictionary;

        public SoilResultByWallDesignAssumptionStage GetByStage(int stageId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, SoilResultByWallDesignAssumptionStage>();
            }
            if (!_dictionary.ContainsKey(stageId))
            {
                _dictionary.Add(stageId, new SoilResultByWallDesignAssumptionStage());
            }
            return _dictionary[stageId];
        }
    }

    /// <summary>
    /// Running peak displacement magnitude for one wall and design assumption.
    /// </summary>
    public class DisplacementMaxByWallDesignAssumption
    {
        public ZValuePair ZValuePair { get; set; }

        /// <summary>
        /// Drops the stored peak so the next UpdateMax starts from that call's list alone.
        /// </summary>
        public void Clear()
        {
            ZValuePair = null;
        }

        /// <summary>
        /// Keeps the point with the largest absolute displacement but stores the absolute value, so
        /// ZValuePair.Value is never negative and the comparison needs no Math.Abs on it. Peaks
        /// persist across calls until Clear. Example: stored (5, 2.0) and list [(3, -4.5), (1,
        /// 4.5)] give (3, 4.5); the later equal magnitude does not replace it.
        /// </summary>
        public void UpdateMax(List<ZValuePair> originalList)
        {
            if (originalList != null)
            {
                for (int i = 0; i < originalList.Count; i++)
                {
                    if (ZValuePair == null || Math.Abs(originalList[i].Value) > ZValuePair.Value)
                    {
                        ZValuePair = new ZValuePair(originalList[i].Z, Math.Abs(originalList[i].Value));
                    }
                }
            }
            // A null or empty list on an empty holder still yields (0, 0), so a pair is always
            // present after any UpdateMax call.
            if (ZValuePair == null)
            {
                ZValuePair = new ZValuePair(0, 0);
            }

        }
    }

    /// <summary>
    /// Wall level of the displacement maxima tree, keyed by design assumption id.
    /// </summary>
    public class DisplacementMaxByWall
    {
        Dictionary<int, DisplacementMaxByWallDesignAssumption> _dictionary;

        public DisplacementMaxByWallDesignAssumption GetByDesignAssumption(int designAssumptionId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, DisplacementMaxByWallDesignAssumption>();
            }
            if (!_dictionary.ContainsKey(designAssumptionId))
            {
                _dictionary.Add(designAssumptionId, new DisplacementMaxByWallDesignAssumption());
            }
            return _dictionary[designAssumptionId];
        }
    }

    /// <summary>
    /// Root of the displacement maxima tree, keyed by wall id.
    /// </summary>
    public class DisplacementMax
    {
        Dictionary<int, DisplacementMaxByWall> _dictionary;

        public DisplacementMaxByWall GetByWall(int wallId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, DisplacementMaxByWall>();
            }
            if (!_dictionary.ContainsKey(wallId))
            {
                _dictionary.Add(wallId, new DisplacementMaxByWall());
            }
            return _dictionary[wallId];
        }
    }

    /// <summary>
    /// Root of the displacement profile tree: wall id, then design assumption id, then stage id,
    /// ending at the stored profile lists.
    /// </summary>
    public class DisplacementResult
    {
        Dictionary<int, DisplacementResultByWall> _dictionary;

        public DisplacementResultByWall GetByWall(int wallId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, DisplacementResultByWall>();
            }
            if (!_dictionary.ContainsKey(wallId))
            {
                _dictionary.Add(wallId, new DisplacementResultByWall());
            }
            return _dictionary[wallId];
        }
    }

    public class DisplacementResultByWall
    {
        Dictionary<int, DisplacementResultByWallDesignAssumption> _dictionary;

        public DisplacementResultByWallDesignAssumption GetByDesignAssumption(int designAssumptionId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, DisplacementResultByWallDesignAssumption>();
            }
            if (!_dictionary.ContainsKey(designAssumptionId))
            {
                _dictionary.Add(designAssumptionId, new DisplacementResultByWallDesignAssumption());
            }
            return _dictionary[designAssumptionId];
        }
    }

    public class DisplacementResultByWallDesignAssumption
    {
        Dictionary<int, DisplacementResultByWallDesignAssumptionStage> _dictionary;

        public DisplacementResultByWallDesignAssumptionStage GetByStage(int stageId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, DisplacementResultByWallDesignAssumptionStage>();
            }
            if (!_dictionary.ContainsKey(stageId))
            {
                _dictionary.Add(stageId, new DisplacementResultByWallDesignAssumptionStage());
            }
            return _dictionary[stageId];
        }
    }

    /// <summary>
    /// Leaf holding the profile lists for one stage; both are null until assigned, and nothing here
    /// ties their lengths or depths together.
    /// </summary>
    public class DisplacementResultByWallDesignAssumptionStage
    {
        public List<ZValuePair> ZValuePairList
        {
            get;
            set;
        }

        public List<ZValuePair> ZValuePairSlaveList
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Stage level of the thrust summary tree, keyed by Side, each side holding its own thrust
    /// figures.
    /// </summary>
    public class ThrustSummaryResultByWallDesignAssumptionStage
    {
        Dictionary<Side, ThrustSummaryResultByWallDesignAssumptionStageSide> _dictionary;

        public ThrustSummaryResultByWallDesignAssumptionStageSide GetBySide(Side side)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<Side, ThrustSummaryResultByWallDesignAssumptionStageSide>();
            }
            if (!_dictionary.ContainsKey(side))
            {
                _dictionary.Add(side, new ThrustSummaryResultByWallDesignAssumptionStageSide());
            }
            return _dictionary[side];
        }

        public bool IsNull()
        {
            return (_dictionary == null);
        }

        public Dictionary<Side, ThrustSummaryResultByWallDesignAssumptionStageSide>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }

        public Dictionary<Side, ThrustSummaryResultByWallDesignAssumptionStageSide>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }
    }

    /// <summary>
    /// Thrust figures for one side of one wall in one stage; each stays 0 until set.
    /// </summary>
    public class ThrustSummaryResultByWallDesignAssumptionStageSide
    {
        public double TrueEffectiveThrust { get; set; }
        public double PorePressureThrust { get; set; }
        public double TrueTotalThrust { get; set; }
        public double MinimumAllowableThrust { get; set; }
        public double MaximumAllowableThrust { get; set; }
    }

    /// <summary>
    /// Wall level of the thrust summary tree, keyed by design assumption id.
    /// </summary>
    public class ThrustSummaryResultByWall
    {
        Dictionary<int, ThrustSummaryResultByWallDesignAssumption> _dictionary;

        public ThrustSummaryResultByWallDesignAssumption GetByDesignAssumption(int id)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, ThrustSummaryResultByWallDesignAssumption>();
            }
            if (!_dictionary.ContainsKey(id))
            {
                _dictionary.Add(id, new ThrustSummaryResultByWallDesignAssumption());
            }
            return _dictionary[id];
        }

        public bool IsNull()
        {
            return (_dictionary == null);
        }

        public Dictionary<int, ThrustSummaryResultByWallDesignAssumption>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }

        public Dictionary<int, ThrustSummaryResultByWallDesignAssumption>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }
    }

    /// <summary>
    /// Displacement envelope of one wall: merges profiles into a sorted map of positive and
    /// negative extremes by depth, then derives right (positive) and left (negative) point lists
    /// and their overall peak.
    /// </summary>
    public class DisplacementEnvelopeByWall
    {
        /// <summary>
        /// Depth-to-extremes map, null until the first non-null profile; AdjustList walks it in its
        /// sorted order and treats neighbouring keys as adjacent depths.
        /// </summary>
        public SortedDictionary<double, DoubleValue> _dictionaryDoubleValue { get; set; }
        public List<ZValuePair> EnvelopeListRight { get; set; }
        public List<ZValuePair> EnvelopeListLeft { get; set; }
        /// <summary>
        /// Largest absolute value across both lists with its depth, stored as a magnitude.
        /// </summary>
        public ZValuePair EnvelopeMax { get; set; }

        /// <summary>
        /// Nulls the map and lists so the next UpdateEnvelope takes the first-profile branch;
        /// EnvelopeMax keeps its old value until that call runs UpdateMax.
        /// </summary>
        public void Clear()
        {
            _dictionaryDoubleValue = null;
            EnvelopeListRight = null;
            EnvelopeListLeft = null;
        }

        /// <summary>
        /// The first profile seeds the map with every depth. Later profiles only widen extremes at
        /// depths already present: a depth not found by exact double equality is skipped. A null
        /// profile changes nothing, not even the derived lists.
        /// </summary>
        public void UpdateEnvelope(List<ZValuePair> originalList)
        {
            // Sign of the previous point during the first pass; zero counts as positive, and the
            // initial POSITIVE never triggers a crossing because index 0 is excluded.
            EnumSign sign = EnumSign.POSITIVE;
            if (originalList != null)
            {
                if (_dictionaryDoubleValue == null) //caso nullo copio la lista della variazione
                {
                    // Keys are ordered by ReverseComparer<double>, not by insertion, so crossing
                    // depths added during the scan take their sorted place among the profile
                    // depths.
                    _dictionaryDoubleValue = new SortedDictionary<double, DoubleValue>(new ReverseComparer<double>());
                    for (int i = 0; i < originalList.Count; i++)
                    {
                        if (originalList[i].Value >= 0)
                        {
                            // Negative to positive: add the interpolated zero-crossing depth as a
                            // marker entry with zero values, flagged for IsBetween. If the current
                            // value is exactly 0, its own depth is the crossing and none is added.
                            // Example: -2 at z 10, then 2 at z 12, adds key 11.
                            if (i != 0 && sign == EnumSign.NEGATIVE)
                            {
                                if (originalList[i].Value != 0)
                                {
                                    double key = CalculateIntersect(originalList[i - 1].Value, originalList[i - 1].Z, originalList[i].Value, originalList[i].Z);
                                    if (!_dictionaryDoubleValue.ContainsKey(key))
                                    {
                                        _dictionaryDoubleValue.Add(key, new DoubleValue(0, 0, true));
                                    }
                                }
                            }
                            sign = EnumSign.POSITIVE;
                            // A depth may already exist when an earlier computed crossing landed
                            // on it, so the value is written into that entry instead of being
                            // added twice.
                            if (_dictionaryDoubleValue.ContainsKey(originalList[i].Z))
                            {
                                _dictionaryDoubleValue[originalList[i].Z].ValuePositive = originalList[i].Value;
                            }
                            else
                            {
                                _dictionaryDoubleValue.Add(originalList[i].Z, new DoubleValue(originalList[i].Value, 0, false));
                            }
                        }
                        else
                        {
                            // Positive to negative: a crossing is added only if the previous value
                            // was nonzero, since a previous 0 is itself the crossing.
                            if (i != 0 && sign == EnumSign.POSITIVE)
                            {
                                if (originalList[i - 1].Value != 0)
                                {
                                    double key = CalculateIntersect(originalList[i - 1].Value, originalList[i - 1].Z, originalList[i].Value, originalList[i].Z);
                                    if (!_dictionaryDoubleValue.ContainsKey(key))
                                    {
                                        _dictionaryDoubleValue.Add(key, new DoubleValue(0, 0, true));
                                    }
                                }
                            }
                            sign = EnumSign.NEGATIVE;
                            if (_dictionaryDoubleValue.ContainsKey(originalList[i].Z))
                            {
                                _dictionaryDoubleValue[originalList[i].Z].ValueNegative = originalList[i].Value;
                            }
                            else
                            {
                                _dictionaryDoubleValue.Add(originalList[i].Z, new DoubleValue(0, originalList[i].Value, false));
                            }
                        }
                    }
                }
                else
                {
                    // Merge pass for every profile after the first; the map already holds all
                    // depths it will widen.
                    for (int i = 0; i < originalList.Count; i++)
                    {
                        if (_dictionaryDoubleValue.ContainsKey(originalList[i].Z))
                        {
                            // A positive value replaces the stored positive extreme only when
                            // larger, and only then is the crossing with a negative previous point
                            // added.
                            if (originalList[i].Value >= 0 && originalList[i].Value > _dictionaryDoubleValue[originalList[i].Z].ValuePositive)
                            {
                                if (i != 0)
                                {
                                    if (originalList[i - 1].Value < 0)
                                    {
                                        double key = CalculateIntersect(originalList[i - 1].Value, originalList[i - 1].Z, originalList[i].Value, originalList[i].Z);
                                        if (!_dictionaryDoubleValue.ContainsKey(key))
                                        {
                                            _dictionaryDoubleValue.Add(key, new DoubleValue(0, 0, true));
                                        }
                                    }
                                }
                                _dictionaryDoubleValue[originalList[i].Z].ValuePositive = originalList[i].Value;
                            }
                            else if (originalList[i].Value < 0 && originalList[i].Value < _dictionaryDoubleValue[originalList[i].Z].ValueNegative)
                            {
                                if (i != 0)
                                {
                                    if (originalList[i - 1].Value > 0)
                                    {
                                        double key = CalculateIntersect(originalList[i - 1].Value, originalList[i - 1].Z, originalList[i].Value, originalList[i].Z);
                                        if (!_dictionaryDoubleValue.ContainsKey(key))
                                        {
                                            _dictionaryDoubleValue.Add(key, new DoubleValue(0, 0, true));
                                        }
                                    }
                                }
                                _dictionaryDoubleValue[originalList[i].Z].ValueNegative = originalList[i].Value;
                            }
                        }
                    }
                }

                // Lists and peak are rebuilt from the whole map after each non-null profile, so
                // they reflect every profile merged so far.
                AdjustList();
                UpdateMax();

            }
        }

        /// <summary>
        /// Rebuilds both envelope lists from scratch in map order, first dropping some crossing
        /// markers from the map.
        /// </summary>
        public void AdjustList()
        {
            EnvelopeListRight = new List<ZValuePair>();
            EnvelopeListLeft = new List<ZValuePair>();
            List<double> keys = _dictionaryDoubleValue.Keys.ToList();
            //remove item with value 0 and between != 0 (spazio tra i pali)
            List<double> toRemove = new List<double>();
            for (int i = 0; i < keys.Count; i++)
            {
                if (_dictionaryDoubleValue[keys[i]].IsBetween && _dictionaryDoubleValue[keys[i]].ValueNegative == 0 && _dictionaryDoubleValue[keys[i]].ValueNegative == 0)
                {
                    if (_dictionaryDoubleValue[keys[i + 1]].IsBetween && _dictionaryDoubleValue[keys[i + 1]].ValueNegative == 0 && _dictionaryDoubleValue[keys[i + 1]].ValueNegative == 0)
                    {
                        toRemove.Add(keys[i]);
                    }
                }
            }
            if (toRemove.Count > 0)
            {
                foreach (var item in toRemove)
                {
                    _dictionaryDoubleValue.Remove(item);
                    // Removing from keys as well keeps it index-aligned with the map's
                    // enumeration, which the loops below rely on when reading keys[j - 1] and
                    // keys[j + 1] as neighbours of the j-th entry.
                    keys.Remove(item);
                }
            }

            int j = 0;
            // Right list: the first entry and every profile depth are kept; a crossing marker is
            // kept only when a neighbouring entry has a zero positive value. A depth seen only
            // with negative values appears here with 0.
            foreach (var item in _dictionaryDoubleValue.Keys)
            {
                if (j != 0)
                {
                    if (!_dictionaryDoubleValue[item].IsBetween || (_dictionaryDoubleValue[keys[j - 1]].ValuePositive == 0 || _dictionaryDoubleValue[keys[j + 1]].ValuePositive == 0))
                    {
                        EnvelopeListRight.Add(new ZValuePair(item, _dictionaryDoubleValue[item].ValuePositive));
                    }
                }
                else
                {
                    EnvelopeListRight.Add(new ZValuePair(item, _dictionaryDoubleValue[item].ValuePositive));
                }
                j++;
            }

            j = 0;
            // Left list follows the same rule using the negative extremes.
            foreach (var item in _dictionaryDoubleValue.Keys)
            {
                if (j != 0)
                {
                    if (!_dictionaryDoubleValue[item].IsBetween || (_dictionaryDoubleValue[keys[j - 1]].ValueNegative == 0 || _dictionaryDoubleValue[keys[j + 1]].ValueNegative == 0))
                    {
                        EnvelopeListLeft.Add(new ZValuePair(item, _dictionaryDoubleValue[item].ValueNegative));
                    }
                }
                else
                {
                    EnvelopeListLeft.Add(new ZValuePair(item, _dictionaryDoubleValue[item].ValueNegative));
                }
                j++;
            }
        }

        /// <summary>
        /// Finds the largest magnitude in each list, keeping the earliest point on ties, then the
        /// larger of the two with right winning ties, stored as an absolute value; with both lists
        /// null or empty it stores (0, 0). Example: right [(10, 3), (8, -5)] and left [(10, -4)]
        /// give (8, 5).
        /// </summary>
        public void UpdateMax()
        {
            ZValuePair maxRight = null;
            if (EnvelopeListRight != null && EnvelopeListRight.Count > 0)
            {
                maxRight = new ZValuePair(EnvelopeListRight[0].Z, Math.Abs(EnvelopeListRight[0].Value));
                if (EnvelopeListRight.Count > 1)
                {
                    for (int i = 1; i < EnvelopeListRight.Count; i++)
                    {
                        if (Math.Abs(EnvelopeListRight[i].Value) > maxRight.Value)
                        {
                            maxRight = new ZValuePair(EnvelopeListRight[i].Z, Math.Abs(EnvelopeListRight[i].Value));
                        }
                    }
                }
            }

            ZValuePair maxLeft = null;
            if (EnvelopeListLeft != null && EnvelopeListLeft.Count > 0)
            {
                maxLeft = new ZValuePair(EnvelopeListLeft[0].Z, Math.Abs(EnvelopeListLeft[0].Value));
                if (EnvelopeListLeft.Count > 1)
                {
                    for (int i = 1; i < EnvelopeListLeft.Count; i++)
                    {
                        if (Math.Abs(EnvelopeListLeft[i].Value) > maxLeft.Value)
                        {
                            maxLeft = new ZValuePair(EnvelopeListLeft[i].Z, Math.Abs(EnvelopeListLeft[i].Value));
                        }
                    }
                }
            }

            if (maxLeft == null && maxRight == null)
            {
                EnvelopeMax = new ZValuePair(0, 0);
            }
            else if (maxRight != null && maxLeft == null)
            {
                EnvelopeMax = new ZValuePair(maxRight.Z, maxRight.Value);
            }
            else if (maxRight == null && maxLeft != null)
            {
                EnvelopeMax = new ZValuePair(maxLeft.Z, maxLeft.Value);
            }
            else if (maxRight.Value >= maxLeft.Value)
            {
                EnvelopeMax = new ZValuePair(maxRight.Z, maxRight.Value);
            }
            else
            {
                EnvelopeMax = new ZValuePair(maxLeft.Z, maxLeft.Value);
            }
        }

        /// <summary>
        /// Depth at which the straight line through (value x1, depth y1) and (value x2, depth y2)
        /// reaches value 0. Example: x1 = -2, y1 = 10, x2 = 2, y2 = 12 gives (20 + 24) / 4 = 11.
        /// Every call site passes values of opposite sign, so x2 - x1 is never zero.
        /// </summary>
        public double CalculateIntersect(double x1, double y1, double x2, double y2)
        {
            return (x2 * y1 - x1 * y2) / (x2 - x1);
        }
    }

    /// <summary>
    /// Root of the displacement envelope tree, one envelope per wall id, created on first lookup.
    /// </summary>
    public class DisplacementEnvelope
    {
        Dictionary<int, DisplacementEnvelopeByWall> _dictionary;

        public DisplacementEnvelopeByWall GetByWall(int wallId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, DisplacementEnvelopeByWall>();
            }
            if (!_dictionary.ContainsKey(wallId))
            {
                _dictionary.Add(wallId, new DisplacementEnvelopeByWall());
            }
            return _dictionary[wallId];
        }
    }

    /// <summary>
    /// Running soil extreme for one ResultType; unlike the displacement peak it keeps the signed
    /// value.
    /// </summary>
    public class SoilMaxByWallDesignAssumptionType
    {
        public ZValuePair ZValuePair { get; set; }

        public void Clear()
        {
            ZValuePair = null;
        }

        /// <summary>
        /// Keeps the point with the largest absolute value, stored with its sign; ties keep the
        /// stored point, and a null or empty list leaves ZValuePair unchanged, possibly null.
        /// Example: stored (4, -3) and list [(6, 2.5), (7, 3.5)] give (7, 3.5).
        /// </summary>
        public void UpdateMax(List<ZValuePair> originalList)
        {
            if (originalList != null)
            {
                for (int i = 0; i < originalList.Count; i++)
                {
                    if (ZValuePair == null || Math.Abs(originalList[i].Value) > Math.Abs(ZValuePair.Value))
                    {
                        ZValuePair = new ZValuePair(originalList[i].Z, originalList[i].Value);
                    }
                }
            }

        }
    }

    /// <summary>
    /// Wall level of the soil maxima tree, keyed by design assumption id.
    /// </summary>
    public class SoilMaxByWall
    {
        Dictionary<int, SoilMaxByWallDesignAssumption> _dictionary;

        public SoilMaxByWallDesignAssumption GetByDesignAssumption(int designAssumptionId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, SoilMaxByWallDesignAssumption>();
            }
            if (!_dictionary.ContainsKey(designAssumptionId))
            {
                _dictionary.Add(designAssumptionId, new SoilMaxByWallDesignAssumption());
            }
            return _dictionary[designAssumptionId];
        }
    }

    /// <summary>
    /// Root of the soil maxima tree: wall id, then design assumption id, then ResultType.
    /// </summary>
    public class SoilMax
    {
        Dictionary<int, SoilMaxByWall> _dictionary;

        public SoilMaxByWall GetByWall(int wallId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, SoilMaxByWall>();
            }
            if (!_dictionary.ContainsKey(wallId))
            {
                _dictionary.Add(wallId, new SoilMaxByWall());
            }
            return _dictionary[wallId];
        }
    }
}
