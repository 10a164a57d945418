/*
 * Per-element results split by ResultType, the last level before the point list. GetByType creates
 * the per-type container on first request; because the dictionary is built lazily, IsNull
 * separates an element that was never filled from one with types, and Keys or Values must wait for
 * it.
 */
namespace ParatieAnalysis.Result;

public class SlabHorizontalResultByDesignAssumptionStageElement
{
    private Dictionary<ResultType, SlabHorizontalResultByDesignAssumptionStageElementType> internalDictionary;

    public SlabHorizontalResultByDesignAssumptionStageElementType GetByType(ResultType type)
    {
        if (internalDictionary == null) internalDictionary = new Dictionary<ResultType, SlabHorizontalResultByDesignAssumptionStageElementType>();
        if (!internalDictionary.ContainsKey(type)) internalDictionary.Add(type, new SlabHorizontalResultByDesignAssumptionStageElementType());
        return internalDictionary[type];
    }
    public bool IsNull()
    {
        return this.internalDictionary == null;
    }


    public Dictionary<ResultType, SlabHorizontalResultByDesignAssumptionStageElementType>.KeyCollection Keys => internalDictionary.Keys;
    public Dictionary<ResultType, SlabHorizontalResultByDesignAssumptionStageElementType>.ValueCollection Values => internalDictionary.Values;


}
