/*
 * Collects the settings of a filtration analysis: the left and right edge boundary conditions,
 * horizontal-condition and zero-pressure flags on top, mesh sizing, output options and iteration
 * controls.
 */
using System;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{
    public class FiltrationProperty : BaseModelObject
    {

        /// <summary>
        /// Defaults are line mesh size 0.25, maximum element area 0.0, DispTolerance 0.001 and 40
        /// iterations, with line search and triangle-only meshing on and parabolic elements,
        /// extended output, ArrowAtGP and the three zero-pressure flags off.
        /// </summary>
        public FiltrationProperty()
        {
            ZeroPressureOnTopLeft = false;
            ZeroPressureOnTopMiddle = false;
            ZeroPressureOnTopRight = false;
            LineMeshSize = new PhysicalLength(0.25);
            MaximumElementArea = new PhysicalArea(0.0);
            ArrowAtGP = false;
            ExtendedOutput = false;
            DispTolerance = 0.001;
            MaxIteration = 40;
            LineSearch = true;
            UseOnlyTriangles = true;
            UseParabolicElements = false;

        }

        public FiltrationProperty(Int32 id)
            : this()
        {
            Id = id;
        }

        /// <summary>
        /// The constructor doesn't set these, so both edge conditions start at the enum's default
        /// member and the three Use...HorizontalCondition flags start false.
        /// </summary>
        public EdgeBoundaryConditionEnum LeftBoundaryCondition { get; set; }
        public EdgeBoundaryConditionEnum RightBoundaryCondition { get; set; }
        public Boolean UseLeftHorizontalCondition { get; set; }
        public Boolean ZeroPressureOnTopLeft { get; set; }
        public Boolean UseMiddleHorizontalCondition { get; set; }
        public Boolean ZeroPressureOnTopMiddle { get; set; }
        public Boolean UseRightHorizontalCondition { get; set; }
        public Boolean ZeroPressureOnTopRight { get; set; }

        public PhysicalLength LineMeshSize { get; set; }
        public PhysicalArea MaximumElementArea { get; set; }
        public Boolean ExtendedOutput { get; set; }
        public Boolean ArrowAtGP { get; set; }
        
        public Double DispTolerance { get; set; }
        public Int32 MaxIteration { get; set; }
        public Boolean LineSearch { get; set; }
        public Boolean UseOnlyTriangles { get; set; }
        public Boolean UseParabolicElements { get; set; }
    }
}
