/*
 * Holds two running-maximum trees keyed by wall id and design assumption id, one for shear ratios
 * and one for moment ratios. Each root and wall node builds its dictionary on first use and
 * inserts an empty child for an unseen id. So GetByWall(w).GetByDesignAssumption(d).Update(x)
 * always reaches a stored leaf. Each leaf keeps the signed value with the largest absolute size
 * seen so far, starting from 0.
 */
using System;
using System.Collections.Generic;

namespace VerificationModule.Result
{
    public class SteelWorldRatioShearMaxByWallDesignAssumption
    {
        public double Value { get; set; }
        /// <summary>
        /// Starting at 0, Update(0.8) stores 0.8, Update(-1.1) stores -1.1, and Update(1.1) keeps
        /// -1.1, because only a strictly larger magnitude replaces; a NaN input never replaces, as
        /// the comparison is false.
        /// </summary>
        public void Update(double value)
        {
            if (Math.Abs(value) > Math.Abs(Value))
            {
                Value = value;
            }
        }
    }

    public class SteelWorldRatioShearMaxByWallElement
    {
        /// <summary>
        /// Null until the first lookup; each design assumption id maps to one leaf.
        /// </summary>
        Dictionary<int, SteelWorldRatioShearMaxByWallDesignAssumption> _dictionary;

        public SteelWorldRatioShearMaxByWallDesignAssumption GetByDesignAssumption(int designAssumptionId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, SteelWorldRatioShearMaxByWallDesignAssumption>();
            }
            if (!_dictionary.ContainsKey(designAssumptionId))
            {
                _dictionary.Add(designAssumptionId, new SteelWorldRatioShearMaxByWallDesignAssumption());
            }
            return _dictionary[designAssumptionId];
        }
    }

    public class SteelWorldRatioShearMax
    {


        Dictionary<int, SteelWorldRatioShearMaxByWallElement> _dictionary;

        /// <summary>
        /// Get-or-create by wall id; the returned node is stored, so later calls see earlier
        /// updates.
        /// </summary>
        public SteelWorldRatioShearMaxByWallElement GetByWall(int wallId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, SteelWorldRatioShearMaxByWallElement>();
            }
            if (!_dictionary.ContainsKey(wallId))
            {
                _dictionary.Add(wallId, new SteelWorldRatioShearMaxByWallElement());
            }
            return _dictionary[wallId];
        }

    }

    public class SteelWorldRatioMomentMax
    {

        Dictionary<int, SteelWorldRatioMomentMaxByWallElement> _dictionary;

        public SteelWorldRatioMomentMaxByWallElement GetByWall(int wallId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, SteelWorldRatioMomentMaxByWallElement>();
            }
            if (!_dictionary.ContainsKey(wallId))
            {
                _dictionary.Add(wallId, new SteelWorldRatioMomentMaxByWallElement());
            }
            return _dictionary[wallId];
        }

    }

    public class SteelWorldRatioMomentMaxByWallElement
    {
        Dictionary<int, SteelWorldRatioMomentMaxByWallElementDesignAssumption> _dictionary;

        public SteelWorldRatioMomentMaxByWallElementDesignAssumption GetByDesignAssumption(int designAssumptionId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, SteelWorldRatioMomentMaxByWallElementDesignAssumption>();
            }
            if (!_dictionary.ContainsKey(designAssumptionId))
            {
                _dictionary.Add(designAssumptionId, new SteelWorldRatioMomentMaxByWallElementDesignAssumption());
            }
            return _dictionary[designAssumptionId];
        }

    }

    public class SteelWorldRatioMomentMaxByWallElementDesignAssumption
    {
        public double Value { get; set; }
        /// <summary>
        /// Same signed largest-magnitude rule as the shear leaf; reading Value on an untouched leaf
        /// gives 0.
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
