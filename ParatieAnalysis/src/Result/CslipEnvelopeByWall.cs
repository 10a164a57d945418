/*
 * Returns one envelope per element id within a wall, created empty on first request; the backing
 * dictionary itself is created on the first call.
 */
namespace ParatieAnalysis.Result;

public class CslipEnvelopeByWall
{
    private Dictionary<int, CslipEnvelopeByWallElement> _dictionary;

    public CslipEnvelopeByWallElement GetByElement(int elementId)
    {
        if (_dictionary == null)
            _dictionary = new Dictionary<int, CslipEnvelopeByWallElement>();

        if (!_dictionary.ContainsKey(elementId))
            _dictionary.Add(elementId, new CslipEnvelopeByWallElement());

        return _dictionary[elementId];
    }
}
