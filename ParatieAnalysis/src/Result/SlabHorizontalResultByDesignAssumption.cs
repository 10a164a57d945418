/*
 * Stage results for one design assumption, each created empty the first time its stage id is
 * requested and shared afterwards. IsNull reports whether any stage has been requested, which is
 * the condition for reading Keys or Values without an exception.
 */
namespace ParatieAnalysis.Result;

public class SlabHorizontalResultByDesignAssumption
{

    private Dictionary<int, SlabHorizontalResultByDesignAssumptionStage> internalDictionary;

    public SlabHorizontalResultByDesignAssumptionStage GetByStage(int stageId)
    {
        if (internalDictionary == null) internalDictionary = new Dictionary<int, SlabHorizontalResultByDesignAssumptionStage>();
        if (!internalDictionary.ContainsKey(stageId)) internalDictionary.Add(stageId, new SlabHorizontalResultByDesignAssumptionStage());
        return internalDictionary[stageId];
    }
    public bool IsNull()
    {
        return this.internalDictionary == null;
    }


    public Dictionary<int, SlabHorizontalResultByDesignAssumptionStage>.KeyCollection Keys => internalDictionary.Keys;
    public Dictionary<int, SlabHorizontalResultByDesignAssumptionStage>.ValueCollection Values => internalDictionary.Values;


}
