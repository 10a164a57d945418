/*
 * Splits one wall's envelope by ResultType, creating each type's envelope on first request so
 * every later call for that type shares it.
 */
namespace ParatieAnalysis.Result;

public class CwallEnvelopeByWall
{
    private Dictionary<ResultType, CwallEnvelopeByWallType> _dictionary;


    public CwallEnvelopeByWallType GetByType(ResultType type)
    {
        if (_dictionary == null)
            _dictionary = new Dictionary<ResultType, CwallEnvelopeByWallType>();

        if (!_dictionary.ContainsKey(type))
            _dictionary.Add(type, new CwallEnvelopeByWallType());

        return _dictionary[type];
    }
}
