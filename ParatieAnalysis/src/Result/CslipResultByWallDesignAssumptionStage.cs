/*
 * Last keyed level of the result tree: element ids map to element results, each made empty on
 * first GetByElement and reused afterwards. Before any lookup the dictionary is null, so IsNull
 * returns true and reading Keys or Values throws.
 */
namespace ParatieAnalysis.Result;

public class CslipResultByWallDesignAssumptionStage
{
    private Dictionary<int, CslipResultByWallDesignAssumptionStageElement> _dictionary;

    public CslipResultByWallDesignAssumptionStageElement GetByElement(int elementId)
    {
        if (_dictionary == null)
            _dictionary = new Dictionary<int, CslipResultByWallDesignAssumptionStageElement>();

        if (!_dictionary.ContainsKey(elementId))
            _dictionary.Add(elementId, new CslipResultByWallDesignAssumptionStageElement());

        return _dictionary[elementId];
    }
    public bool IsNull()
    {
        return this._dictionary == null;
    }

    public Dictionary<int, CslipResultByWallDesignAssumptionStageElement>.KeyCollection Keys => _dictionary.Keys;
    public Dictionary<int, CslipResultByWallDesignAssumptionStageElement>.ValueCollection Values => _dictionary.Values;
}
