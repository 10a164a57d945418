/*
 * Stores per-element summary results along a wall by wall element, design assumption and stage,
 * with each level a get-or-create dictionary. A stage holds a list of pairs, each tying a z value
 * to one element record with its check label, safety, capacities, ratios and report. Lookup chains
 * never return null, but the stage list starts null and must be assigned before pairs are added.
 */
using System.Collections.Generic;

namespace VerificationModule.Result
{
    public class SteelWorldResultByWallDesignAssumptionStageElement
    {
        public int ElementIndex { get; set; }
        public float Number { get; set; }
        public float Position { get; set; }
        public string ReinforcementName { get; set; }
        public float LoadCaseNumber { get; set; }
        public string Check { get; set; }
        public float Safety { get; set; }
        public float ShearCapacity { get; set; }
        public float RatioMoment { get; set; }
        public float RatioShear { get; set; }
        public float MomentCapacity { get; set; }

        public string Report { get; set; }
    }

    public class ZValueSteelWorldPair
    {
        /// <summary>
        /// Stores the given record reference as is; a null record is accepted.
        /// </summary>
        public ZValueSteelWorldPair(double z, SteelWorldResultByWallDesignAssumptionStageElement value)
        {
            Z = z;
            Value = value;
        }

        /// <summary>
        /// Z is held apart from the record's own Position field, and nothing here keeps the two in
        /// step.
        /// </summary>
        public double Z { get; set; }
        public SteelWorldResultByWallDesignAssumptionStageElement Value { get; set; }
    }

    public class SteelWorldResultByWallDesignAssumptionStage
    {
        public List<ZValueSteelWorldPair> Result { get; set; }
    }

    public class SteelWorldResultByWallDesignAssumption
    {

        Dictionary<int, SteelWorldResultByWallDesignAssumptionStage> dictionary;
        /// <summary>
        /// An unseen stage id gets an empty stage whose Result is null.
        /// </summary>
        public SteelWorldResultByWallDesignAssumptionStage GetByStage(int stageId)
        {
            if (dictionary == null)
            {
                dictionary = new Dictionary<int, SteelWorldResultByWallDesignAssumptionStage>();
            }
            if (!dictionary.ContainsKey(stageId))
            {
                dictionary.Add(stageId, new SteelWorldResultByWallDesignAssumptionStage());
            }
            return dictionary[stageId];
        }

    }

    public class SteelWorldResultByWallElement
    {
        Dictionary<int, SteelWorldResultByWallDesignAssumption> dictionary;

        public SteelWorldResultByWallDesignAssumption GetByDesignAssumption(int designAssumptionId)
        {
            if (dictionary == null)
            {
                dictionary = new Dictionary<int, SteelWorldResultByWallDesignAssumption>();
            }
            if (!dictionary.ContainsKey(designAssumptionId))
            {
                dictionary.Add(designAssumptionId, new SteelWorldResultByWallDesignAssumption());
            }
            return dictionary[designAssumptionId];
        }

    }

    public class SteelWorldResult
    {
        Dictionary<int, SteelWorldResultByWallElement> dictionary;
        /// <summary>
        /// Root of the tree; the same wall id always returns the same stored node.
        /// </summary>
        public SteelWorldResultByWallElement GetByWallElement(int wallId)
        {
            if (dictionary == null)
            {
                dictionary = new Dictionary<int, SteelWorldResultByWallElement>();
            }
            if (!dictionary.ContainsKey(wallId))
            {
                dictionary.Add(wallId, new SteelWorldResultByWallElement());
            }
            return dictionary[wallId];
        }
    }

}
