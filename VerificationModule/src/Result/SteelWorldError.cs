/*
 * Records error entries per wall, design assumption and stage, as a three-level tree of
 * get-or-create dictionaries ending in a list of described, numbered errors. Each level builds its
 * dictionary on first access and inserts an empty node for an unseen id. So a chain such as
 * GetByWall(1).GetByDesignAssumption(2).GetByStage(3) always yields an object that callers then
 * fill. The stage's Result list stays null until a caller assigns it.
 */
using System.Collections.Generic;

namespace VerificationModule.Result
{
    public class SteelWorldError
    {
        Dictionary<int, SteelWorldErrorByWall> dictionary;

        /// <summary>
        /// Never returns null; the same wall id always returns the same node, so entries written
        /// through it persist.
        /// </summary>
        public SteelWorldErrorByWall GetByWall(int wallId)
        {
            if (dictionary == null)
            {
                dictionary = new Dictionary<int, SteelWorldErrorByWall>();
            }
            if (!dictionary.ContainsKey(wallId))
            {
                dictionary.Add(wallId, new SteelWorldErrorByWall());
            }
            return dictionary[wallId];
        }
    }

    public class SteelWorldErrorByWall
    {
        Dictionary<int, SteelWorldErrorByWallDesignAssumption>? dictionary;

        public SteelWorldErrorByWallDesignAssumption GetByDesignAssumption(int designAssumptionId)
        {
            if (dictionary == null)
            {
                dictionary = new Dictionary<int, SteelWorldErrorByWallDesignAssumption>();
            }
            if (!dictionary.ContainsKey(designAssumptionId))
            {
                dictionary.Add(designAssumptionId, new SteelWorldErrorByWallDesignAssumption());
            }
            return dictionary[designAssumptionId];
        }

    }

    public class SteelWorldErrorByWallDesignAssumption
    {
        Dictionary<int, SteelWorldErrorByWallDesignAssumptionStage>? dictionary;
        /// <summary>
        /// Stage ids are independent per design assumption; an unseen id gets a new empty stage.
        /// </summary>
        public SteelWorldErrorByWallDesignAssumptionStage GetByStage(int stageId)
        {
            if (dictionary == null)
            {
                dictionary = new Dictionary<int, SteelWorldErrorByWallDesignAssumptionStage>();
            }
            if (!dictionary.ContainsKey(stageId))
            {
                dictionary.Add(stageId, new SteelWorldErrorByWallDesignAssumptionStage());
            }
            return dictionary[stageId];
        }
    }

    public class SteelWorldErrorByWallDesignAssumptionStage
    {
        /// <summary>
        /// Null on a fresh stage; assign a list before adding entries.
        /// </summary>
        public List<SteelWorldErrorByWallDesignAssumptionStageElement> Result { get; set; }
    }

    public class SteelWorldErrorByWallDesignAssumptionStageElement
    {
        public string ErrorDescription { get; set; }
        public float ErrorNumber { get; set; }
    }
}
