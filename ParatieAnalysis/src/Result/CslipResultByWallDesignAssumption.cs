/*
 * Maps stage ids to stage results for one design assumption, creating each stage container on
 * first lookup so repeated ids return the same object. Keys and Values need a prior GetByStage,
 * which IsNull reports.
 */
namespace ParatieAnalysis.Result;

public class CslipResultByWallDesignAssumption
{
    private Dictionary<int, CslipResultByWallDesignAssumptionStage> _dictionary;

    public CslipResultByWallDesignAssumptionStage GetByStage(int stageId)
    {
        if (_dictionary == null)
            _dictionary = new Dictionary<int, CslipResultByWallDesignAssumptionStage>();

        if (!_dictionary.ContainsKey(stageId))
            _dictionary.Add(stageId, new CslipResultByWallDesignAssumptionStage());

        return _dictionary[stageId];
    }
    public bool IsNull()
    {
        return this._dictionary == null;
    }

    public Dictionary<int, CslipResultByWallDesignAssumptionStage>.KeyCollection Keys => _dictionary.Keys;
    public Dictionary<int, CslipResultByWallDesignAssumptionStage>.ValueCollection Values => _dictionary.Values;
}
