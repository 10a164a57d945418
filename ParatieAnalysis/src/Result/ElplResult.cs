/*
 * Stores element results as a four-level lookup of wall, design assumption, stage and element,
 * where each leaf holds one output entry. Every Get method lazily creates its dictionary and the
 * requested child and returns the same child on later calls, so navigating to a leaf creates the
 * whole path. Each level's IsNull is true until its own Get method is first called. Keys and
 * Values read the dictionary directly and throw while it is null, so callers test IsNull first.
 */
using System.Collections.Generic;

namespace ParatieAnalysis.Result
{
    public class ElplResult
    {
        private Dictionary<int, ElplResultByWall> _dictionary; //Wall

        public ElplResultByWall GetByWall(int wallId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, ElplResultByWall>();
            }
            if (!_dictionary.ContainsKey(wallId))
            {
                _dictionary.Add(wallId, new ElplResultByWall());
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

        /// <summary>
        /// Live dictionary view: calling GetByWall with a new id while enumerating it invalidates
        /// the enumerator.
        /// </summary>
        public Dictionary<int, ElplResultByWall>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }
        public Dictionary<int, ElplResultByWall>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }

    }

    public class ElplResultByWall
    {
        private Dictionary<int, ElplResultByWallDesignAssumption> _dictionary; //DesignAssumption

        public ElplResultByWallDesignAssumption GetByDesignAssumption(int designAssumptionId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, ElplResultByWallDesignAssumption>();
            }
            if (!_dictionary.ContainsKey(designAssumptionId))
            {
                _dictionary.Add(designAssumptionId, new ElplResultByWallDesignAssumption());
            }
            return _dictionary[designAssumptionId];
        }

        /// <summary>
        /// A wall created through ElplResult.GetByWall starts with this true, since its dictionary
        /// is made only on its own first GetByDesignAssumption call.
        /// </summary>
        public bool IsNull()
        {
            return _dictionary == null;
        }

        public Dictionary<int, ElplResultByWallDesignAssumption>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }
        public Dictionary<int, ElplResultByWallDesignAssumption>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }

    }

    public class ElplResultByWallDesignAssumption
    {
        private Dictionary<int, ElplResultByWallDesignAssumptionStage> _dictionary; //Stage

        /// <summary>
        /// Ids are plain keys, so any int, including 0 or a negative value, gets its own stage on
        /// first request.
        /// </summary>
        public ElplResultByWallDesignAssumptionStage GetByStage(int stageId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, ElplResultByWallDesignAssumptionStage>();
            }
            if (!_dictionary.ContainsKey(stageId))
            {
                _dictionary.Add(stageId, new ElplResultByWallDesignAssumptionStage());
            }
            return _dictionary[stageId];
        }

        public bool IsNull()
        {
            return _dictionary == null;
        }

        public Dictionary<int, ElplResultByWallDesignAssumptionStage>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }
        public Dictionary<int, ElplResultByWallDesignAssumptionStage>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }
    }

    public class ElplResultByWallDesignAssumptionStage
    {
        private Dictionary<int, ElplResultByWallDesignAssumptionStageElement> _dictionary; //Element

        /// <summary>
        /// Repeated calls with the same element id return the same leaf, so assigning Result again
        /// overwrites the earlier entry.
        /// </summary>
        public ElplResultByWallDesignAssumptionStageElement GetByElement(int elementId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, ElplResultByWallDesignAssumptionStageElement>();
            }
            if (!_dictionary.ContainsKey(elementId))
            {
                _dictionary.Add(elementId, new ElplResultByWallDesignAssumptionStageElement());
            }
            return _dictionary[elementId];
        }

        public bool IsNull()
        {
            return _dictionary == null;
        }

        public Dictionary<int, ElplResultByWallDesignAssumptionStageElement>.KeyCollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }
        public Dictionary<int, ElplResultByWallDesignAssumptionStageElement>.ValueCollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }
    }

    public class ElplResultByWallDesignAssumptionStageElement
    {
        /// <summary>
        /// Null until a caller assigns it; GetByElement creates the leaf without filling it.
        /// </summary>
        public Output.Entry Result { set; get; }
    }
}
