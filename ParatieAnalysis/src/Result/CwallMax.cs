/*
 * Keeps, for each wall, design assumption and result type, the single Z/value pair with the
 * largest absolute value seen across any number of result lists. Each Get method creates its
 * dictionary and the requested entry on first use, so lookups with an unknown id return a new
 * empty entry instead of null or an exception. CwallMaxByWallDesignAssumptionType.UpdateMax does
 * the comparison.
 */
using ParatieAnalysis.Utils;
using System;
using System.Collections.Generic;

namespace ParatieAnalysis.Result
{
    public class CwallMax
    {
        private Dictionary<int, CwallMaxByWall> _dictionary; //Wall ID

        public CwallMaxByWall GetByWall(int wallId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, CwallMaxByWall>();
            }
            if (!_dictionary.ContainsKey(wallId))
            {
                _dictionary.Add(wallId, new CwallMaxByWall());
            }
            return _dictionary[wallId];
        }
    }

    public class CwallMaxByWall
    {
        private Dictionary<int, CwallMaxByWallDesignAssumption> _dictionary; //DesignAssumption

        public CwallMaxByWallDesignAssumption GetByDesignAssumption(int designAssumptionId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, CwallMaxByWallDesignAssumption>();
            }
            if (!_dictionary.ContainsKey(designAssumptionId))
            {
                _dictionary.Add(designAssumptionId, new CwallMaxByWallDesignAssumption());
            }
            return _dictionary[designAssumptionId];
        }
    }

    public class CwallMaxByWallDesignAssumption
    {
        private Dictionary<ResultType, CwallMaxByWallDesignAssumptionType> _dictionary; //Tipo

        public CwallMaxByWallDesignAssumptionType GetByType(ResultType type)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<ResultType, CwallMaxByWallDesignAssumptionType>();
            }
            if (!_dictionary.ContainsKey(type))
            {
                _dictionary.Add(type, new CwallMaxByWallDesignAssumptionType());
            }
            return _dictionary[type];
        }

    }

    public class CwallMaxByWallDesignAssumptionType
    {
        /// <summary>
        /// Null until the first non-empty list arrives, and again after Clear; its Value is stored
        /// as an absolute value.
        /// </summary>
        public ZValuePair ZValuePair { set; get; }

        public void Clear()
        {
            this.ZValuePair = null;
        }

        /// <summary>
        /// Scans the list in order and replaces the stored pair only on a strictly larger
        /// magnitude, so ties keep the earlier Z. Example: stored (-2, 4) and list {(-1, -6), (-3,
        /// 6)} give (-1, 6). A null or empty list leaves the stored pair unchanged.
        /// </summary>
        public void UpdateMax(List<ZValuePair> originalList)
        {
            if (originalList != null)
            {
                for (int i = 0; i < originalList.Count; i++)
                {
                    if (ZValuePair == null)
                    {
                        ZValuePair = new ZValuePair(originalList[i].Z, Math.Abs(originalList[i].Value));
                    }
                    else
                    {
                        if (Math.Abs(originalList[i].Value) > ZValuePair.Value)
                        {
                            ZValuePair = new ZValuePair(originalList[i].Z, Math.Abs(originalList[i].Value));
                        }
                    }
                }
            }
        }
    }
}
