/*
 * Entry point for slab envelopes: each slab id gets one SlabHorizontalEnvelopeBySlab, created
 * along with the dictionary itself on first use and reused afterwards.
 */
namespace ParatieAnalysis.Result;

public class SlabHorizontalEnvelope
{
    private Dictionary<int, SlabHorizontalEnvelopeBySlab> interbalDictionary;
    public SlabHorizontalEnvelopeBySlab GetBySlab(int slabId)
    {
        if (interbalDictionary == null) interbalDictionary = new Dictionary<int, SlabHorizontalEnvelopeBySlab>();
        if (!interbalDictionary.ContainsKey(slabId)) interbalDictionary.Add(slabId, new SlabHorizontalEnvelopeBySlab());
        return interbalDictionary[slabId];
    }


}
