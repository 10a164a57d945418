/*
 * Gives out one envelope per wall id, built empty on first request and returned unchanged on later
 * calls with that id.
 */
namespace ParatieAnalysis.Result;

public class CwallEnvelope
{
    private Dictionary<int, CwallEnvelopeByWall> _dictionary;


    public CwallEnvelopeByWall GetByWall(int wallId)
    {
        if (_dictionary == null)
            _dictionary = new Dictionary<int, CwallEnvelopeByWall>();

        if (!_dictionary.ContainsKey(wallId))
            _dictionary.Add(wallId, new CwallEnvelopeByWall());

        return _dictionary[wallId];
    }
}
