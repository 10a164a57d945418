/*
 * Holds beam results as Z/value profiles and reduces them to envelopes and maxima. BeamResult
 * nests wall element, design assumption, stage and ResultType down to a list of ZValuePair.
 * BeamEnvelope nests wall and ResultType down to BeamEnvelopeByWallType, which merges every
 * profile it is given into per-Z extremes and rebuilds right and left lists and the overall
 * maximum. BeamMax nests wall, design assumption and ResultType down to one largest absolute
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ParatieAnalysis.Result
{
    /// <summary>
    /// Root of the raw profile tree, keyed by wall element id; IsNull tells whether any lookup has
    /// run yet.
    /// </summary>
    public class BeamResult
    {
        private Dictionary<int, BeamResultByWallElement> _dictionary;
            
        /// <summary>
        /// Create-on-miss lookup: an unknown id gets a new empty child, so a read through here also
        /// adds the key.
        /// </summary>
        public BeamResultByWallElement GetByWallElement(int wallElementId) 
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, BeamResultByWallElement>();
            }
            if (!_dictionary.ContainsKey(wallElementId))
            {
                _dictionary.Add(wallElementId, new BeamResultByWallElement());
            }
            return _dictionary[wallElementId];
        }

        public bool IsNull()
        {
            return _dictionary == null;
        }

        /// <summary>
        /// Throws NullReferenceException while IsNull is true.
        /// </summary>
        public Dictionary<int, BeamResultByWallElement>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }

        public Dictionary<int, BeamResultByWallElement>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }
    }

    public class BeamResultByWallElement
    {
        private Dictionary<int, BeamResultByWallElementDesignAssumption> _dictionary;
                        
        public BeamResultByWallElementDesignAssumption GetByDesignAssumption(int designAssumptionId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, BeamResultByWallElementDesignAssumption>();
            }
            if (!_dictionary.ContainsKey(designAssumptionId))
            {
                _dictionary.Add(designAssumptionId, new BeamResultByWallElementDesignAssumption());
            }
            return _dictionary[designAssumptionId];        
        }

        /// <summary>
        /// No IsNull exists at this level or below, so Keys and Values throw NullReferenceException
        /// until the first Get call at the same level.
        /// </summary>
        public Dictionary<int, BeamResultByWallElementDesignAssumption>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }

        public Dictionary<int, BeamResultByWallElementDesignAssumption>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }
    }

    public class BeamResultByWallElementDesignAssumption
    {
        private Dictionary<int, BeamResultByWallElementDesignAssumptionStage> _dictionary;

        public BeamResultByWallElementDesignAssumptionStage GetByStage(int stageId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, BeamResultByWallElementDesignAssumptionStage>();
            }
            if (!_dictionary.ContainsKey(stageId))
            {
                _dictionary.Add(stageId, new BeamResultByWallElementDesignAssumptionStage());
            }
            return _dictionary[stageId];
        }

        public Dictionary<int, BeamResultByWallElementDesignAssumptionStage>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }

        public Dictionary<int, BeamResultByWallElementDesignAssumptionStage>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }
    }

    public class BeamResultByWallElementDesignAssumptionStage
    {
        /// <summary>
        /// Keyed by the ResultType enum rather than an id, so each stage holds one profile per kind
        /// of result.
        /// </summary>
        private Dictionary<ResultType, BeamResultByWallElementDesignAssumptionStageType> _dictionary;

        public BeamResultByWallElementDesignAssumptionStageType GetByType(ResultType type)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<ResultType, BeamResultByWallElementDesignAssumptionStageType>();
            }
            if (!_dictionary.ContainsKey(type))
            {
                _dictionary.Add(type, new BeamResultByWallElementDesignAssumptionStageType());
            }
            return _dictionary[type];
        }

        public Dictionary<ResultType, BeamResultByWallElementDesignAssumptionStageType>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }

        public Dictionary<ResultType, BeamResultByWallElementDesignAssumptionStageType>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }
    }

    public class BeamResultByWallElementDesignAssumptionStageType
    {
        /// <summary>
        /// Null until a caller assigns it; one Z/value point per item, in the order the caller
        /// gives.
        /// </summary>
        public List<ZValuePair> ZValuePairList { get; set; }
    }

    /// <summary>
    /// Envelope tree keyed by wall and then ResultType, with no design assumption or stage level.
    /// All profiles given to one wall and type therefore merge into the same envelope.
    /// </summary>
    public class BeamEnvelope
    {
        private Dictionary<int, BeamEnvelopeByWall> _dictionary;
        public BeamEnvelopeByWall GetByWall(int wallId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, BeamEnvelopeByWall>();
            }
            if (!_dictionary.ContainsKey(wallId))
            {
                _dictionary.Add(wallId, new BeamEnvelopeByWall());
            }
            return _dictionary[wallId];
        }
    }

    public class BeamEnvelopeByWall
    {
        private Dictionary<ResultType, BeamEnvelopeByWallType> _dictionary;

        public BeamEnvelopeByWallType GetByType(ResultType type)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<ResultType, BeamEnvelopeByWallType>();
            }
            if (!_dictionary.ContainsKey(type))
            {
                _dictionary.Add(type, new BeamEnvelopeByWallType());
            }
            return _dictionary[type];
        }
    }

    public class BeamEnvelopeByWallType
    {

        /// <summary>
        /// Per-Z extremes; public despite the underscore name. Keys run from largest Z to smallest
        /// because of ReverseComparer. ValuePositive starts at 0 or the first positive value and
        /// only grows; ValueNegative starts at 0 or the first negative value and only shrinks.
        /// </summary>
        public SortedDictionary<double, DoubleValue> _dictionaryDoubleValue { get; set; }
        /// <summary>
        /// Positive extreme at each Z, rebuilt from scratch by AdjustList.
        /// </summary>
        public List<ZValuePair> EnvelopeListRight { get; set; }
        /// <summary>
        /// Negative extreme at each Z, stored as a magnitude, so every value here is zero or
        /// positive.
        /// </summary>
        public List<ZValuePair> EnvelopeListLeft { get; set; }
        /// <summary>
        /// Largest magnitude across both lists with its Z; (0, 0) when both lists are empty.
        /// </summary>
        public ZValuePair EnvelopeMax { get; set; }

        /// <summary>
        /// Drops the merged data so the next UpdateEnvelope starts fresh. EnvelopeMax keeps its
        /// value until the next UpdateMax, and AdjustList would throw until UpdateEnvelope runs
        /// again.
        /// </summary>
        public void Clear()
        {
            _dictionaryDoubleValue = null;
            EnvelopeListRight = null;
            EnvelopeListLeft = null;
        }

        /// <summary>
        /// A null list does nothing. Points merge by exact double Z, so 2.0 and 2.0000001 are
        /// separate keys. A known Z raises ValuePositive or lowers ValueNegative. A new Z is added
        /// with its value on its own side and 0 on the other, while a value of exactly 0 at a new Z
        /// adds nothing. Example: 5, -3, then 7 at Z = 2 give ValuePositive 7 and ValueNegative -3.
        /// </summary>
        public void UpdateEnvelope(List<ZValuePair> originalList)
        {
            if (originalList != null)
            {
                if (_dictionaryDoubleValue == null)
                {
                    // Descending Z order set here fixes the order of both envelope lists.
                    _dictionaryDoubleValue = new SortedDictionary<double, DoubleValue>(new ReverseComparer<double>()); ;
                }
                for (int i = 0; i < originalList.Count; i++)
                {
                    if (_dictionaryDoubleValue.ContainsKey(originalList[i].Z))
                    {
                        if (originalList[i].Value > _dictionaryDoubleValue[originalList[i].Z].ValuePositive)
                        {
                            _dictionaryDoubleValue[originalList[i].Z].ValuePositive = originalList[i].Value;
                        }
                        else if (originalList[i].Value < _dictionaryDoubleValue[originalList[i].Z].ValueNegative)
                        {
                            _dictionaryDoubleValue[originalList[i].Z].ValueNegative = originalList[i].Value;
                        }
                    }
                    else
                    {
                        if (originalList[i].Value > 0)
                        {
                            _dictionaryDoubleValue.Add(originalList[i].Z, new DoubleValue(originalList[i].Value, 0, false));
                        }
                        else if (originalList[i].Value < 0)
                        {
                            _dictionaryDoubleValue.Add(originalList[i].Z, new DoubleValue(0, originalList[i].Value, false));
                        }
                    }
                }
                // The lists must be rebuilt before UpdateMax, which reads them; both reflect
                // everything merged since the last Clear.
                AdjustList();
                UpdateMax();
            }
        }

        /// <summary>
        /// Needs _dictionaryDoubleValue set, which UpdateEnvelope ensures. Both lists get a point
        /// for each Z key in descending Z, so a Z with only negative values shows 0 in the right
        /// list, and vice versa. Example: Z=3 (4, 0) and Z=1 (0, -2) give right [(3,4),(1,0)] and
        /// left [(3,0),(1,2)].
        /// </summary>
        public void AdjustList()
        {
            EnvelopeListRight = new List<ZValuePair>();
            EnvelopeListLeft = new List<ZValuePair>();
            // Key snapshot giving index access to the neighbours of the current key; the index is
            // the loop counter i.
            List<double> keys = _dictionaryDoubleValue.Keys.ToList();

            int i = 0;
            foreach (var key in _dictionaryDoubleValue.Keys)
            {
                // The first key is always kept. A later key is dropped only when it is flagged
                // IsBetween and both neighbours have a non-zero ValuePositive. UpdateEnvelope
                // creates every entry with IsBetween false, so all keys stay unless other code
                // sets the flag.
                if (i != 0)
                {
                    if (!(_dictionaryDoubleValue[key].IsBetween && _dictionaryDoubleValue[keys[i - 1]].ValuePositive != 0 && _dictionaryDoubleValue[keys[i + 1]].ValuePositive != 0))
                    {
                        EnvelopeListRight.Add(new ZValuePair(key, _dictionaryDoubleValue[key].ValuePositive));
                    }
                }
                else
                {
                    EnvelopeListRight.Add(new ZValuePair(key, _dictionaryDoubleValue[key].ValuePositive));
                }
                i++;
            }

            i = 0;
            foreach (var key in _dictionaryDoubleValue.Keys)
            {
                // Same rule as for the right list, tested on ValueNegative; the kept values are
                // stored through Math.Abs.
                if (i != 0)
                {
                    if (!(_dictionaryDoubleValue[key].IsBetween && _dictionaryDoubleValue[keys[i - 1]].ValueNegative != 0 && _dictionaryDoubleValue[keys[i + 1]].ValueNegative != 0))
                    {
                        EnvelopeListLeft.Add(new ZValuePair(key, Math.Abs(_dictionaryDoubleValue[key].ValueNegative)));
                    }
                }
                else
                {
                    EnvelopeListLeft.Add(new ZValuePair(key, Math.Abs(_dictionaryDoubleValue[key].ValueNegative)));
                }
                i++;
            }
        }

        /// <summary>
        /// Scans each list in order with a strict &gt;, so on a tie the earlier point, the one with
        /// the higher Z, wins.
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

            // An empty side loses, a tie goes to the right list, and both empty gives (0, 0).
            // Example: right max 7 at Z=2 and left max 7 at Z=-1 give EnvelopeMax (2, 7).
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
    }

    /// <summary>
    /// Maximum tree keyed by wall, design assumption and ResultType, with no stage level. Profiles
    /// from every stage of one design assumption therefore share one maximum.
    /// </summary>
    public class BeamMax
    {
        private Dictionary<int, BeamMaxByWall> _dictionary;
        public BeamMaxByWall GetByWall(int wallId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, BeamMaxByWall>();
            }
            if (!_dictionary.ContainsKey(wallId))
            {
                _dictionary.Add(wallId, new BeamMaxByWall());
            }
            return _dictionary[wallId];
        }
    }

    public class BeamMaxByWall
    {
        private Dictionary<int, BeamMaxByWallDesignAssumption> _dictionary;
        public BeamMaxByWallDesignAssumption GetByDesignAssumption(int designAssumptionId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, BeamMaxByWallDesignAssumption>();
            }
            if (!_dictionary.ContainsKey(designAssumptionId))
            {
                _dictionary.Add(designAssumptionId, new BeamMaxByWallDesignAssumption());
            }
            return _dictionary[designAssumptionId];
        }
    }

    public class BeamMaxByWallDesignAssumption
    {
        private Dictionary<ResultType, BeamMaxByWallDesignAssumptionType> _dictionary;

        public BeamMaxByWallDesignAssumptionType GetByType(ResultType type)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<ResultType, BeamMaxByWallDesignAssumptionType>();
            }
            if (!_dictionary.ContainsKey(type))
            {
                _dictionary.Add(type, new BeamMaxByWallDesignAssumptionType());
            }
            return _dictionary[type];
        }
    }

    /// <summary>
    /// Pair of extremes at one Z used by the envelope; IsBetween matters only in AdjustList.
    /// </summary>
    public class DoubleValue
    {
        public DoubleValue(double valuePositive, double valueNegative, bool isBetween)
        {
            ValuePositive = valuePositive;
            ValueNegative = valueNegative;
            IsBetween = isBetween;
        }

        /// <summary>
        /// Parses both strings with Utils.Conversion.StringToDouble and leaves IsBetween at its
        /// default false.
        /// </summary>
        public DoubleValue(string valuePositive, string valueNegative)
        {
            ValuePositive = ParatieAnalysis.Utils.Conversion.StringToDouble(valuePositive);
            ValueNegative = ParatieAnalysis.Utils.Conversion.StringToDouble(valueNegative);
        }

        public double ValuePositive { get; set; }
        public double ValueNegative { get; set; }
        public bool IsBetween { get; set; }
    }

    public class BeamMaxByWallDesignAssumptionType
    {
        public ZValuePair ZValuePair { get; set; }

        /// <summary>
        /// Forgets the maximum so the next UpdateMax starts from the first point it receives.
        /// </summary>
        public void Clear()
        {
            ZValuePair = null;
        }

        /// <summary>
        /// Keeps the one point with the largest magnitude across every list passed in, storing
        /// Math.Abs, so the sign is lost. A strict &gt; keeps the earliest point on ties. A null or
        /// empty list changes nothing, so ZValuePair stays null if no point was ever given.
        /// Example: [(1,-4)] then [(2,3),(5,-6)] end at (5, 6).
        /// </summary>
        public void UpdateMax(List<ZValuePair> originalList)
        {
            if (originalList != null)
            {
                for (int i = 0; i < originalList.Count; i++)
                {
                    if (ZValuePair == null)
                    {
                        ZValuePair = new ZValuePair(originalList[i].Z, System.Math.Abs(originalList[i].Value));
                    }
                    else
                    {
                        if (System.Math.Abs(originalList[i].Value) > ZValuePair.Value)
                        {
                            ZValuePair = new ZValuePair(originalList[i].Z, System.Math.Abs(originalList[i].Value));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sorts in descending order by calling the inner comparer with its arguments swapped.
    /// </summary>
    public sealed class ReverseComparer<T> : IComparer<T>
    {
        private readonly IComparer<T> inner;

        public ReverseComparer() : this(null) { }

        public ReverseComparer(IComparer<T> inner)
        {
            // With no inner comparer, Comparer<T>.Default is used.
            this.inner = inner ?? Comparer<T>.Default;
        }

        /// <summary>
        /// Explicit interface implementation, so Compare is reachable only through
        /// IComparer&lt;T&gt;, which is how SortedDictionary calls it.
        /// </summary>
        int IComparer<T>.Compare(T x, T y)
        {
            return inner.Compare(y, x);
        }
    }
}
