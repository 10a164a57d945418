/*
 * Stores raw wall results as a four-level lookup of wall element, design assumption, stage and
 * result type, ending in a list of Z/value pairs. Every Get method creates its level's dictionary
 * and the requested child on first use, and returns that same child on later calls, so callers
 * fill the tree just by navigating to it. Keys and Values read the dictionary directly and throw a
 * NullReferenceException on any level whose Get method has not yet been called. Only CwallResult
 * offers IsNull to test for that.
 */
using ParatieAnalysis.Utils;
using System;
using System.Collections.Generic;

namespace ParatieAnalysis.Result
{
    public class CwallResultByWallElementDesignAssumptionStageType
    {
        /// <summary>
        /// Starts null; a newly created leaf has no list until a caller assigns one.
        /// </summary>
        public List<ZValuePair> ZValuePairList { set; get; }
    }

    public class CwallResultByWallElementDesignAssumptionStage
    {
        private Dictionary<ResultType, CwallResultByWallElementDesignAssumptionStageType> _dictionary; //Type

        public CwallResultByWallElementDesignAssumptionStageType GetByType(ResultType type)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<ResultType, CwallResultByWallElementDesignAssumptionStageType>();
            }

            if (!_dictionary.ContainsKey(type))
            {
                _dictionary.Add(type, new CwallResultByWallElementDesignAssumptionStageType());
            }

            return _dictionary[type];
        }

        /// <summary>
        /// Throws while GetByType has never been called on this stage, because the dictionary is
        /// still null.
        /// </summary>
        public Dictionary<ResultType, CwallResultByWallElementDesignAssumptionStageType>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }
        public Dictionary<ResultType, CwallResultByWallElementDesignAssumptionStageType>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }
    }

    public class CwallResultByWallElementDesignAssumption
    {
        private Dictionary<int, CwallResultByWallElementDesignAssumptionStage> _dictionary; //Stage

        public CwallResultByWallElementDesignAssumptionStage GetByStage(int stageId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, CwallResultByWallElementDesignAssumptionStage>();
            }
            if (!_dictionary.ContainsKey(stageId))
            {
                _dictionary.Add(stageId, new CwallResultByWallElementDesignAssumptionStage());
            }
            return _dictionary[stageId];
        }

        public Dictionary<int, CwallResultByWallElementDesignAssumptionStage>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }
        public Dictionary<int, CwallResultByWallElementDesignAssumptionStage>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }

    }

    public class CwallResultByWallElement
    {
        private Dictionary<int, CwallResultByWallElementDesignAssumption> _dictionary; //DesignAssumption

        public CwallResultByWallElementDesignAssumption GetByDesignAssumption(int designAssumptionId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, CwallResultByWallElementDesignAssumption>();
            }
            if (!_dictionary.ContainsKey(designAssumptionId))
            {
                _dictionary.Add(designAssumptionId, new CwallResultByWallElementDesignAssumption());
            }
            return _dictionary[designAssumptionId];
        }

        public Dictionary<int, CwallResultByWallElementDesignAssumption>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }
        public Dictionary<int, CwallResultByWallElementDesignAssumption>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }
    }

    /// <summary>
    /// Root of the tree; a new instance holds nothing until GetByWallElement is called.
    /// </summary>
    public class CwallResult
    {
        private Dictionary<int, CwallResultByWallElement> _dictionary; //Wall Element

        public CwallResultByWallElement GetByWallElement(int wallElementId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, CwallResultByWallElement>();
            }
            if (!_dictionary.ContainsKey(wallElementId))
            {
                _dictionary.Add(wallElementId, new CwallResultByWallElement());
            }
            return _dictionary[wallElementId];
        }

        /// <summary>
        /// True until the first GetByWallElement call; callers check it before reading Keys or
        /// Values, which throw while the dictionary is null.
        /// </summary>
        public bool IsNull()
        {
            return _dictionary == null;
        }
        /// <summary>
        /// Live dictionary view: calling GetByWallElement with a new id while enumerating Keys or
        /// Values invalidates the enumerator.
        /// </summary>
        public Dictionary<int, CwallResultByWallElement>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }
        public Dictionary<int, CwallResultByWallElement>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }
    }
}
