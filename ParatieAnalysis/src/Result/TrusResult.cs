/*
 * Stores truss results as a four-level lookup of wall, design assumption, stage and element, where
 * each leaf holds one output entry. Every Get method lazily creates its dictionary and the
 * requested child and returns that same child on later calls, so reaching a leaf creates the whole
 * path. Each level's IsNull stays true until its own Get method is first called. Keys and Values
 * read the dictionary directly and throw while it is null, so callers test IsNull first.
 */
using ParatieAnalysis.Utils;
using System.Collections.Generic;

namespace ParatieAnalysis.Result
{
    public class TrusResult
    {
        private Dictionary<int, TrusResultByWall> _dictionary; //Wall

        public TrusResultByWall GetByWall(int wallId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, TrusResultByWall>();
            }
            if (!_dictionary.ContainsKey(wallId))
            {
                _dictionary.Add(wallId, new TrusResultByWall());
            }
            return _dictionary[wallId];
        }

        /// <summary>
        /// True only before the first GetByWall call; after that it stays false, because nothing
        /// here removes entries or resets the dictionary.
        /// </summary>
        public bool IsNull()
        {
            return _dictionary == null;
        }

        public Dictionary<int, TrusResultByWall>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }
        public Dictionary<int, TrusResultByWall>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }

    }

    public class TrusResultByWall
    {
        private Dictionary<int, TrusResultByWallDesignAssumption> _dictionary; //DesignAssumption

        public TrusResultByWallDesignAssumption GetByDesignAssumption(int designAssumptionId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, TrusResultByWallDesignAssumption>();
            }
            if (!_dictionary.ContainsKey(designAssumptionId))
            {
                _dictionary.Add(designAssumptionId, new TrusResultByWallDesignAssumption());
            }
            return _dictionary[designAssumptionId];
        }

        /// <summary>
        /// A wall created through TrusResult.GetByWall starts with this true, since its dictionary
        /// is made only on its own first GetByDesignAssumption call.
        /// </summary>
        public bool IsNull()
        {
            return _dictionary == null;
        }

        public Dictionary<int, TrusResultByWallDesignAssumption>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }

        /// <summary>
        /// Live dictionary view: calling a Get method with a new id while enumerating it
        /// invalidates the enumerator.
        /// </summary>
        public Dictionary<int, TrusResultByWallDesignAssumption>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }

    }

    public class TrusResultByWallDesignAssumption
    {
        private Dictionary<int, TrusResultByWallDesignAssumptionStage> _dictionary; //Stage

        /// <summary>
        /// Ids are plain keys, so any int, including 0 or a negative value, gets its own stage on
        /// first request.
        /// </summary>
        public TrusResultByWallDesignAssumptionStage GetByStage(int stageId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, TrusResultByWallDesignAssumptionStage>();
            }
            if (!_dictionary.ContainsKey(stageId))
            {
                _dictionary.Add(stageId, new TrusResultByWallDesignAssumptionStage());
            }
            return _dictionary[stageId];
        }

        public bool IsNull()
        {
            return _dictionary == null;
        }

        public Dictionary<int, TrusResultByWallDesignAssumptionStage>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }

        public Dictionary<int, TrusResultByWallDesignAssumptionStage>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }

    }

    public class TrusResultByWallDesignAssumptionStage
    {
        private Dictionary<int, TrusResultByWallDesignAssumptionStageElement> _dictionary; //Element

        /// <summary>
        /// Repeated calls with the same element id return the same leaf, so assigning Result again
        /// overwrites the earlier entry.
        /// </summary>
        public TrusResultByWallDesignAssumptionStageElement GetByElement(int elementId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, TrusResultByWallDesignAssumptionStageElement>();
            }
            if (!_dictionary.ContainsKey(elementId))
            {
                _dictionary.Add(elementId, new TrusResultByWallDesignAssumptionStageElement());
            }
            return _dictionary[elementId];
        }

        public bool IsNull()
        {
            return _dictionary == null;
        }

        public Dictionary<int, TrusResultByWallDesignAssumptionStageElement>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }
        public Dictionary<int, TrusResultByWallDesignAssumptionStageElement>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }

    }

    public class TrusResultByWallDesignAssumptionStageElement
    {
        /// <summary>
        /// Null until a caller assigns it; GetByElement creates the leaf without filling it.
        /// </summary>
        public Output.Entry Result { set; get; }
    }

}
