using ParatiePlusModel.Model;
using System.Collections.Generic;

namespace ParatiePlus.Util
{
	/// <summary>
	/// Class describing the source selector for CriticalSurfaceMethodTypeEnum general methods.
	/// </summary>
	public class CriticalSurfaceGeneralMethodTypeSource : List<CriticalSurfaceMethodTypeEnum>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CriticalSurfaceGeneralMethodTypeSource"/> class.
		/// </summary>
		public CriticalSurfaceGeneralMethodTypeSource()
		{
			try
			{
				// The list order here is the order the pick list shows; CircleGrid is offered only
				// in this general list.
				this.Add(CriticalSurfaceMethodTypeEnum.CENTER_RADIUS);
				this.Add(CriticalSurfaceMethodTypeEnum.INTERVALS);
				this.Add(CriticalSurfaceMethodTypeEnum.POLYLINE);
				this.Add(CriticalSurfaceMethodTypeEnum.ITERATIVE_SEARCH_GRID);
			} catch { }
		}
	}
}
