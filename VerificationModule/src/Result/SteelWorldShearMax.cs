/*
 * Holds a wall-keyed get-or-create tree whose nodes are SteelWorldMomentCapacityMaxByWallElement
 * instances, so lookups end in SteelWorldMomentCapacityMaxByWallDesignAssumption leaves. A second
 * wall-level class maps design assumption ids to that same leaf type. A separate leaf class keeps
 * the signed value of largest magnitude from its Update calls.
 */
using System;
using System.Collections.Generic;

namespace VerificationModule.Result
{
    public class SteelWorldShearCapacityMax
    {

        /// <summary>
        /// Values are the moment-side wall nodes declared with the span types, not
        /// SteelWorldShearCapacityMaxByWallElement.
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

    public class SteelWorldShearCapacityMaxByWallElement
    {
        Dictionary<int, SteelWorldMomentCapacityMaxByWallDesignAssumption> _dictionary;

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

    public class SteelWorldShearCapacityMaxByWallElementDesignAssumption
    {
        public double Value { get; set; }
        /// <summary>
        /// Replaces Value only when the new magnitude is strictly larger: from 0, the inputs 3, -6,
        /// 6 leave -6.
        /// </summary>
        public void Update(double value)
        {
            if (Math.Abs(value) > Math.Abs(Value))
            {
                Value = value;
            }
        }
    }
}
