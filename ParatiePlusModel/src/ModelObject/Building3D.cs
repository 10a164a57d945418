using ParatiePlusModel.Model.PhysicalQuantities;
using System;

namespace ParatiePlusModel.Model.ModelObject
{
	/// <summary>
	/// Class <c>Building3D</c> represent 3D building class that defines the input parameters passed to Superstructure, Footing and Tiedown.
	/// </summary>
	public class Building3D : BaseModelObject
	{	
		/// <summary>
		/// Every physical quantity is created empty so callers never meet a null; the counts, enums
		/// and bools keep their language defaults, so a new building starts with zero floors and
		/// zero columns and every Use and Has flag is false.
		/// </summary>
		public Building3D()
		{
			X = new PhysicalLength();
			Y = new PhysicalLength();
			GradeElevation = new PhysicalLength();
			Angle = new PhysicalAngle();
			WidthOnX = new PhysicalLength();
			WidthOnY = new PhysicalLength();
			SuperstructureHeight_Hs = new PhysicalLength();
			BasementHeight_Hb = new PhysicalLength();
			SuperstructureLiveLoad = new PhysicalPressure();
			SuperstructureDeadLoad = new PhysicalPressure();
			SuperstructureThickness = new PhysicalLength();
			BasementLiveLoad = new PhysicalPressure();
			BasementDeadLoad = new PhysicalPressure();
			BasementThickness = new PhysicalLength();
			BasementSlabThickness = new PhysicalLength();
			FloorBeamWidthOnX_Bx = new PhysicalLength();
			FloorBeamWidthOnY_By = new PhysicalLength();
			FloorBeamSectionArea = new PhysicalArea();
			FloorBeamDensity = new PhysicalUnitWeight();
			ColumnWidthOnX_Bx = new PhysicalLength();
			ColumnWidthOnY_By = new PhysicalLength();
			ColumnRadius = new PhysicalLength();
			ColumnSectionArea = new PhysicalArea();
			ColumnDensity = new PhysicalUnitWeight();
			FootingThickness = new PhysicalLength();
			FootingWidthOnX = new PhysicalLength();
			FootingWidthOnY = new PhysicalLength();
			GradeBeamSectionArea = new PhysicalArea();
			GradeBeamWidthOnX_Bx = new PhysicalLength();
			GradeBeamWidthOnY_By = new PhysicalLength();
			ExteriorBasement_WallDensity = new PhysicalUnitWeight();
			ExteriorBasement_WallThickness = new PhysicalLength();
			ExteriorSuperstructure_WallDensity = new PhysicalUnitWeight();
			ExteriorSuperstructure_WallPercOpenSpace = new PhysicalPure();
			ExteriorSuperstructure_WallThickness = new PhysicalLength();
			Interior_WallDensity = new PhysicalUnitWeight();
			Interior_WallPercOpenSpace = new PhysicalPure();
			Interior_WallThickness = new PhysicalLength();
		}

		/// <summary>
		/// Class <c>Building3D</c> Constructor
		/// </summary>
		/// <param name="id">Identifier of this building</param>
		public Building3D(int id) : this()
		{
			Id = id;
		}

		/// <value>Property <c>Name</c> represent the name of the object <see cref="Building3D"/>.</value>		
		public string Name { get; set;}

		/// <value>Property <c>X</c> represent the position the beginning of building's site.</value>
		public PhysicalLength X {get; set;}

		/// <value>Property <c>Y</c> represent the position the beginning of building's site.</value>
		public PhysicalLength Y {get; set;}

		/// <value>Property <c>GradeElevation</c> represent the elevation of the Grade.</value>
		public PhysicalLength GradeElevation {get; set;}

		/// <value>Property <c>Angle</c> represent the angle of the building on the x-y plane.</value>
		public PhysicalAngle Angle {get; set;}

		/// <value>Property <c>WidthOnX</c> represent the building length on the x direction.</value>
		public PhysicalLength WidthOnX {get; set;}

		/// <value>Property <c>WidthOnY</c> represent the building length on the y direction.</value>
		public PhysicalLength WidthOnY {get; set;}
		
		/// <value>Property <c>SuperstructureNumberFloors_Nfs</c> represent the number of building's superstructure floors.</value>
		public int SuperstructureNumberFloors_Nfs{get; set;}

		/// <value>Property <c>BasementNumberFloors_Nfb</c> represent the number of building's basement floors.</value>
		public int BasementNumberFloors_Nfb{get; set;}
		
		/// <value>Property <c>SuperstructureHeight_Hs</c> represent the building's superstructure height.</value>
		public PhysicalLength SuperstructureHeight_Hs{get; set;}
		
		/// <value>Property <c>BasementHeight_Hb</c> represent the building's basement height.</value>
		public PhysicalLength BasementHeight_Hb{get; set;}

		/// <value>Property <c>SuperstructureLiveLoad</c> represent the building's live load on the superstructure.</value>
		public PhysicalPressure SuperstructureLiveLoad{get; set;}

		/// <value>Property <c>SuperstructureDeadLoad</c> represent the building's dead load on the superstructure.</value>
		public PhysicalPressure SuperstructureDeadLoad{get; set;}

		/// <value>Property <c>SuperstructureThickness</c> represent the superstructure's plaster thickness.</value>
		public PhysicalLength SuperstructureThickness{get; set;}

		/// <value>Property <c>SuperstructureMaterial</c> represent the enum of superstructure's material.</value>
		public BuildingMaterialEnum SuperstructureMaterial{get; set;}

		/// <value>Property <c>BasementLiveLoad</c> represent the building's live load on the basement.</value>
		public PhysicalPressure BasementLiveLoad{get; set;}

		/// <value>Property <c>BasementDeadLoad</c> represent the building's dead load on the basement.</value>
		public PhysicalPressure BasementDeadLoad{get; set;}

		/// <value>Property <c>BasementThickness</c> represent the basement's plaster thickness.</value>
		public PhysicalLength BasementThickness{get; set;}

		/// <value>Property <c>BasementSlabThickness</c> represent the basement's slab thickness.</value>
		public PhysicalLength BasementSlabThickness{get; set;}

		/// <value>Property <c>UseFloorBeam</c> represent the boolean that specifies if the building uses a floor beam.</value>
		public Boolean UseFloorBeam{get; set;}

		/// <value>Property <c>FloorBeamWidthOnX_Bx</c> represent the floor beam's length on the x direction.</value>
		public PhysicalLength FloorBeamWidthOnX_Bx{get; set;}

		/// <value>Property <c>FloorBeamWidthOnY_By</c> represent the floor beam's length on the y direction.</value>
		public PhysicalLength FloorBeamWidthOnY_By{get; set;}

		/// <value>Property <c>FloorBeamMaterial</c> represent the floor beam's material ENUM.</value>
		public BuildingMaterialEnum FloorBeamMaterial{get; set;}

		/// <value>Property <c>FloorBeamSectionArea</c> represent the floor beam's section area.</value>
		public PhysicalArea FloorBeamSectionArea{get; set;}

		/// <value>Property <c>FloorBeamDensity</c> represent the floor beam's density.</value>
		public PhysicalUnitWeight FloorBeamDensity{get; set;}

		/// <value>Property <c>NumberColumnOnX</c> represent the number of columns on the x direction.</value>
		public int NumberColumnOnX{get; set;}

		/// <value>Property <c>NumberColumnOnY</c> represent the number of columns on the y direction.</value>
		public int NumberColumnOnY{get; set;}

		/// <value>Property <c>ColumnWidthOnX_Bx</c> represent the columns' length on the x direction.</value>
		public PhysicalLength ColumnWidthOnX_Bx{get; set;}

		/// <value>Property <c>ColumnWidthOnY_By</c> represent the columns' length on the y direction.</value>
		public PhysicalLength ColumnWidthOnY_By{get; set;}

		/// <value>Property <c>AreColumnsCircular</c> represent the boolean that specifies if the columns are of type circular or rectangular.</value>
		public Boolean AreColumnsCircular{get; set;}

		/// <value>Property <c>ColumnRadius</c> represent the circular columns' radius.</value>
		public PhysicalLength ColumnRadius{get; set;}

		/// <value>Property <c>ColumnSectionArea</c> represent the columns' section area.</value>
		public PhysicalArea ColumnSectionArea{get; set;}

		/// <value>Property <c>ColumnMaterial</c> represent the columns' material.</value>
		public BuildingMaterialEnum ColumnMaterial{get; set;}

		/// <value>Property <c>ColumnDensity</c> represent the columns' density.</value>
		public PhysicalUnitWeight ColumnDensity{get; set;}

		/// <value>Property <c>FootingWidthOnX</c> represent the footings' length on the x direction.</value>
		public PhysicalLength FootingWidthOnX{get; set;}

		/// <value>Property <c>FootingWidthOnY</c> represent the footings' length on the y direction.</value>
		public PhysicalLength FootingWidthOnY{get; set;}

		/// <value>Property <c>FootingThickness</c> represent the footings' thickness.</value>
		public PhysicalLength FootingThickness{get; set;}

		/// <value>Property <c>UseGradeBeams</c> represent the boolean that specifies if the building uses grade beams.</value>
		public Boolean UseGradeBeams{get; set;}

		/// <value>Property <c>GradeBeamWidthOnX_Bx</c> represent the grade beams' length on the x direction.</value>
		public PhysicalLength GradeBeamWidthOnX_Bx{get; set;}

		/// <value>Property <c>GradeBeamWidthOnY_By</c> represent the grade beams' length on the y direction.</value>
		public PhysicalLength GradeBeamWidthOnY_By{get; set;}

		/// <value>Property <c>GradeBeamSectionArea</c> represent the grade beams' section area.</value>
		public PhysicalArea GradeBeamSectionArea{get; set;}

		/// <value>Property <c>UseMatFoundation</c> represent the boolean that specifies if the building uses a mat foundation.</value>
		public Boolean UseMatFoundation{get; set;}

		/// <value>Property <c>HasExteriorSuperstructureWall</c> represent the boolean that specifies if the building has an exterior wall on the superstructure.</value>
		public Boolean HasExteriorSuperstructureWall{get; set;}

		/// <value>Property <c>HasExteriorBasementWall</c> represent the boolean that specifies if the building has an exterior wall on the basement.</value>
		public Boolean HasExteriorBasementWall{get; set;}

		/// <value>Property <c>HasInteriorWall</c> represent the boolean that specifies if the building has interior walls .</value>
		public Boolean HasInteriorWall{get; set;}

		/// <value>Property <c>ExteriorSuperstructure_WallThickness</c> represent the exterior wall's thickness.</value>
		public PhysicalLength ExteriorSuperstructure_WallThickness{get; set;}

		/// <value>Property <c>ExteriorSuperstructure_WallDensity</c> represent the exterior wall's density.</value>
		public PhysicalUnitWeight ExteriorSuperstructure_WallDensity{get; set;}

		/// <value>Property <c>ExteriorSuperstructure_WallPercOpenSpace</c> represent the exterior wall's percentage of open space.</value>
		public PhysicalPure ExteriorSuperstructure_WallPercOpenSpace{get; set;}

		/// <value>Property <c>ExteriorBasement_WallThickness</c> represent the exterior wall's thickness.</value>
		public PhysicalLength ExteriorBasement_WallThickness{get; set;}

		/// <value>Property <c>ExteriorBasement_WallDensity</c> represent the exterior wall's density.</value>
		public PhysicalUnitWeight ExteriorBasement_WallDensity{get; set;}

		/// <value>Property <c>Interior_WallThickness</c> represent the interior's lwall thickness.</value>
		public PhysicalLength Interior_WallThickness{get; set;}

		/// <value>Property <c>Interior_WallDensity</c> represent the interior'wall density.</value>
		public PhysicalUnitWeight Interior_WallDensity{get; set;}

		/// <value>Property <c>Interior_WallPercOpenSpace</c> represent the interior'wall percentage of open space.</value>
		public PhysicalPure Interior_WallPercOpenSpace{get; set;}

		/// <value>Property <c>ReliefLoadCalculation</c> represent the boolean that tells if relief load calculation is activated.</value>
		public bool ReliefLoadCalculation{get; set;}

		/// <summary>
		/// Name may be null, and string concatenation then adds nothing, so the output reads "Name:
		/// obj:".
		/// </summary>
		public override string ToString()
		{
			return "[Building - Name:"+Name+" obj:"+base.ToString()+"]";
		}
	}
}
