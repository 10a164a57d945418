/*
 * Hands out one envelope per wall id, creating an empty one on first request, so repeated calls
 * with the same id share state.
 */
namespace ParatieAnalysis.Result;

public class CslipEnvelope
{
    private Dictionary<int, CslipEnvelopeByWall> _dictionary;


    public CslipEnvelopeByWall GetByWall(int wallId)
    {
        if (_dictionary == null)
            _dictionary = new Dictionary<int, CslipEnvelopeByWall>();

        if (!_dictionary.ContainsKey(wallId))
            _dictionary.Add(wallId, new CslipEnvelopeByWall());

        return _dictionary[wallId];
    }
}
