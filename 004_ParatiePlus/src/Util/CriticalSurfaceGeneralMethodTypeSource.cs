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
				this.Add(CriticalSurfaceMethodTypeEnum.BishopImplPerturb);
				this.Add(CriticalSurfaceMethodTypeEnum.BishopImplGePSO);
				this.Add(CriticalSurfaceMethodTypeEnum.BishopImplAnnealing);
				this.Add(CriticalSurfaceMethodTypeEnum.CircleGrid);
			} catch { }
		}
	}
}
