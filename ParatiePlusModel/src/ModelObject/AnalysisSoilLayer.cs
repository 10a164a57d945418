/*
 * Describes one layer entry by elevation, used/modified flags and a SoilLayer reference, with
 * value-style equality.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{

public class AnalysisSoilLayer
{
    /// <summary>
    /// Only Elevation is created here, and SoilLayer starts null.
    /// </summary>
    public AnalysisSoilLayer() {
        Elevation = new PhysicalLength();
    }

	public PhysicalLength Elevation
	{
		get; set;
	}

	public bool Used
	{
		get; set;
	}

	public bool Modified
	{
		get; set;
	}

	public SoilLayer SoilLayer
	{
		get; set;
	}

	/// <summary>
	/// Two entries match when their SoilLayer Ids are equal (two null layers count as a match),
	/// both flags agree and the elevations are equal by content. Otherwise the check falls back to
	/// object reference equality.
	/// </summary>
	public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			if(     (obj is AnalysisSoilLayer && (obj as AnalysisSoilLayer).SoilLayer?.Id == this.SoilLayer?.Id) && 
                    ((obj as AnalysisSoilLayer).Modified == Modified) && 
                    ((obj as AnalysisSoilLayer).Used == Used) && 
                    ((obj as AnalysisSoilLayer).Elevation.EqualsByContent(Elevation, false))
            )
				return true;
			
			return base.Equals(obj);
		}

	public override string ToString()
	{
		return string.Empty + 
		"[AnalysisSoilLayer -" +
		" Modified:" + Modified.ToString() +
		" Used:" + Used.ToString() +
		" SoilLayer Id:" + (this.SoilLayer != null ? this.SoilLayer.Id.ToString() : "null")+
		" Elevation:" + this.Elevation.Value.Value.ToString()
        + "]";
	}

	/// <summary>
	/// The hash is taken from the ToString text, which covers the same fields that Equals compares.
	/// </summary>
	public override int GetHashCode()
	{
		return this.ToString().GetHashCode();
	}

}
}
