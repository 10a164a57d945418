/*
 * Holds two running-maximum trees keyed by wall id, then design assumption id. One ends in moment
 * capacity leaves, and its wall nodes are also built by SteelWorldShearCapacityMax. The other ends
 * in span ratio leaves. Every level creates its dictionary on first access and adds an empty node
 * for an unseen id, so chained lookups return a stored instance that Update changes in place. Each
 * leaf keeps the signed value of largest absolute size, starting from 0.
 */
using System;
using System.Collections.Generic;

namespace VerificationModule.Result
{
    public class SteelWorldMomentCapacityMax
    {

        /// <summary>
        /// Null until the first GetByWall call.
        /// </summary>
        Dictionary<int, SteelWorldMomentCapacityMaxByWallElement> _dictionary;

        public SteelWorldMomentCapacityMaxByWallElement GetByWall(int wallId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, SteelWorldMomentCapacityMaxByWallElement>();
            }
            if (!_dictionary.ContainsKey(wallId))
            {
                _dictionary.Add(wallId, new SteelWorldMomentCapacityMaxByWallElement());
            }
            return _dictionary[wallId];
        }
    }

    public class SteelWorldMomentCapacityMaxByWallElement
    {
        Dictionary<int, SteelWorldMomentCapacityMaxByWallDesignAssumption> _dictionary;

        /// <summary>
        /// SteelWorldShearCapacityMax.GetByWall also returns this node type, so values written
        /// through either root land in instances of this class, though each root keeps its own
        /// dictionary.
        /// </summary>
        public SteelWorldMomentCapacityMaxByWallDesignAssumption GetByDesignAssumption(int designAssumptionId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, SteelWorldMomentCapacityMaxByWallDesignAssumption>();
            }
            if (!_dictionary.ContainsKey(designAssumptionId))
            {
                _dictionary.Add(designAssumptionId, new SteelWorldMomentCapacityMaxByWallDesignAssumption());
            }
            return _dictionary[designAssumptionId];
        }

    }

    public class SteelWorldMomentCapacityMaxByWallDesignAssumption
    {
        public double Value { get; set; }
        /// <summary>
        /// Signed largest-magnitude rule: from 0, Update(-2.5) stores -2.5, Update(2.5) keeps it
        /// because ties don't replace, and Update(-3) stores -3.
        /// </summary>
        public void Update(double value)
        {
            if (Math.Abs(value) > Math.Abs(Value))
            {
                Value = value;
            }
        }
    }

    public class SteelWorldSpanRatioMaxByWallElementDesignAssumption
    {
        public double Value { get; set; }
        /// <summary>
        /// Same rule for span ratios; a Value still at 0 also means no nonzero input was seen.
        /// </summary>
        public void Update(double value)
        {
            if (Math.Abs(value) > Math.Abs(Value))
            {
                Value = value;
            }
        }
    }

    public class SteelWorldSpanRatioMaxByWallElement
    {
        Dictionary<int, SteelWorldSpanRatioMaxByWallElementDesignAssumption> _dictionary;

        public SteelWorldSpanRatioMaxByWallElementDesignAssumption GetByDesignAssumption(int designAssumptionId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, SteelWorldSpanRatioMaxByWallElementDesignAssumption>();
            }
            if (!_dictionary.ContainsKey(designAssumptionId))
            {
                _dictionary.Add(designAssumptionId, new SteelWorldSpanRatioMaxByWallElementDesignAssumption());
            }
            return _dictionary[designAssumptionId];
        }
    }

    public class SteelWorldSpanRatioMax
    {


        Dictionary<int, SteelWorldSpanRatioMaxByWallElement> _dictionary;

        /// <summary>
        /// The root accessor is named GetByWallElement here and GetByWall on the capacity root;
        /// both create nodes on demand.
        /// </summary>
        public SteelWorldSpanRatioMaxByWallElement GetByWallElement(int wallId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, SteelWorldSpanRatioMaxByWallElement>();
            }
            if (!_dictionary.ContainsKey(wallId))
            {
                _dictionary.Add(wallId, new SteelWorldSpanRatioMaxByWallElement());
            }
            return _dictionary[wallId];
        }

    }

}
