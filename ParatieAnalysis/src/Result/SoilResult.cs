/*
 * Stores raw soil results in a tree of dictionaries built on demand. SoilResult maps a wall id to
 * SoilResultByWall, which maps a design assumption id onward.
 * SoilResultByWallDesignAssumptionStage maps a Side to a holder that maps a ResultType to the
 * leaf, and the leaf keeps numeric and string Z/value lists. Each GetBy call inserts a missing
 * node, so a lookup used only to read also adds empty entries.
 */
using System.Collections.Generic;

namespace ParatieAnalysis.Result
{
    public class SoilResultByWallDesignAssumptionStageSideType
    {
        /// <summary>
        /// Both leaf lists start null. Nothing in these classes creates them, so callers assign
        /// them and readers must allow for null.
        /// </summary>
        public List<ZValuePair> ZValuePairList { get; set; }
        public List<ZValueStringPair> ZValueStringPairList { get; set; }
    }

    public class SoilResultByWallDesignAssumptionStageSide
    {
        private Dictionary<ResultType, SoilResultByWallDesignAssumptionStageSideType> _dictionary;

        /// <summary>
        /// Repeated calls with the same type return the same instance, so callers can fill it in
        /// place.
        /// </summary>
        public SoilResultByWallDesignAssumptionStageSideType GetByType(ResultType type)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<ResultType, SoilResultByWallDesignAssumptionStageSideType>();
            }
            if (!_dictionary.ContainsKey(type))
            {
                _dictionary.Add(type, new SoilResultByWallDesignAssumptionStageSideType());
            }
            return _dictionary[type];
        }
    }

    public class SoilResultByWallDesignAssumptionStage
    {
        private Dictionary<Side, SoilResultByWallDesignAssumptionStageSide> _dictionary;

        /// <summary>
        /// Each side gets its own type map, created the first time that side is requested.
        /// </summary>
        public SoilResultByWallDesignAssumptionStageSide GetBySide(Side side)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<Side, SoilResultByWallDesignAssumptionStageSide>();
            }
            if (!_dictionary.ContainsKey(side))
            {
                _dictionary.Add(side, new SoilResultByWallDesignAssumptionStageSide());
            }
            return _dictionary[side];
        }
    }

    public class SoilResultByWall
    {
        private Dictionary<int, SoilResultByWallDesignAssumption> _dictionary;

        /// <summary>
        /// Design assumptions are keyed by integer id, and an unseen id gets an empty holder.
        /// </summary>
        public SoilResultByWallDesignAssumption GetByDesignAssumption(int designAssumptionId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, SoilResultByWallDesignAssumption>();
            }
            if (!_dictionary.ContainsKey(designAssumptionId))
            {
                _dictionary.Add(designAssumptionId, new SoilResultByWallDesignAssumption());
            }
            return _dictionary[designAssumptionId];
        }
    }

    public class SoilResult
    {
        private Dictionary<int, SoilResultByWall> _dictionary;

        /// <summary>
        /// Top-level lookup: an unseen wall id inserts an empty SoilResultByWall before returning
        /// it.
        /// </summary>
        public SoilResultByWall GetByWall(int wallId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, SoilResultByWall>();
            }
            if (!_dictionary.ContainsKey(wallId))
            {
                _dictionary.Add(wallId, new SoilResultByWall());
            }
            return _dictionary[wallId];
        }
    }
}
