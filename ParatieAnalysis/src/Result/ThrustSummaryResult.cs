/*
 * Map from wall id to a per-wall thrust summary, created on demand; GetByWall inserts an empty
 * summary for an unseen id. IsNull reports whether any wall has been requested yet. Callers must
 * check it before Keys or Values, which read the dictionary directly and throw
 * NullReferenceException until the first GetByWall call.
 */
using System.Collections.Generic;

namespace ParatieAnalysis.Result
{
    public class ThrustSummaryResult
    {
        private Dictionary<int, ThrustSummaryResultByWall> _dictionary;

        public ThrustSummaryResultByWall GetByWall(int wallId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, ThrustSummaryResultByWall>();
            }
            if (!_dictionary.ContainsKey(wallId))
            {
                _dictionary.Add(wallId, new ThrustSummaryResultByWall());
            }
            return _dictionary[wallId];
        }

        /// <summary>
        /// True only before the first GetByWall call, because the dictionary is never cleared or
        /// reset to null.
        /// </summary>
        public bool IsNull()
        {
            return _dictionary == null;
        }

        public Dictionary<int, ThrustSummaryResultByWall>.KeyCollection Keys
        {
            get => _dictionary.Keys;
        }

        public Dictionary<int, ThrustSummaryResultByWall>.ValueCollection Values
        {
            get => _dictionary.Values;
        }
    }
}
