/*
 * Root of a per-wall result tree: GetByWall creates entries on demand, while IsNull reports
 * whether any wall was ever requested.
 */
namespace ParatieAnalysis.Result;

public class CslipResult
{
    private Dictionary<int, CslipResultByWall> _dictionary;

    public CslipResultByWall GetByWall(int wallId)
    {
        if (_dictionary == null)
            _dictionary = new Dictionary<int, CslipResultByWall>();

        if (!_dictionary.ContainsKey(wallId))
            _dictionary.Add(wallId, new CslipResultByWall());

        return _dictionary[wallId];
    }
    public bool IsNull()
    {
        return this._dictionary == null;
    }

    /// <summary>
    /// Keys and Values throw until GetByWall has run once, so check IsNull first.
    /// </summary>
    public Dictionary<int, CslipResultByWall>.KeyCollection Keys => _dictionary.Keys;
    public Dictionary<int, CslipResultByWall>.ValueCollection Values => _dictionary.Values;
}
