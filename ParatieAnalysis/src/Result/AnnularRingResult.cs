/*
 * Stores one Output.Entry per annular ring element, reached through four nested lookups: wall,
 * design assumption, stage, then element. Each level's dictionary is created on the first Get
 * call, and any unseen id gets a new empty child. Writers can therefore chain
 * GetByWall(w).GetByDesignAssumption(d).GetByStage(s).GetByElement(e).Result without checks.
 * Readers walk the tree through Keys and Values, which read the dictionary directly, so IsNull
 * must be checked first at each level.
 */
using System.Collections.Generic;

namespace ParatieAnalysis.Result
{
    public class AnnularRingResult
    {
        private Dictionary<int, AnnularRingResultByWall> _dictionary;

        public AnnularRingResultByWall GetByWall(int wallId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, AnnularRingResultByWall>();
            }
            if (!_dictionary.ContainsKey(wallId))
            {
                _dictionary.Add(wallId, new AnnularRingResultByWall());
            }
            return _dictionary[wallId];
        }

        /// <summary>
        /// Returns true only until the first GetByWall call; after that it stays false, even if no
        /// Result was ever set below.
        /// </summary>
        public bool IsNull()
        {
            return _dictionary == null;
        }

        /// <summary>
        /// Throws NullReferenceException while IsNull is true; ids added by a bare lookup appear
        /// here as well.
        /// </summary>
        public Dictionary<int, AnnularRingResultByWall>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }

        public Dictionary<int, AnnularRingResultByWall>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }
    }

    public class AnnularRingResultByWall
    {
        private Dictionary<int, AnnularRingResultByWallDesignAssumption> _dictionary;

        /// <summary>
        /// Same create-on-miss lookup as GetByWall, one level down; ids are taken as given, with no
        /// range check.
        /// </summary>
        public AnnularRingResultByWallDesignAssumption GetByDesignAssumption(int designAssumptionId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, AnnularRingResultByWallDesignAssumption>();
            }
            if (!_dictionary.ContainsKey(designAssumptionId))
            {
                _dictionary.Add(designAssumptionId, new AnnularRingResultByWallDesignAssumption());
            }
            return _dictionary[designAssumptionId];
        }

        /// <summary>
        /// True until the first GetByDesignAssumption call on this wall.
        /// </summary>
        public bool IsNull()
        {
            return _dictionary == null;
        }

        /// <summary>
        /// Throws NullReferenceException while IsNull is true.
        /// </summary>
        public Dictionary<int, AnnularRingResultByWallDesignAssumption>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }

        public Dictionary<int, AnnularRingResultByWallDesignAssumption>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }
    }

    public class AnnularRingResultByWallDesignAssumption
    {
        private Dictionary<int, AnnularRingResultByWallDesignAssumptionStage> _dictionary;

        /// <summary>
        /// An unknown stage id gets a new empty holder, so reading through here also adds the key.
        /// </summary>
        public AnnularRingResultByWallDesignAssumptionStage GetByStage(int stageId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, AnnularRingResultByWallDesignAssumptionStage>();
            }
            if (!_dictionary.ContainsKey(stageId))
            {
                _dictionary.Add(stageId, new AnnularRingResultByWallDesignAssumptionStage());
            }
            return _dictionary[stageId];
        }

        /// <summary>
        /// True until the first GetByStage call on this design assumption.
        /// </summary>
        public bool IsNull()
        {
            return _dictionary == null;
        }

        public Dictionary<int, AnnularRingResultByWallDesignAssumptionStage>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }

        public Dictionary<int, AnnularRingResultByWallDesignAssumptionStage>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }
    }

    public class AnnularRingResultByWallDesignAssumptionStage
    {
        private Dictionary<int, AnnularRingResultByWallDesignAssumptionStageElement> _dictionary;

        /// <summary>
        /// Returns the leaf holder, whose Result stays null until a caller sets it. Readers going
        /// through Values can therefore meet elements with a null Result.
        /// </summary>
        public AnnularRingResultByWallDesignAssumptionStageElement GetByElement(int elementId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, AnnularRingResultByWallDesignAssumptionStageElement>();
            }
            if (!_dictionary.ContainsKey(elementId))
            {
                _dictionary.Add(elementId, new AnnularRingResultByWallDesignAssumptionStageElement());
            }
            return _dictionary[elementId];
        }

        /// <summary>
        /// True until the first GetByElement call on this stage.
        /// </summary>
        public bool IsNull()
        {
            return _dictionary == null;
        }

        /// <summary>
        /// Throws NullReferenceException while IsNull is true.
        /// </summary>
        public Dictionary<int, AnnularRingResultByWallDesignAssumptionStageElement>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }

        public Dictionary<int, AnnularRingResultByWallDesignAssumptionStageElement>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }
    }

    /// <summary>
    /// Leaf of the tree: the entry for one element at one stage of one design assumption on one
    /// wall.
    /// </summary>
    public class AnnularRingResultByWallDesignAssumptionStageElement
    {
        public Output.Entry Result { get; set; }
    }
}
