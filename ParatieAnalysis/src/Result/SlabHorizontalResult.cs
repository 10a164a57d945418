/*
 * Root of the slab result tree, keyed by design assumption, then stage, element and ResultType,
 * with each level created on demand by its getter. IsNull is true until the first
 * GetByDesignAssumption call; until then Keys and Values would throw.
 */
namespace ParatieAnalysis.Result;

public class SlabHorizontalResult
{
    private Dictionary<int, SlabHorizontalResultByDesignAssumption> internalDictionary;

    public SlabHorizontalResultByDesignAssumption GetByDesignAssumption(int designAssumptionId)
    {
        if (internalDictionary == null) internalDictionary = new Dictionary<int, SlabHorizontalResultByDesignAssumption>();
        if (!internalDictionary.ContainsKey(designAssumptionId)) internalDictionary.Add(designAssumptionId, new SlabHorizontalResultByDesignAssumption());
        return internalDictionary[designAssumptionId];
    }
    public bool IsNull()
    {
        return this.internalDictionary == null;
    }


    public Dictionary<int, SlabHorizontalResultByDesignAssumption>.KeyCollection Keys => internalDictionary.Keys;
    public Dictionary<int, SlabHorizontalResultByDesignAssumption>.ValueCollection Values => internalDictionary.Values;

}
