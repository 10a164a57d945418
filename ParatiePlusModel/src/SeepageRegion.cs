/*
 * Links a soil layer, a wall and a side to the seepage surfaces for that region.
 */
using System.Collections.Generic;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlusModel.Model;

public class SeepageRegion
{
    public SoilLayer SoilLayer { get; set; }
    public bool LeftSide {  get; set; }

    public Wall Wall { get; set; }

    public List<SeepageSurface> Surfaces { get; set; }
}
