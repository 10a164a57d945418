/*
 * Converts filtration settings between the model object FiltrationProperty and this transfer
 * object, which derives from it. CreateTO builds a transfer object from a model object, CreateMO
 * builds a plain model object from a transfer object, and Clone copies one transfer object. All
 * three keep the Id and copy the same set of properties. LineMeshSize and MaximumElementArea get
 * fresh physical-quantity instances, and a null source becomes an empty instance. The other
 * properties are assigned as they are. EqualsByContent compares the same properties one by one,
 * but it does not compare Id.
 */
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Represents a filtration property of the model.
    /// </summary>
    public class FiltrationPropertyTO : FiltrationProperty
    {
        #region Construction and Destruction

        /// <summary>
        /// Parameterless constructor, so the transfer object can be created without an Id, for
        /// example with an object initializer.
        /// </summary>
        public FiltrationPropertyTO()
        {
        }

        /// <summary>
        /// The Id is passed to the FiltrationProperty base constructor. Clone, CreateTO and
        /// CreateMO all use this path to keep the identity of their source.
        /// </summary>
        public FiltrationPropertyTO(int id) : base(id)
        {
        }

        #endregion Construction and Destruction

        #region Public Methods

        /// <summary>
        /// Copies this FiltrationPropertyTO instance based on his content.
        /// </summary>
        public FiltrationPropertyTO Clone()
        {
            // Returns a new instance with the same Id. LineMeshSize and MaximumElementArea are
            // rebuilt from their Value, so the clone does not share those two objects with this
            // instance. A null quantity becomes a new empty one, so neither property is null on
            // the result. This keeps EqualsByContent, which calls methods on both quantities,
            // usable on clones.
            return new FiltrationPropertyTO(Id)
            {
                LeftBoundaryCondition = LeftBoundaryCondition,
                RightBoundaryCondition = RightBoundaryCondition,
                UseLeftHorizontalCondition = UseLeftHorizontalCondition,
                UseMiddleHorizontalCondition = UseMiddleHorizontalCondition,
                UseRightHorizontalCondition = UseRightHorizontalCondition,
                LineMeshSize = (LineMeshSize == null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength() : new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(LineMeshSize.Value)),
                MaximumElementArea = (MaximumElementArea == null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalArea() : new ParatiePlusModel.Model.PhysicalQuantities.PhysicalArea(MaximumElementArea.Value)),
                ZeroPressureOnTopLeft = ZeroPressureOnTopLeft,
                ZeroPressureOnTopMiddle = ZeroPressureOnTopMiddle,
                ZeroPressureOnTopRight = ZeroPressureOnTopRight,
                ArrowAtGP = ArrowAtGP,
                ExtendedOutput = ExtendedOutput,
                DispTolerance = DispTolerance,
                MaxIteration = MaxIteration,
                LineSearch = LineSearch,
                UseOnlyTriangles = UseOnlyTriangles,
                UseParabolicElements = UseParabolicElements,
            };
        }

        #endregion Public Methods

        #region Public Static Methods

        /// <summary>
        /// Creates an FiltrationPropertyTO from an FiltrationProperty.
        /// </summary>
        /// <param name="filtrationProperty">
        /// Source FiltrationProperty
        /// </param>
        /// <returns>
        /// Created FiltrationPropertyTO.
        /// </returns>
        public static FiltrationPropertyTO CreateTO(FiltrationProperty filtrationProperty)
        {
            // Reads filtrationProperty.Id first, so the source must not be null. The property list
            // here matches Clone and CreateMO. A property added to FiltrationProperty has to be
            // added to all three initializers and to EqualsByContent, or it is silently dropped
            // when converting.
            return new FiltrationPropertyTO(filtrationProperty.Id)
            {
                LeftBoundaryCondition = filtrationProperty.LeftBoundaryCondition,
                RightBoundaryCondition = filtrationProperty.RightBoundaryCondition,
                UseLeftHorizontalCondition = filtrationProperty.UseLeftHorizontalCondition,
                UseMiddleHorizontalCondition = filtrationProperty.UseMiddleHorizontalCondition,
                UseRightHorizontalCondition = filtrationProperty.UseRightHorizontalCondition,
                LineMeshSize = (filtrationProperty.LineMeshSize == null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength() : new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(filtrationProperty.LineMeshSize.Value)),
                MaximumElementArea = (filtrationProperty.MaximumElementArea == null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalArea() : new ParatiePlusModel.Model.PhysicalQuantities.PhysicalArea(filtrationProperty.MaximumElementArea.Value)),
                ZeroPressureOnTopLeft = filtrationProperty.ZeroPressureOnTopLeft,
                ZeroPressureOnTopMiddle = filtrationProperty.ZeroPressureOnTopMiddle,
                ZeroPressureOnTopRight = filtrationProperty.ZeroPressureOnTopRight,
                ArrowAtGP = filtrationProperty.ArrowAtGP,
                ExtendedOutput = filtrationProperty.ExtendedOutput,
                DispTolerance = filtrationProperty.DispTolerance,
                MaxIteration = filtrationProperty.MaxIteration,
                LineSearch = filtrationProperty.LineSearch,
                UseOnlyTriangles = filtrationProperty.UseOnlyTriangles,
                UseParabolicElements = filtrationProperty.UseParabolicElements,
            };
        }

        /// <summary>
        /// Creates an FiltrationProperty from an FiltrationPropertyTO.
        /// </summary>
        /// <param name="filtrationProperty">
        /// Source FiltrationPropertyTO
        /// </param>
        /// <returns>
        /// Created FiltrationProperty.
        /// </returns>
        public static FiltrationProperty CreateMO(FiltrationPropertyTO filtrationProperty)
        {
            // Mirror of CreateTO. The result is a plain FiltrationProperty rather than a transfer
            // object, and it has the same Id. The null-to-empty rule for LineMeshSize and
            // MaximumElementArea applies here too, so the model object always gets non-null
            // quantities.
            return new FiltrationProperty(filtrationProperty.Id)
            {
                LeftBoundaryCondition = filtrationProperty.LeftBoundaryCondition,
                RightBoundaryCondition = filtrationProperty.RightBoundaryCondition,
                UseLeftHorizontalCondition = filtrationProperty.UseLeftHorizontalCondition,
                UseMiddleHorizontalCondition = filtrationProperty.UseMiddleHorizontalCondition,
                UseRightHorizontalCondition = filtrationProperty.UseRightHorizontalCondition,
                LineMeshSize = (filtrationProperty.LineMeshSize == null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength() : new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(filtrationProperty.LineMeshSize.Value)),
                MaximumElementArea = (filtrationProperty.MaximumElementArea == null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalArea() : new ParatiePlusModel.Model.PhysicalQuantities.PhysicalArea(filtrationProperty.MaximumElementArea.Value)),
                ZeroPressureOnTopLeft = filtrationProperty.ZeroPressureOnTopLeft,
                ZeroPressureOnTopMiddle = filtrationProperty.ZeroPressureOnTopMiddle,
                ZeroPressureOnTopRight = filtrationProperty.ZeroPressureOnTopRight,
                ArrowAtGP = filtrationProperty.ArrowAtGP,
                ExtendedOutput = filtrationProperty.ExtendedOutput,
                DispTolerance = filtrationProperty.DispTolerance,
                MaxIteration = filtrationProperty.MaxIteration,
                LineSearch = filtrationProperty.LineSearch,
                UseOnlyTriangles = filtrationProperty.UseOnlyTriangles,
                UseParabolicElements = filtrationProperty.UseParabolicElements,
            };
        }

        #endregion Public Static Methods

        /// <summary>
        /// Compares this instance of FiltrationPropertyTO with otherObject. The compare is based on
        /// the content of the instance.
        /// </summary>
        /// <param name="otherObject">
        /// FiltrationPropertyTO otherObject
        /// </param>
        /// <returns>
        /// true if both instances have the same content.
        /// </returns>
        public bool EqualsByContent(FiltrationPropertyTO otherObject)
        {
            // A null argument never matches. Each later check returns false at the first differing
            // property, so the order only affects how early a mismatch stops the comparison.
            if (otherObject == null)
            {
                return false;
            }
            if (base.LeftBoundaryCondition != otherObject.LeftBoundaryCondition)
            {
                return false;
            }
            if (base.RightBoundaryCondition != otherObject.RightBoundaryCondition)
            {
                return false;
            }
            if (!(base.UseLeftHorizontalCondition == otherObject.UseLeftHorizontalCondition))
            {
                return false;
            }
            if (!(base.UseRightHorizontalCondition == otherObject.UseRightHorizontalCondition))
            {
                return false;
            }
            if (base.UseMiddleHorizontalCondition != otherObject.UseMiddleHorizontalCondition)
            {
                return false;
            }
            // The two physical quantities are compared through their own EqualsByContent, passing
            // false, instead of by reference. This lets separately built instances with the same
            // content count as equal.
            if (!base.LineMeshSize.EqualsByContent(otherObject.LineMeshSize, false))
            {
                return false;
            }
            if (!base.MaximumElementArea.EqualsByContent(otherObject.MaximumElementArea, false))
            {
                return false;
            }
            if (base.ZeroPressureOnTopLeft != otherObject.ZeroPressureOnTopLeft)
            {
                return false;
            }
            if (base.ZeroPressureOnTopMiddle != otherObject.ZeroPressureOnTopMiddle)
            {
                return false;
            }
            if (base.ZeroPressureOnTopRight != otherObject.ZeroPressureOnTopRight)
            {
                return false;
            }
            if (base.ArrowAtGP != otherObject.ArrowAtGP)
            {
                return false;
            }
            if (base.ExtendedOutput != otherObject.ExtendedOutput)
            {
                return false;
            }
            if (base.DispTolerance != otherObject.DispTolerance)
            {
                return false;
            }
            if (base.MaxIteration != otherObject.MaxIteration)
            {
                return false;
            }
            if (base.LineSearch != otherObject.LineSearch)
            {
                return false;
            }
            if (base.UseOnlyTriangles != otherObject.UseOnlyTriangles)
            {
                return false;
            }
            if (base.UseParabolicElements != otherObject.UseParabolicElements)
            {
                return false;
            }

            // All checked properties matched. Id is not part of the check, so two objects with
            // different Ids but the same settings are reported equal.
            return true;
        }
    }
}
