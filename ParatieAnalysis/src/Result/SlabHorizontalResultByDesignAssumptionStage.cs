/*
 * Element results for one stage, keyed by structural element id. GetByElement adds an empty entry
 * for an unseen id and returns the existing one otherwise, so callers never receive null. Until
 * the first call the dictionary is null: IsNull returns true and Keys or Values throw.
 */
namespace ParatieAnalysis.Result;

public class SlabHorizontalResultByDesignAssumptionStage
{
    private Dictionary<int, SlabHorizontalResultByDesignAssumptionStageElement> internalDictionary;

    public SlabHorizontalResultByDesignAssumptionStageElement GetByElement(int structuralElementId)
    {
        if (internalDictionary == null) internalDictionary = new Dictionary<int, SlabHorizontalResultByDesignAssumptionStageElement>();
        if (!internalDictionary.ContainsKey(structuralElementId)) internalDictionary.Add(structuralElementId, new SlabHorizontalResultByDesignAssumptionStageElement());
        return internalDictionary[structuralElementId];
    }
    public bool IsNull()
    {
        return this.internalDictionary == null;
    }


    public Dictionary<int, SlabHorizontalResultByDesignAssumptionStageElement>.KeyCollection Keys => internalDictionary.Keys;
    public Dictionary<int, SlabHorizontalResultByDesignAssumptionStageElement>.ValueCollection Values => internalDictionary.Values;

}
