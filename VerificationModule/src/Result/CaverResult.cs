/*
 * Keeps result trees keyed by integer ids: wall element, then design assumption, then stage,
 * ending in a list of z-positioned element results. Each level is a get-or-create accessor over a
 * lazily built dictionary. Beside them sit running maxima for moment and shear capacity per wall
 * and design assumption, which keep the signed value of largest magnitude. There is also a running
 * maximum of stirrup area per design assumption and section name, which can be walked by position.
 * Accessors return the stored instance, so callers mutate results in place; leaf lists and values
 * start as null or zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VerificationModule.Result
{
    public class CaverResult
    {
        /// <summary>
        /// Null until the first lookup; each wall id maps to one node for the object's lifetime.
        /// </summary>
        Dictionary<int, CaverResultByWallElement>? dictionary;
        /// <summary>
        /// An unknown id adds an empty node and returns it, so this never returns null and repeated
        /// calls with the same id return the same instance.
        /// </summary>
        public CaverResultByWallElement GetByWallElement(int wallElementId)
        {
            if (dictionary == null)
            {
                dictionary = new Dictionary<int, CaverResultByWallElement>();
            }
            if (!dictionary.ContainsKey(wallElementId))
            {
                dictionary.Add(wallElementId, new CaverResultByWallElement());
            }
            return dictionary[wallElementId];
        }
    }

    public class CaverResultByWallElement
    {
        Dictionary<int, CaverResultByWallElementDesignAssumption>? dictionary;

        /// <summary>
        /// Same get-or-create pattern one level down, for a design assumption id under the chosen
        /// wall element.
        /// </summary>
        public CaverResultByWallElementDesignAssumption GetByDesignAssumption(int designAssumptionId)
        {
            if (dictionary == null)
            {
                dictionary = new Dictionary<int, CaverResultByWallElementDesignAssumption>();
            }
            if (!dictionary.ContainsKey(designAssumptionId))
            {
                dictionary.Add(designAssumptionId, new CaverResultByWallElementDesignAssumption());
            }
            return dictionary[designAssumptionId];
        }

    }

    public class CaverResultByWallElementDesignAssumption
    {
        Dictionary<int, CaverResultByWallElementDesignAssumptionStage>? dictionary;

        /// <summary>
        /// A newly created stage starts with Result null, so the caller must assign a list before
        /// adding pairs.
        /// </summary>
        public CaverResultByWallElementDesignAssumptionStage GetByStage(int stageId)
        {
            if (dictionary == null)
            {
                dictionary = new Dictionary<int, CaverResultByWallElementDesignAssumptionStage>();
            }
            if (!dictionary.ContainsKey(stageId))
            {
                dictionary.Add(stageId, new CaverResultByWallElementDesignAssumptionStage());
            }
            return dictionary[stageId];
        }

        /// <summary>
        /// Builds a new list that holds references to the stored stage objects, or returns null
        /// when GetByStage has never run; the order follows dictionary enumeration, which is not
        /// guaranteed to follow stage ids.
        /// </summary>
        public List<CaverResultByWallElementDesignAssumptionStage> GetByAllStage()
        {

            if (dictionary == null)
            {
                return null;
            }
            return new List<CaverResultByWallElementDesignAssumptionStage>(dictionary.Values);
        }

    }

    public class CaverResultByWallElementDesignAssumptionStage
    {
        /// <summary>
        /// Each entry pairs a z value with one element result; null until assigned.
        /// </summary>
        public List<ZValueCaverPair> Result { get; set; }
    }

    /// <summary>
    /// One checked element at a position: identifiers and text labels plus an optional shear ratio
    /// list, capacity and moment ratio, any of which may be null.
    /// </summary>
    public class CaverResultByWallElementDesignAssumptionStageElement
    {
        public int ElementIndex { get; set; }
        public float Number { get; set; }
        public float Position { get; set; }
        public string? ReinforcementName { get; set; }
        public string? Type { get; set; }
        public float LoadCaseNumber { get; set; }
        public string? Check { get; set; }
        public List<CaverRatioShear>? RatioShearList { get; set; }
        public CaverCapacity? Capacity { get; set; }
        public CaverRatioMoment? RatioMoment { get; set; }
    }

    public class CaverMomentCapacityMax
    {

        Dictionary<int, CaverMomentCapacityMaxByWallElement> _dictionary;

        /// <summary>
        /// Get-or-create by wall id; chain GetByDesignAssumption and then Update to record a
        /// candidate value.
        /// </summary>
        public CaverMomentCapacityMaxByWallElement GetByWall(int wallId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, CaverMomentCapacityMaxByWallElement>();
            }
            if (!_dictionary.ContainsKey(wallId))
            {
                _dictionary.Add(wallId, new CaverMomentCapacityMaxByWallElement());
            }
            return _dictionary[wallId];
        }

    }

    public class CaverMomentCapacityMaxByWallElement
    {
        Dictionary<int, CaverMomentCapacityMaxByWallElementDesignAssumption> _dictionary;

        public CaverMomentCapacityMaxByWallElementDesignAssumption GetByDesignAssumption(int designAssumptionId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, CaverMomentCapacityMaxByWallElementDesignAssumption>();
            }
            if (!_dictionary.ContainsKey(designAssumptionId))
            {
                _dictionary.Add(designAssumptionId, new CaverMomentCapacityMaxByWallElementDesignAssumption());
            }
            return _dictionary[designAssumptionId];
        }
    }

    public class CaverMomentCapacityMaxByWallElementDesignAssumption
    {
        public double Value { get; set; }
        /// <summary>
        /// Keeps the signed value with the largest absolute size. Starting at 0, Update(-5) sets
        /// -5, Update(3) leaves -5 and Update(7) sets 7. A tie in magnitude keeps the earlier
        /// value, and NaN is never stored because the comparison is false.
        /// </summary>
        public void Update(double value)
        {
            if (Math.Abs(value) > Math.Abs(Value))
            {
                Value = value;
            }
        }
    }

    public class CaverShearCapacityMax
    {

        Dictionary<int, CaverShearCapacityMaxByWallElement> _dictionary;

        public CaverShearCapacityMaxByWallElement GetByWall(int wallId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, CaverShearCapacityMaxByWallElement>();
            }
            if (!_dictionary.ContainsKey(wallId))
            {
                _dictionary.Add(wallId, new CaverShearCapacityMaxByWallElement());
            }
            return _dictionary[wallId];
        }

    }

    public class CaverShearCapacityMaxByWallElement
    {
        Dictionary<int, CaverShearCapacityMaxByWallElementDesignAssumption> _dictionary;

        public CaverShearCapacityMaxByWallElementDesignAssumption GetByDesignAssumption(int designAssumptionId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, CaverShearCapacityMaxByWallElementDesignAssumption>();
            }
            if (!_dictionary.ContainsKey(designAssumptionId))
            {
                _dictionary.Add(designAssumptionId, new CaverShearCapacityMaxByWallElementDesignAssumption());
            }
            return _dictionary[designAssumptionId];
        }
    }

    public class CaverShearCapacityMaxByWallElementDesignAssumption
    {
        public double Value { get; set; }
        /// <summary>
        /// Same signed largest-magnitude rule as the moment maximum: 2, then -4, then 4 leaves -4,
        /// because an equal magnitude does not replace.
        /// </summary>
        public void Update(double value)
        {
            if (Math.Abs(value) > Math.Abs(Value))
            {
                Value = value;
            }
        }
    }

    public class CaverStirrupsAreaBySection
    {
        public double Value { get; set; }

        /// <summary>
        /// Compares signed values, unlike the capacity maxima, so from the initial 0 negative
        /// inputs are never stored: 1.2, then -3, then 0.8 leaves 1.2.
        /// </summary>
        public void Update(double value)
        {
            if (value > Value)
            {
                Value = value;
            }
        }
    }

    public class CaverStirrupsAreaMax
    {

        /// <summary>
        /// Maps a design assumption id to per-section maxima; it stays null until the first
        /// GetByDesignAssumption, and Count reports 0 in that state.
        /// </summary>
        Dictionary<int, CaverStirrupsAreaByDesignAssumption> _dictionary;

        public CaverStirrupsAreaByDesignAssumption GetByDesignAssumption(int id)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, CaverStirrupsAreaByDesignAssumption>();
            }
            if (!_dictionary.ContainsKey(id))
            {
                _dictionary.Add(id, new CaverStirrupsAreaByDesignAssumption());
            }
            return _dictionary[id];
        }

        public int Count
        {
            get
            {
                if (_dictionary == null)
                {
                    return 0;
                }
                return _dictionary.Count;
            }
        }

        /// <summary>
        /// Pairs with Count: indexes 0 to Count - 1 return entries in dictionary enumeration order,
        /// and other indexes throw IndexOutOfRangeException; ElementAt walks from the start on each
        /// call.
        /// </summary>
        public KeyValuePair<int, CaverStirrupsAreaByDesignAssumption> this[int index]
        {
            get
            {
                if (index < 0 || index >= _dictionary.Count)
                {
                    throw new IndexOutOfRangeException("Index out of range");
                }
                return _dictionary.ElementAt(index);
            }
        }
    }

    public class CaverStirrupsAreaByDesignAssumption
    {
        /// <summary>
        /// Maps a section name to its running maximum; keys are matched case-sensitively.
        /// </summary>
        Dictionary<string, CaverStirrupsAreaBySection> _dictionary;

        /// <summary>
        /// Get-or-create; a new section starts at Value 0, so only positive areas are ever stored
        /// through Update.
        /// </summary>
        public CaverStirrupsAreaBySection GetBySection(string name)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<string, CaverStirrupsAreaBySection>();
            }
            if (!_dictionary.ContainsKey(name))
            {
                _dictionary.Add(name, new CaverStirrupsAreaBySection());
            }
            return _dictionary[name];
        }
        public int Count
        {
            get
            {
                if (_dictionary == null)
                {
                    return 0;
                }
                return _dictionary.Count;
            }
        }
        /// <summary>
        /// Returns the name and the current area as a value pair rather than the updatable object,
        /// so later Update calls don't change a pair already returned.
        /// </summary>
        public KeyValuePair<string, double> this[int index]
        {
            get
            {
                if (index < 0 || index >= _dictionary.Count)
                {
                    throw new IndexOutOfRangeException("Index out of range");
                }
                var i = _dictionary.ElementAt(index);
                return new KeyValuePair<string, double>(i.Key, i.Value.Value);
            }
        }

        /// <summary>
        /// Unlike GetBySection, this never creates an entry: a null or empty name throws
        /// IndexOutOfRangeException, and an unknown name throws the dictionary's
        /// KeyNotFoundException.
        /// </summary>
        public CaverStirrupsAreaBySection this[string name]
        {
            get
            {
                if (name == null || name == string.Empty)
                {
                    throw new IndexOutOfRangeException("Index out of range");
                }
                return _dictionary[name];
            }
        }
    }
}
