/*
 * Stores one Output.Entry per element, reached through four nested lookups: wall, design
 * assumption, stage, then element. Every Get method creates its dictionary on first use and adds
 * an empty child for any unseen id, so a chain of lookups never returns null. Readers enumerate
 * through Keys and Values, which read the dictionary directly. They must check IsNull first at
 * each level, because before the first Get call those properties throw NullReferenceException.
 */
using System.Collections.Generic;

namespace ParatieAnalysis.Result
{
    public class CelaResult
    {
        private Dictionary<int, CelaResultByWall> _dictionary;

        public CelaResultByWall GetByWall(int wallId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, CelaResultByWall>();
            }
            if (!_dictionary.ContainsKey(wallId))
            {
                _dictionary.Add(wallId, new CelaResultByWall());
            }
            return _dictionary[wallId];
        }

        /// <summary>
        /// True only until the first GetByWall call, even if no Result is ever set below.
        /// </summary>
        public bool IsNull()
        {
            return _dictionary == null;
        }

        /// <summary>
        /// Throws NullReferenceException while IsNull is true; ids added by a bare lookup are
        /// listed too.
        /// </summary>
        public Dictionary<int, CelaResultByWall>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }

        public Dictionary<int, CelaResultByWall>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }
    }

    public class CelaResultByWall
    {
        private Dictionary<int, CelaResultByWallDesignAssumption> _dictionary;

        /// <summary>
        /// Same create-on-miss lookup one level down; any int is accepted as an id.
        /// </summary>
        public CelaResultByWallDesignAssumption GetByDesignAssumption(int designAssumptionId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, CelaResultByWallDesignAssumption>();
            }
            if (!_dictionary.ContainsKey(designAssumptionId))
            {
                _dictionary.Add(designAssumptionId, new CelaResultByWallDesignAssumption());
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

        public Dictionary<int, CelaResultByWallDesignAssumption>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }

        public Dictionary<int, CelaResultByWallDesignAssumption>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }
    }

    public class CelaResultByWallDesignAssumption
    {
        private Dictionary<int, CelaResultByWallDesignAssumptionStage> _dictionary;

        /// <summary>
        /// An unseen stage id gets a new empty holder, so reading through here also adds the key.
        /// </summary>
        public CelaResultByWallDesignAssumptionStage GetByStage(int stageId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, CelaResultByWallDesignAssumptionStage>();
            }
            if (!_dictionary.ContainsKey(stageId))
            {
                _dictionary.Add(stageId, new CelaResultByWallDesignAssumptionStage());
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

        public Dictionary<int, CelaResultByWallDesignAssumptionStage>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }

        public Dictionary<int, CelaResultByWallDesignAssumptionStage>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }
    }

    public class CelaResultByWallDesignAssumptionStage
    {
        private Dictionary<int, CelaResultByWallDesignAssumptionStageElement> _dictionary;

        /// <summary>
        /// Returns the leaf holder, whose Result stays null until set, so readers going through
        /// Values can meet a null Result.
        /// </summary>
        public CelaResultByWallDesignAssumptionStageElement GetByElement(int elementId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, CelaResultByWallDesignAssumptionStageElement>();
            }
            if (!_dictionary.ContainsKey(elementId))
            {
                _dictionary.Add(elementId, new CelaResultByWallDesignAssumptionStageElement());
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

        public Dictionary<int, CelaResultByWallDesignAssumptionStageElement>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }

        public Dictionary<int, CelaResultByWallDesignAssumptionStageElement>.ValueCollection Values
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
    public class CelaResultByWallDesignAssumptionStageElement
    {
        public Output.Entry Result { get; set; }
    }
}
