using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{
  /// <summary>
  /// Class <c>StrandDiameter</c> represent a set of value of type <see cref="PhysicalBase"/>.
  /// </summary>
  public class StrandDiameter : BaseModelObject
  {
    /// <summary>
    /// Diameter and Area are not created here and stay null until they are set.
    /// </summary>
    public StrandDiameter() {}

    /// <summary>
    /// Class <c> StrandDiameter</c> Constructor
    /// </summary>
    /// <param name="id">Identifier of the strand diameter</param>
    public StrandDiameter(int id)
    {
      Id = id;
    }

    /// <value>Property <c>Name</c> represent the strand diameters name.</value>		
    public string Name {get; set;}

    /// <value>Property <c>Diameter</c> represent the strand diameter.</value>		
    public PhysicalLength Diameter {get; set;}

    /// <value>Property <c>Area</c> represent the strand's area.</value>		
    public PhysicalArea Area {get; set;}

    /// <summary>
    /// This method is used to compare a <c>StrandDiameter</c> object with another
    /// </summary>
    /// <param name="obj">Object <c>StrandDiameter</c> to compare with</param>
    /// <returns>BOOLEAN</returns>
    public override bool Equals(object obj)
		{
      StrandDiameter strandDiameter = obj as StrandDiameter;
      
      if (strandDiameter == null) {
        return false;
      }
      
      // Diameter and Area are compared with ==, so the result depends on how PhysicalLength and
      // PhysicalArea define that operator; without an overload it is reference equality.
      if (strandDiameter.Id == Id &&
        strandDiameter.Diameter == Diameter &&
        strandDiameter.Area == Area
      )
        return true;
      
      return false;       
		}

		public override int GetHashCode()
		{
			// The hash uses only Id, which is a subset of the fields Equals compares, so equal
			// objects always share a hash.
			return Id.GetHashCode();
		}
  }
}
