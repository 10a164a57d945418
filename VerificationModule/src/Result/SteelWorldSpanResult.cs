/*
 * Stores span check results in a tree of wall, design assumption and stage. Each level is built
 * through get-or-create accessors that add an empty node for an unseen integer id and return the
 * stored instance. A stage holds a list of span entries, each with a z start and end, buckling
 * sums, three lambda values and a text report. The stage list is null until a caller assigns it,
 * so writers create it before adding entries and readers must check for null.
 */
using System.Collections.Generic;

namespace VerificationModule.Result
{
    public class SteelWorldSpanResultByWallElementDesignAssumptionStageElement
    {
        /// <summary>
        /// Nothing here enforces an order between Zstart and Zend.
        /// </summary>
        public float Zstart { get; set; }
        public float Zend { get; set; }
        public float BucklingSum { get; set; }
        public float LateralBucklingSum { get; set; }
        public float LambdaY { get; set; }
        public float LambdaZ { get; set; }
        public float LambdaLateral { get; set; }

        public string Report { get; set; }
    }

    public class SteelWorldSpanResultByWallElementDesignAssumptionStage
    {
        public List<SteelWorldSpanResultByWallElementDesignAssumptionStageElement> Result { get; set; }
    }

    public class SteelWorldSpanResultByWallElementDesignAssumption
    {
        Dictionary<int, SteelWorldSpanResultByWallElementDesignAssumptionStage>? dictionary;

        /// <summary>
        /// A new stage starts with Result null.
        /// </summary>
        public SteelWorldSpanResultByWallElementDesignAssumptionStage GetByStage(int stageId)
        {
            if (dictionary == null)
            {
                dictionary = new Dictionary<int, SteelWorldSpanResultByWallElementDesignAssumptionStage>();
            }
            if (!dictionary.ContainsKey(stageId))
            {
                dictionary.Add(stageId, new SteelWorldSpanResultByWallElementDesignAssumptionStage());
            }
            return dictionary[stageId];
        }
    }

    public class SteelWorldSpanResultByWallElement
    {
        Dictionary<int, SteelWorldSpanResultByWallElementDesignAssumption>? dictionary;

        public SteelWorldSpanResultByWallElementDesignAssumption GetByDesignAssumption(int designAssumptionId)
        {
            if (dictionary == null)
            {
                dictionary = new Dictionary<int, SteelWorldSpanResultByWallElementDesignAssumption>();
            }
            if (!dictionary.ContainsKey(designAssumptionId))
            {
                dictionary.Add(designAssumptionId, new SteelWorldSpanResultByWallElementDesignAssumption());
            }
            return dictionary[designAssumptionId];
        }
    }

    public class SteelWorldSpanResult
    {
        Dictionary<int, SteelWorldSpanResultByWallElement>? dictionary;
        /// <summary>
        /// Entry point: chain GetByWallElement, GetByDesignAssumption and GetByStage to reach a
        /// stage; none of them returns null.
        /// </summary>
        public SteelWorldSpanResultByWallElement GetByWallElement(int wallId)
        {
            if (dictionary == null)
            {
                dictionary = new Dictionary<int, SteelWorldSpanResultByWallElement>();
            }
            if (!dictionary.ContainsKey(wallId))
            {
                dictionary.Add(wallId, new SteelWorldSpanResultByWallElement());
            }
            return dictionary[wallId];
        }
    }
}
