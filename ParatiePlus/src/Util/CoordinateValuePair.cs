namespace ParatiePlus.Util
{
	/// <summary>
	/// Class associated with a coordinate and relative value
	/// </summary>
	public class CoordinateValuePair
	{
		/// <summary>
		/// Initialize with default constructor
		/// </summary>
		public CoordinateValuePair()
		{
		}

		/// <summary>
		/// Initialize a coordinate and value
		/// </summary>
		/// <param name="a">x coordinate</param>
		/// <param name="b">value</param>
		public CoordinateValuePair(double a, double b)
		{
			this.X = a;
			this.Value = b;
		}

		/// <summary>
		/// X coordinate of the reference point for the value
		/// </summary>
		public double X { get; set; }

		/// <summary>
		/// Value at coordinate X
		/// </summary>
		public double Value { get; set; }


		/// <summary>
		/// Override Equals method
		/// </summary>
		/// <param name="other">other object</param>
		/// <returns></returns>
		public override bool Equals(object other)
		{
			// Any object that is not a CoordinateValuePair, null included, falls through to false.
			if (other is CoordinateValuePair p)
			{
				if (p is null)
				{
					return false;
				}

				// Optimization for a common success case.
				if (object.ReferenceEquals(this, p))
				{
					return true;
				}

				// If the X coordinates differ, return false.
				if (!X.Equals(p.X))
				{
					return false;
				}

				// Return true if the fields match.
				// Note that the base class is not invoked because it is
				// System.Object, which defines Equals as reference equality.
				return Value.Equals(p.Value);
			}

			return false;
		}

		/// <summary>
		/// Get Hash Code override
		/// </summary>
		/// <returns>hash code int</returns>
		public override int GetHashCode()
		{
			// Equal pairs hash alike because equal doubles give equal hash codes; a pair whose X
			// equals its Value always hashes to zero.
			var x = this.X.GetHashCode();
			var value = this.Value.GetHashCode();

			// XOR is symmetric, so (1, 2) and (2, 1) share a hash code even though Equals tells
			// them apart.
			return x ^ value;
		}
	}
}
