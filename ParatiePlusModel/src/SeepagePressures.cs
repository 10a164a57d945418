/*
 * Stores seepage pressure lists in a three-level map keyed by stage, then wall, then side (left
 * when true). AddPressures creates any missing inner levels and then replaces the list for that
 * key, so a second call for the same key overwrites the first. GetPressuresForWall returns the
 * stored list object itself, so changes to it show up in later reads. When any key level is
 * missing it returns a new empty list, never null.
 */
using System.Collections.Generic;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlusModel.Model;

public class SeepagePressures
{
    private Dictionary<Stage, Dictionary<Wall, Dictionary<bool, List<PointZP>>>> pressures = new();

    public void AddPressures(Stage stage, Wall wall, bool isLeftSide, List<PointZP> pressures)
    {
        if (!this.pressures.ContainsKey(stage))
        {
            this.pressures.Add(stage, new Dictionary<Wall, Dictionary<bool, List<PointZP>>>());
        }
        if (!this.pressures[stage].ContainsKey(wall))
        {
            this.pressures[stage].Add(wall, new Dictionary<bool, List<PointZP>>());
        }
        if (!this.pressures[stage][wall].ContainsKey(isLeftSide))
        {
            this.pressures[stage][wall].Add(isLeftSide, new List<PointZP>());
        }
        // Stores the caller's list reference; a null list is stored as given.
        this.pressures[stage][wall][isLeftSide] = pressures;
    }

    public List<PointZP> GetPressuresForWall(Stage stage, Wall wall, bool isLeftSide)
    {
        var result = new List<PointZP>();
        if (this.pressures.ContainsKey(stage)
            && this.pressures[stage].ContainsKey(wall)
            && this.pressures[stage][wall].ContainsKey(isLeftSide))
        {
            return this.pressures[stage][wall][isLeftSide];
        }
        return result;
    }
}
