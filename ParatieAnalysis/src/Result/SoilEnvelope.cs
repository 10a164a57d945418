/*
 * Builds envelopes of soil results along the wall, nested by wall id, then ResultType, then Side.
 * Each level creates its child on first lookup, so the GetBy methods never return null. At side
 * level, UpdateEnvelope merges each new Z/value list into a running list and keeps the larger
 * value for each Z. At type level, EnvelopeMax tracks the single point of largest absolute value
 * across every list passed to GetBySide or UpdateMax. Clear resets a side so the next update
 * starts from a fresh copy.
 */
using System.Collections.Generic;

namespace ParatieAnalysis.Result
{
    public class SoilEnvelopeByWallTypeSide
    {
        public List<ZValuePair> EnvelopeList { get; set; }

        public void Clear()
        {
            EnvelopeList = null;
        }

        /// <summary>
        /// The comparison is signed, so a more negative value never replaces a stored one. Example:
        /// envelope [(0,5),(1,2)] merged with [(1,3),(2,-1)] becomes [(0,5),(1,3),(2,-1)].
        /// </summary>
        public void UpdateEnvelope(List<ZValuePair> originalList)
        {
            // A null list leaves the envelope unchanged.
            if (originalList != null)
            {
                if (EnvelopeList == null)
                {
                    // The first list is copied into new pairs, so later edits of Value do not
                    // touch the caller's objects.
                    EnvelopeList = new List<ZValuePair>();
                    for (int i = 0; i < originalList.Count; i++)
                    {
                        EnvelopeList.Add(new ZValuePair(originalList[i].Z, originalList[i].Value));
                    }
                }
                else
                {
                    for (int i = 0; i < originalList.Count; i++)
                    {
                        bool found = false;
                        for (int j = 0; j < EnvelopeList.Count; j++)
                        {
                            // Z is matched by exact double equality, and the loop does not break,
                            // so every stored pair with that Z is raised.
                            if (EnvelopeList[j].Z == originalList[i].Z)
                            {
                                found = true;
                                if (originalList[i].Value > EnvelopeList[j].Value)
                                {
                                    EnvelopeList[j].Value = originalList[i].Value;
                                }
                            }
                        }
                        // An unseen Z is appended at the end, so the envelope is not kept sorted
                        // by Z.
                        if (!found)
                        {
                            EnvelopeList.Add(new ZValuePair(originalList[i].Z, originalList[i].Value));
                        }
                    }
                }
            }
        }
    }

    public class SoilEnvelopeByWallType
    {
        private Dictionary<Side, SoilEnvelopeByWallTypeSide> _dictionary;

        public ZValuePair EnvelopeMax { get; set; }

        /// <summary>
        /// This call folds the list into EnvelopeMax but does not merge it into the side envelope;
        /// the caller must still call UpdateEnvelope on the returned object.
        /// </summary>
        public SoilEnvelopeByWallTypeSide GetBySide(Side side, List<ZValuePair> list)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<Side, SoilEnvelopeByWallTypeSide>();
            }
            if (!_dictionary.ContainsKey(side))
            {
                _dictionary.Add(side, new SoilEnvelopeByWallTypeSide());
            }
            UpdateMax(list);
            return _dictionary[side];
        }

        /// <summary>
        /// Example: list [(0,-4),(1,3)] gives zPairMax (0,4), stored as an absolute value. It
        /// replaces EnvelopeMax only when strictly larger, so on a tie the earlier point stays.
        /// </summary>
        public void UpdateMax(List<ZValuePair> list)
        {
            ZValuePair zPairMax = null;
            // A null or empty list leaves EnvelopeMax as it was.
            if (list != null && list.Count > 0)
            {
                zPairMax = new ZValuePair(list[0].Z, System.Math.Abs(list[0].Value));
                if (list.Count > 1)
                {
                    for (int i = 1; i < list.Count; i++)
                    {
                        if (System.Math.Abs(list[i].Value) > zPairMax.Value)
                        {
                            zPairMax = new ZValuePair(list[i].Z, System.Math.Abs(list[i].Value));
                        }
                    }
                }
                // Both values are already non-negative at this point, so these Abs calls do not
                // change the comparison.
                if (EnvelopeMax == null || System.Math.Abs(zPairMax.Value) > System.Math.Abs(EnvelopeMax.Value))
                {
                    EnvelopeMax = new ZValuePair(zPairMax.Z, zPairMax.Value);
                }
            }
        }
    }

    /// <summary>
    /// Maps each ResultType to its envelope, creating an empty one the first time a type is
    /// requested.
    /// </summary>
    public class SoilEnvelopeByWall
    {
        private Dictionary<ResultType, SoilEnvelopeByWallType> _dictionary;

        public SoilEnvelopeByWallType GetByType(ResultType type)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<ResultType, SoilEnvelopeByWallType>();
            }
            if (!_dictionary.ContainsKey(type))
            {
                _dictionary.Add(type, new SoilEnvelopeByWallType());
            }
            return _dictionary[type];
        }
    }

    /// <summary>
    /// Entry point of the envelope tree. The first request for a wall id inserts an empty
    /// SoilEnvelopeByWall for it.
    /// </summary>
    public class SoilEnvelope
    {
        private Dictionary<int, SoilEnvelopeByWall> _dictionary;

        public SoilEnvelopeByWall GetByWall(int wallId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, SoilEnvelopeByWall>();
            }
            if (!_dictionary.ContainsKey(wallId))
            {
                _dictionary.Add(wallId, new SoilEnvelopeByWall());
            }
            return _dictionary[wallId];
        }
    }
}
