using System.Collections.Generic;

namespace ParatiePlusModel.Model.ModelObject
{
	/// <summary>
	/// Class <c>AnalysisStratigraphy</c> represent a set of <see cref="AnalysisSoilLayer"/> composing the soil analysis structure.
	/// </summary>
	public class AnalysisStratigraphy : BaseModelObject
	{
		/// <summary>
		/// Each wall side has its own layer list, and both start empty.
		/// </summary>
		public AnalysisStratigraphy()
		{	
			
			LeftWallAnalysisLayers = new List<AnalysisSoilLayer>();
			RightWallAnalysisLayers = new List<AnalysisSoilLayer>();
		}

		/// <summary>
		/// Class <c>AnalysisStratigraphy</c> Constructor
		/// </summary>
		/// <param name="id">Identifier of this analysis stratigraphy</param>
		public AnalysisStratigraphy(int id) : this()
		{
			Id = id;
		}

		public List<AnalysisSoilLayer> LeftWallAnalysisLayers
		{
			get; set;
		}

		public List<AnalysisSoilLayer> RightWallAnalysisLayers
		{
			get; set;
		}
	}
}
