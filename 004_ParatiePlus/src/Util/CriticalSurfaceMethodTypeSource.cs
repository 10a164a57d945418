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
				this.Add(CriticalSurfaceMethodTypeEnum.BishopImplPerturb);
				this.Add(CriticalSurfaceMethodTypeEnum.BishopImplGePSO);
				this.Add(CriticalSurfaceMethodTypeEnum.BishopImplAnnealing);
			} catch { }
		}
	}
}
