/*
 * Keeps one envelope per ResultType for a single slab, creating it on the first GetByType call;
 * each envelope then accumulates values independently of the other types.
 */
namespace ParatieAnalysis.Result;

public class SlabHorizontalEnvelopeBySlab
{
    private Dictionary<ResultType, SlabHorizontalEnvelopeBySlabType> internalDictionary;



    public SlabHorizontalEnvelopeBySlabType GetByType(ResultType type)
    {
        if (internalDictionary == null) internalDictionary = new Dictionary<ResultType, SlabHorizontalEnvelopeBySlabType>();
        if (!internalDictionary.ContainsKey(type)) internalDictionary.Add(type, new SlabHorizontalEnvelopeBySlabType());
        return internalDictionary[type];
    }

}
