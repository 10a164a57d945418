using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;


namespace ParatiePlusModel.Model.ModelObject
{
	/// <summary>
	/// Class <c>AreaLoad3D</c> represent a set of <see cref="PhysicalPoint"/> composing an area seen in spatial view.
	/// </summary>
	public class AreaLoad3D : BaseModelObject
	{
		public AreaLoad3D()
		{
			// Each pair holds one vertex as (X, Y), in list order; a new area load starts with no
			// points at all.
			PointList_XY = new List<KeyValuePair<PhysicalLength, PhysicalLength>>();
		}

		/// <summary>
		/// Class <c>AreaLoad3D</c> Constructor
		/// </summary>
		/// <param name="id">Identifier of this area load</param>
		public AreaLoad3D(int id) : this()
		{
			Id = id;
		}

		/// <value>Property <c>Name</c> represent the name of the object <see cref="AreaLoad3D"/>.</value>		
		public string Name
		{
			get; set;
		}

		/// <value>Property <c>PointList_XY</c> represent a list of <see cref="PhysicalPoint"/>.</value>		
		public List<KeyValuePair<PhysicalLength, PhysicalLength>> PointList_XY
		{
			get; set;
		}

		/// <value>Property <c>IsPermanent</c> represent the flag of the Area Load as permanent or not.</value>
		public bool IsPermanent
		{
			get; set;
		}

		public override string ToString()
		{
			return "[Area Load - Name:"+Name+" obj:"+base.ToString()+"]";
		}
	}
}
