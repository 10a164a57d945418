/*
 * Converts geogrid model objects into transfer objects and back, and also clones and compares
 * transfer objects. Each conversion builds a new object with the same Id and rebuilds every
 * physical quantity as a new instance from its Value. A missing quantity becomes a zero-valued
 * one, and the wall link is dropped by setting Wall to null. X2 and Spacing are the exception:
 * when Single is set, a missing value stays null; otherwise it becomes zero. The three coefficient
 * fields fall back to cohesion_coefficient, friction_coefficient and scale_effect_factor instead
 * of zero. EqualsByContent depends on the non-null quantities these builders guarantee.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Declares no fields of its own, so all its data lives in Geogrid, and an instance can be
    /// passed wherever a Geogrid is expected.
    /// </summary>
    public class GeogridTO : Geogrid
    {

        #region "Constructors"

        /// <summary>
        /// Leaves every property at whatever the Geogrid parameterless constructor sets, so none of
        /// the zero defaults applied by the builders below are guaranteed here.
        /// </summary>
        public GeogridTO() : base() { }

        /// <summary>
        /// The builders below use this overload to carry the source Id across, so a copy keeps the
        /// identity that EqualsByContent checks first.
        /// </summary>
        public GeogridTO(int id) : base(id) { }

        #endregion
        #region "Methods"

        /// <summary>
        /// Reads modelObject.Id before anything else, so a null argument throws a
        /// NullReferenceException, and nothing is returned.
        /// </summary>
        public static GeogridTO CreateTO(Geogrid modelObject)
        {
            // Each quantity is rebuilt with new from the source Value, so later edits to the
            // transfer object's quantities do not reach the model object's instances. As a worked
            // case, a null Angle becomes PhysicalAngle(0), and a null X2 becomes null when Single
            // is true but PhysicalLength(0) when Single is false. An X2 of 3 gives a new
            // PhysicalLength(3) either way. A null friction coefficient becomes
            // PhysicalPure(friction_coefficient). Wall is always null in the result.
            var transferObject = new GeogridTO(modelObject.Id)
            {
                GeogridType = modelObject.GeogridType,
                Angle = modelObject.Angle != null ? new PhysicalAngle(modelObject.Angle.Value) : new PhysicalAngle(0),
                HorizontalSpacing = modelObject.HorizontalSpacing != null ? new PhysicalLength(modelObject.HorizontalSpacing.Value) : new PhysicalLength(0),
                IsConnectedToSlaveNode = modelObject.IsConnectedToSlaveNode,
                Length = modelObject.Length != null ? new PhysicalLength(modelObject.Length.Value) : new PhysicalLength(0),
                Name = modelObject.Name,
                PreStress = modelObject.PreStress != null ? new PhysicalForce(modelObject.PreStress.Value) : new PhysicalForce(0),
                X = modelObject.X != null ? new PhysicalLength(modelObject.X.Value) : new PhysicalLength(0),
                Wall = null,
                X2 = modelObject.Single ? modelObject.X2 != null ? new PhysicalLength(modelObject.X2.Value) : null : modelObject.X2 != null ? new PhysicalLength(modelObject.X2.Value) : new PhysicalLength(0),
                Spacing = modelObject.Single ? modelObject.Spacing != null ? new PhysicalLength(modelObject.Spacing.Value) : null : modelObject.Spacing != null ? new PhysicalLength(modelObject.Spacing.Value) : new PhysicalLength(0),
                Geogrid_Alpha_Factor = modelObject.Geogrid_Alpha_Factor != null ? new PhysicalPure(modelObject.Geogrid_Alpha_Factor.Value) : new PhysicalPure(0),
                Geogrid_Tensile_Capacity = modelObject.Geogrid_Tensile_Capacity != null ? new PhysicalForcePerUnit(modelObject.Geogrid_Tensile_Capacity.Value) : new PhysicalForcePerUnit(0),
                SoilNail_Bond_Strength = modelObject.SoilNail_Bond_Strength != null ? new PhysicalPressure(modelObject.SoilNail_Bond_Strength.Value) : new PhysicalPressure(0),
                SoilNail_Dia = modelObject.SoilNail_Dia != null ? new PhysicalLength(modelObject.SoilNail_Dia.Value) : new PhysicalLength(0),
                SoilNail_Horizontal_Spacing = modelObject.SoilNail_Horizontal_Spacing != null ? new PhysicalLength(modelObject.SoilNail_Horizontal_Spacing.Value) : new PhysicalLength(0),
                SoilNail_Tensile_Capacity = modelObject.SoilNail_Tensile_Capacity != null ? new PhysicalForce(modelObject.SoilNail_Tensile_Capacity.Value) : new PhysicalForce(0),
                SoilNail_Use_Element_Bond_Strength = modelObject.SoilNail_Use_Element_Bond_Strength,
                NeglectVerticalStress = modelObject.NeglectVerticalStress,
                Geogrid_NeglectFrontEnd = modelObject.Geogrid_NeglectFrontEnd,
                Geogrid_Tensile_Capacity_Factor_FrontEnd = modelObject.Geogrid_Tensile_Capacity_Factor_FrontEnd != null ? new PhysicalPure(modelObject.Geogrid_Tensile_Capacity_Factor_FrontEnd.Value.Value) : new PhysicalPure(0),
                Geogrid_cohesion_coefficient = modelObject.Geogrid_cohesion_coefficient != null ? new PhysicalPure(modelObject.Geogrid_cohesion_coefficient.Value.Value) : new PhysicalPure(cohesion_coefficient),
                Geogrid_friction_coefficient = modelObject.Geogrid_friction_coefficient != null ? new PhysicalPure(modelObject.Geogrid_friction_coefficient.Value.Value) : new PhysicalPure(friction_coefficient),
                Geogrid_scale_effect_factor = modelObject.Geogrid_scale_effect_factor != null ? new PhysicalPure(modelObject.Geogrid_scale_effect_factor.Value.Value) : new PhysicalPure(scale_effect_factor),
                Single = modelObject.Single,
                CatalogManufacture = modelObject.CatalogManufacture,
                CatalogModel = modelObject.CatalogModel,
                CatalogType = modelObject.CatalogType
            };
            return transferObject;
        }

        /// <summary>
        /// The result is created with new Geogrid, so its runtime type is plain Geogrid, not
        /// GeogridTO. It uses the same replacement rules as CreateTO, so CreateTO(CreateMO(t))
        /// reproduces t's values, with missing quantities turned into zero or the coefficient
        /// defaults and Wall set to null.
        /// </summary>
        public static Geogrid CreateMO(GeogridTO transferObject)
        {
            // The null-to-zero rules here match CreateTO and Clone field for field. A field added
            // to or defaulted differently in only one of the three builders would make a round
            // trip or a clone change that field's value.
            var modelObject = new Geogrid(transferObject.Id)
            {
                GeogridType = transferObject.GeogridType,
                Angle = transferObject.Angle != null ? new PhysicalAngle(transferObject.Angle.Value) : new PhysicalAngle(0),
                HorizontalSpacing = transferObject.HorizontalSpacing != null ? new PhysicalLength(transferObject.HorizontalSpacing.Value) : new PhysicalLength(0),
                IsConnectedToSlaveNode = transferObject.IsConnectedToSlaveNode,
                Length = transferObject.Length != null ? new PhysicalLength(transferObject.Length.Value) : new PhysicalLength(0),
                Name = transferObject.Name,
                PreStress = transferObject.PreStress != null ? new PhysicalForce(transferObject.PreStress.Value) : new PhysicalForce(0),
                X = transferObject.X != null ? new PhysicalLength(transferObject.X.Value) : new PhysicalLength(0),
                Wall = null,
                X2 = transferObject.Single ? transferObject.X2 != null ? new PhysicalLength(transferObject.X2.Value) : null : transferObject.X2 != null ? new PhysicalLength(transferObject.X2.Value) : new PhysicalLength(0),
                Spacing = transferObject.Single ? transferObject.Spacing != null ? new PhysicalLength(transferObject.Spacing.Value) : null : transferObject.Spacing != null ? new PhysicalLength(transferObject.Spacing.Value) : new PhysicalLength(0),
                Geogrid_Alpha_Factor = transferObject.Geogrid_Alpha_Factor != null ? new PhysicalPure(transferObject.Geogrid_Alpha_Factor.Value) : new PhysicalPure(0),
                Geogrid_Tensile_Capacity = transferObject.Geogrid_Tensile_Capacity != null ? new PhysicalForcePerUnit(transferObject.Geogrid_Tensile_Capacity.Value) : new PhysicalForcePerUnit(0),
                SoilNail_Bond_Strength = transferObject.SoilNail_Bond_Strength != null ? new PhysicalPressure(transferObject.SoilNail_Bond_Strength.Value) : new PhysicalPressure(0),
                SoilNail_Dia = transferObject.SoilNail_Dia != null ? new PhysicalLength(transferObject.SoilNail_Dia.Value) : new PhysicalLength(0),
                SoilNail_Horizontal_Spacing = transferObject.SoilNail_Horizontal_Spacing != null ? new PhysicalLength(transferObject.SoilNail_Horizontal_Spacing.Value) : new PhysicalLength(0),
                SoilNail_Tensile_Capacity = transferObject.SoilNail_Tensile_Capacity != null ? new PhysicalForce(transferObject.SoilNail_Tensile_Capacity.Value) : new PhysicalForce(0),
                SoilNail_Use_Element_Bond_Strength = transferObject.SoilNail_Use_Element_Bond_Strength,
                Geogrid_NeglectFrontEnd = transferObject.Geogrid_NeglectFrontEnd,
                NeglectVerticalStress = transferObject.NeglectVerticalStress,
                Geogrid_Tensile_Capacity_Factor_FrontEnd = transferObject.Geogrid_Tensile_Capacity_Factor_FrontEnd != null ? new PhysicalPure(transferObject.Geogrid_Tensile_Capacity_Factor_FrontEnd.Value.Value) : new PhysicalPure(0),
                Geogrid_cohesion_coefficient = transferObject.Geogrid_cohesion_coefficient != null ? new PhysicalPure(transferObject.Geogrid_cohesion_coefficient.Value.Value) : new PhysicalPure(cohesion_coefficient),
                Geogrid_friction_coefficient = transferObject.Geogrid_friction_coefficient != null ? new PhysicalPure(transferObject.Geogrid_friction_coefficient.Value.Value) : new PhysicalPure(friction_coefficient),
                Geogrid_scale_effect_factor = transferObject.Geogrid_scale_effect_factor != null ? new PhysicalPure(transferObject.Geogrid_scale_effect_factor.Value.Value) : new PhysicalPure(scale_effect_factor),
                Single = transferObject.Single,
                CatalogManufacture = transferObject.CatalogManufacture,
                CatalogModel = transferObject.CatalogModel,
                CatalogType = transferObject.CatalogType
            };
            return modelObject;
        }

        /// <summary>
        /// Produces one transfer object per model object, in the same order, and leaves the input
        /// list unchanged. An empty list gives an empty result. A null list throws when the foreach
        /// starts, and a null element throws inside CreateTO.
        /// </summary>
        public static List<GeogridTO> CreateTOList(List<Geogrid> modelObjects)
        {
            var transferObjects = new List<GeogridTO>();
            foreach (var modelObject in modelObjects)
            {
                // Each element goes through the same null-to-default rules as a single CreateTO
                // call, so list conversion and one-by-one conversion give equal results.
                var transferObject = CreateTO(modelObject);
                transferObjects.Add(transferObject);
            }
            return transferObjects;
        }


        /// <summary>
        /// Copies every field into fresh quantity instances, so the clone can be edited without
        /// touching the source's quantities. The clone keeps the source Id, so
        /// EqualsByContent(source) is decided by content alone. Wall is not carried over and is
        /// null on the clone. A null geogridTO throws when its Id is read.
        /// </summary>
        public static GeogridTO Clone(GeogridTO geogridTO)
        {
            // A source built by CreateTO already has zeros for its missing quantities, so the zero
            // fallbacks here matter only for objects filled in some other way.
            var clonedGeogrid = new GeogridTO(geogridTO.Id)
            {
                GeogridType = geogridTO.GeogridType,
                Angle = geogridTO.Angle != null ? new PhysicalAngle(geogridTO.Angle.Value) : new PhysicalAngle(0),
                HorizontalSpacing = geogridTO.HorizontalSpacing != null ? new PhysicalLength(geogridTO.HorizontalSpacing.Value) : new PhysicalLength(0),
                IsConnectedToSlaveNode = geogridTO.IsConnectedToSlaveNode,
                Length = geogridTO.Length != null ? new PhysicalLength(geogridTO.Length.Value) : new PhysicalLength(0),
                Name = geogridTO.Name,
                PreStress = geogridTO.PreStress != null ? new PhysicalForce(geogridTO.PreStress.Value) : new PhysicalForce(0),
                X = geogridTO.X != null ? new PhysicalLength(geogridTO.X.Value) : new PhysicalLength(0),
                Wall = null,
                X2 = geogridTO.Single ? geogridTO.X2 != null ? new PhysicalLength(geogridTO.X2.Value) : null : geogridTO.X2 != null ? new PhysicalLength(geogridTO.X2.Value) : new PhysicalLength(0),
                Spacing = geogridTO.Single ? geogridTO.Spacing != null ? new PhysicalLength(geogridTO.Spacing.Value) : null : geogridTO.Spacing != null ? new PhysicalLength(geogridTO.Spacing.Value) : new PhysicalLength(0),
                Geogrid_Alpha_Factor = geogridTO.Geogrid_Alpha_Factor != null ? new PhysicalPure(geogridTO.Geogrid_Alpha_Factor.Value) : new PhysicalPure(0),
                Geogrid_Tensile_Capacity = geogridTO.Geogrid_Tensile_Capacity != null ? new PhysicalForcePerUnit(geogridTO.Geogrid_Tensile_Capacity.Value) : new PhysicalForcePerUnit(0),
                SoilNail_Bond_Strength = geogridTO.SoilNail_Bond_Strength != null ? new PhysicalPressure(geogridTO.SoilNail_Bond_Strength.Value) : new PhysicalPressure(0),
                SoilNail_Dia = geogridTO.SoilNail_Dia != null ? new PhysicalLength(geogridTO.SoilNail_Dia.Value) : new PhysicalLength(0),
                SoilNail_Horizontal_Spacing = geogridTO.SoilNail_Horizontal_Spacing != null ? new PhysicalLength(geogridTO.SoilNail_Horizontal_Spacing.Value) : new PhysicalLength(0),
                SoilNail_Tensile_Capacity = geogridTO.SoilNail_Tensile_Capacity != null ? new PhysicalForce(geogridTO.SoilNail_Tensile_Capacity.Value) : new PhysicalForce(0),
                SoilNail_Use_Element_Bond_Strength = geogridTO.SoilNail_Use_Element_Bond_Strength,
                NeglectVerticalStress = geogridTO.NeglectVerticalStress,
                Geogrid_NeglectFrontEnd = geogridTO.Geogrid_NeglectFrontEnd,
                Geogrid_Tensile_Capacity_Factor_FrontEnd = geogridTO.Geogrid_Tensile_Capacity_Factor_FrontEnd != null ? new PhysicalPure(geogridTO.Geogrid_Tensile_Capacity_Factor_FrontEnd.Value.Value) : new PhysicalPure(0),
                Geogrid_cohesion_coefficient = geogridTO.Geogrid_cohesion_coefficient != null ? new PhysicalPure(geogridTO.Geogrid_cohesion_coefficient.Value.Value) : new PhysicalPure(cohesion_coefficient),
                Geogrid_friction_coefficient = geogridTO.Geogrid_friction_coefficient != null ? new PhysicalPure(geogridTO.Geogrid_friction_coefficient.Value.Value) : new PhysicalPure(friction_coefficient),
                Geogrid_scale_effect_factor = geogridTO.Geogrid_scale_effect_factor != null ? new PhysicalPure(geogridTO.Geogrid_scale_effect_factor.Value.Value) : new PhysicalPure(scale_effect_factor),
                Single = geogridTO.Single,
                CatalogManufacture = geogridTO.CatalogManufacture,
                CatalogModel = geogridTO.CatalogModel,
                CatalogType = geogridTO.CatalogType
            };
            return clonedGeogrid;
        }

        /// <summary>
        /// Compares the fields one at a time and returns false at the first mismatch, so later
        /// checks are never reached once a difference is found. Wall is not compared, so two
        /// objects that differ only in Wall count as equal.
        /// </summary>
        public bool EqualsByContent(GeogridTO otherObject)
        {
            // A null other object is never equal, and the check comes before any of its members
            // are read.
            if (otherObject is null)
            {
                return false;
            }

            // Two objects with identical content but different Ids are unequal, because Id is
            // compared before any value.
            if (Id != otherObject.Id)
            {
                return false;
            }

            if (GeogridType != otherObject.GeogridType)
            {
                return false;
            }

            if (Name != otherObject.Name)
            {
                return false;
            }

            // This call and the similar ones for HorizontalSpacing, Length, PreStress, X, the
            // alpha factor, the tensile capacity and the soil nail quantities are made on this
            // object's instance, so each of those must be non-null on this side. Objects from
            // CreateTO, CreateMO or Clone always meet this, but one made with the bare
            // constructors may not.
            if (!Angle.EqualsByContent(otherObject.Angle, false))
            {
                return false;
            }

            if (!HorizontalSpacing.EqualsByContent(otherObject.HorizontalSpacing, false))
            {
                return false;
            }

            if (IsConnectedToSlaveNode != otherObject.IsConnectedToSlaveNode)
            {
                return false;
            }

            if (!Length.EqualsByContent(otherObject.Length, false))
            {
                return false;
            }

            if (!PreStress.EqualsByContent(otherObject.PreStress, false))
            {
                return false;
            }


            if (!X.EqualsByContent(otherObject.X, false))
            {
                return false;
            }

            // X2 may be null when Single is true, so the comparison is null-aware. Both null
            // counts as a match, exactly one null is a mismatch, and only when both are present is
            // EqualsByContent called. As an example, null against PhysicalLength(0) is unequal
            // even though a non-Single conversion would have turned that null into zero.
            if (X2 is null && otherObject.X2 is not null || X2 is not null && otherObject.X2 is null || X2 is not null && otherObject.X2 is not null && !X2.EqualsByContent(otherObject.X2, false))
            {
                return false;
            }

            // Applies the same three-way null handling as X2, because Spacing also stays null
            // under Single.
            if (Spacing is null && otherObject.Spacing is not null || Spacing is not null && otherObject.Spacing is null || Spacing is not null && otherObject.Spacing is not null && !Spacing.EqualsByContent(otherObject.Spacing, false))
            {
                return false;
            }

            if (!Geogrid_Alpha_Factor.EqualsByContent(otherObject.Geogrid_Alpha_Factor, false))
            {
                return false;
            }

            if (!Geogrid_Tensile_Capacity.EqualsByContent(otherObject.Geogrid_Tensile_Capacity, false))
            {
                return false;
            }

            if (!SoilNail_Bond_Strength.EqualsByContent(otherObject.SoilNail_Bond_Strength, false))
            {
                return false;
            }

            if (!SoilNail_Dia.EqualsByContent(otherObject.SoilNail_Dia, false))
            {
                return false;
            }

            if (!SoilNail_Horizontal_Spacing.EqualsByContent(otherObject.SoilNail_Horizontal_Spacing, false))
            {
                return false;
            }

            if (!SoilNail_Tensile_Capacity.EqualsByContent(otherObject.SoilNail_Tensile_Capacity, false))
            {
                return false;
            }

            // The plain flags are compared with != because they are copied directly, never
            // replaced by defaults, in the builders.
            if (SoilNail_Use_Element_Bond_Strength != otherObject.SoilNail_Use_Element_Bond_Strength)
            {
                return false;
            }

            if (Geogrid_NeglectFrontEnd != otherObject.Geogrid_NeglectFrontEnd)
            {
                return false;
            }
            if (NeglectVerticalStress != otherObject.NeglectVerticalStress)
            {
                return false;
            }

            // These four PhysicalPure fields use the != operator instead of EqualsByContent. Their
            // result therefore follows whatever equality PhysicalPure's operators define, not the
            // content comparison used for the other quantities.
            if (Geogrid_Tensile_Capacity_Factor_FrontEnd != otherObject.Geogrid_Tensile_Capacity_Factor_FrontEnd)
            {
                return false;
            }

            if (Geogrid_cohesion_coefficient != otherObject.Geogrid_cohesion_coefficient)
            {
                return false;
            }

            if (Geogrid_friction_coefficient != otherObject.Geogrid_friction_coefficient)
            {
                return false;
            }

            if (Geogrid_scale_effect_factor != otherObject.Geogrid_scale_effect_factor)
            {
                return false;
            }

            // Single is compared after X2 and Spacing. Two objects whose null patterns already
            // differ have returned false before this point.
            if (Single != otherObject.Single)
            {
                return false;
            }

            // The three catalog fields are checked last, with plain !=, because the builders copy
            // them as they are.
            if (CatalogType != otherObject.CatalogType)
            {
                return false;
            }

            if (CatalogManufacture != otherObject.CatalogManufacture)
            {
                return false;
            }

            if (CatalogModel != otherObject.CatalogModel)
            {
                return false;
            }

            // Reached only when every compared field matched. Wall played no part in the result.
            return true;
        }

        #endregion
    }
}
