using ParatiePlusModel.Model;
using System.Collections.Generic;

namespace ParatiePlus.Util
{
	/// <summary>
	/// Class describing the source selector CriticalSurfaceMethodTypeEnum.
	/// </summary>
	public class CriticalSurfaceMethodTypeSource : List<CriticalSurfaceMethodTypeEnum>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CriticalSurfaceMethodTypeSource"/> class.
		/// </summary>
		public CriticalSurfaceMethodTypeSource()
		{
			try
			{
				// Same three methods as the general list, without CircleGrid.
				this.Add(CriticalSurfaceMethodTypeEnum.CENTER_RADIUS);
				this.Add(CriticalSurfaceMethodTypeEnum.INTERVALS);
				this.Add(CriticalSurfaceMethodTypeEnum.POLYLINE);
			} catch { }
		}
	}
}
