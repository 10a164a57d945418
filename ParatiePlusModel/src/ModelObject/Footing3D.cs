using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{
    /// <summary>
    /// Class <c>Footing3D</c> represent a 3D footing class that defines the input parameters passed to Footing.
    /// </summary>
    public class Footing3D : BaseModelObject
    {
		/// <summary>
		/// Every physical quantity, including the force and the offsets, is created empty. nMin
		/// starts at 0, and PlacedAtSurface, ConsiderAsPointLoad and AvarageLoad start false.
		/// </summary>
		public Footing3D()
		{
			X = new PhysicalLength();
			Y = new PhysicalLength();
			Z = new PhysicalLength();
			Thickness_T = new PhysicalLength();
			WidthOnX_Bx = new PhysicalLength();
			WidthOnY_By = new PhysicalLength();
			Height_L = new PhysicalLength();
			Force_P = new PhysicalForce();
			Angle = new PhysicalAngle();
			DX = new PhysicalLength();
			DY = new PhysicalLength();
			Dyw = new PhysicalLength();
		}

		/// <summary>
		/// Class <c>Footing3D</c> Constructor
		/// </summary>
		/// <param name="id">Identifier of this footing</param>
		public Footing3D(int id) : this()
		{
			Id = id;
		}

		/// <value>
		/// Property <c>Name</c> represent the footing's name.
		/// </value>
        public string Name { get; set; }

		/// <value>
		/// Property <c>X</c> represent the position of the footing on its x direction.
		/// </value>
		public PhysicalLength X { get; set; }

		/// <value>
		/// Property <c>Y</c> represent the position of the footing on its y direction.
		/// </value>
		public PhysicalLength Y { get; set; }

		/// <value>
		/// Property <c>Z</c> represent the position of the footing on its z direction.
		/// </value>
		public PhysicalLength Z { get; set; }

		/// <value>
		/// Property <c>PlacedAtSurface</c> represent the boolean that specifies if the footing is place on surface or not.
		/// </value>
		public bool PlacedAtSurface { get; set;}

		/// <value>
		/// Property <c>Thickness_T</c> represent the footing's thickness.
		/// </value>
        public PhysicalLength Thickness_T { get; set; }

		/// <value>
		/// Property <c>WidthOnX_Bx</c> represent the footing's width on X direction.
		/// </value>
		public PhysicalLength WidthOnX_Bx { get; set; }

		/// <value>
		/// Property <c>WidthOnY_By</c> represent the footing's width on Y direction.
		/// </value>
        public PhysicalLength WidthOnY_By { get; set; }

		/// <value>
		/// Property <c>Height_L</c> represent the wall's height from the foot of the footing's.
		/// </value>
        public PhysicalLength Height_L { get; set; }

		/// <value>
		/// Property <c>Force_P</c> represent the footing's weight.
		/// </value>
        public PhysicalForce Force_P { get; set; }

		/// <value>
		/// Property <c>Angle</c> represent the angle of the footing on the x-y plane.
		/// </value>
		public PhysicalAngle Angle { get; set; }

		/// <value>
		/// Property <c>ConsiderAsPointLoad</c> represent the boolean that specifies if the footing loads are non-concentrated or concentrated.
		/// </value>
		public bool ConsiderAsPointLoad { get; set; }

		/// <value>
		/// Property <c>AvarageLoad</c> represent the boolean that specifies if the average load is principal or not.
		/// </value>
        public bool AvarageLoad { get; set; }

		/// <value>
		/// Property <c>DX</c> represent the x displacement of the load.
		/// </value>
        public PhysicalLength DX { get; set; }

		/// <value>
		/// Property <c>DY</c> represent the y displacement of the load.
		/// </value>
        public PhysicalLength DY { get; set; }

		/// <value>
		/// Property <c>nMin</c> represent the minimum number of load lines.
		/// </value>
		public int nMin { get; set; }
		
		/// <value>
		/// Property <c>Dyw</c> represent the footing and wall offset of the footing distribution load along y-axis 
		/// </value>
		public PhysicalLength Dyw { get; set; }

		/// <summary>
		/// Name may be null, and concatenation then renders it as empty.
		/// </summary>
		public override string ToString()
		{
			return "[Footing - Name:"+Name+" obj:"+base.ToString()+"]";
		}
	}
}
