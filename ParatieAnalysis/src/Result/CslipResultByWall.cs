/*
 * Holds one wall's results keyed by design assumption id, each created on demand by
 * GetByDesignAssumption. IsNull stays true until the first such call, and only after it can Keys
 * and Values be read without throwing.
 */
namespace ParatieAnalysis.Result;

public class CslipResultByWall
{
    private Dictionary<int, CslipResultByWallDesignAssumption> _dictionary;

    public CslipResultByWallDesignAssumption GetByDesignAssumption(int designAssumptionId)
    {
        if (_dictionary == null)
            _dictionary = new Dictionary<int, CslipResultByWallDesignAssumption>();

        if (!_dictionary.ContainsKey(designAssumptionId))
            _dictionary.Add(designAssumptionId, new CslipResultByWallDesignAssumption());

        return _dictionary[designAssumptionId];
    }
    public bool IsNull()
    {
        return this._dictionary == null;
    }

    public Dictionary<int, CslipResultByWallDesignAssumption>.KeyCollection Keys => _dictionary.Keys;
    public Dictionary<int, CslipResultByWallDesignAssumption>.ValueCollection Values => _dictionary.Values;
}
