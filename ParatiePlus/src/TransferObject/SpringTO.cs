/*
 * Converts spring data from the model's Spring objects into SpringTO copies and back, copies those
 * copies, and compares two of them. CreateTO and CreateTOList build copies from model objects.
 * Clone copies a copy. CreateMO turns a copy back into a model Spring, fetching its wall and waler
 * again by Id through ServiceLocator services. Each physical quantity is rebuilt from its Value,
 * so a null quantity on the source becomes a zero-valued one on the result. EqualsByContent checks
 * two copies for equal Id, values and linked wall and waler.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.Util;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// The transfer object is itself a Spring, so it carries every Spring property; the static
    /// methods below convert between it and the model Spring.
    /// </summary>
    public class SpringTO : Spring
    {
        /// <summary>
        /// This parameterless constructor leaves the properties to the Spring base constructor; the
        /// static methods here use the Id overload instead.
        /// </summary>
        public SpringTO() : base()
        {
        }

        /// <summary>
        /// Passes id to the Spring constructor; CreateTO and Clone use this overload so a copy
        /// keeps its source's Id.
        /// </summary>
        public SpringTO(int id) : base(id)
        {
        }

        /// <summary>
        /// Builds a transfer object from a model Spring. Quantities become new objects built from
        /// their Value. Wall is converted through WallTO.CreateTO, while Waler is assigned directly
        /// rather than rebuilt. modelObject must be non-null, since its properties are read without
        /// a check.
        /// </summary>
        public static SpringTO CreateTO(Spring modelObject)
        {
            // Id goes through the constructor and all other properties are set in the initializer.
            // For example, a model with PreStress null and Angle holding 30 gives a copy with
            // PreStress = new PhysicalForce(0d) and Angle = a new PhysicalAngle(30), an object
            // separate from the model's.
            SpringTO springTO = new SpringTO(modelObject.Id)
            {
                Angle = (modelObject.Angle != null) ? new PhysicalAngle(modelObject.Angle.Value) : new PhysicalAngle(0d),
                Name = modelObject.Name,
                PreStress = (modelObject.PreStress != null) ? new PhysicalForce(modelObject.PreStress.Value) : new PhysicalForce(0d),
                Z = (modelObject.Z != null) ? new PhysicalLength(modelObject.Z.Value) : new PhysicalLength(0d),
                HorizontalSpacing = (modelObject.HorizontalSpacing != null) ? new PhysicalLength(modelObject.HorizontalSpacing.Value) : new PhysicalLength(0d),
                IsConnectedToSlaveNode = modelObject.IsConnectedToSlaveNode,

                TranslationalStiffness = (modelObject.TranslationalStiffness != null)
                    ? new PhysicalLoad(modelObject.TranslationalStiffness.Value)
                    : new PhysicalLoad(0d),
                RotationalStiffness = (modelObject.RotationalStiffness != null)
                    ? new PhysicalRotationStiffness(modelObject.RotationalStiffness.Value)
                    : new PhysicalRotationStiffness(0d),
                TranslationalPlasticLimit = (modelObject.TranslationalPlasticLimit != null)
                    ? new PhysicalForce(modelObject.TranslationalPlasticLimit.Value)
                    : new PhysicalForce(0d),
                RotationalPlasticLimit = (modelObject.RotationalPlasticLimit != null)
                    ? new PhysicalMoment(modelObject.RotationalPlasticLimit.Value)
                    : new PhysicalMoment(0d),

                SpringType = modelObject.SpringType,
                SpringBehaviour = modelObject.SpringBehaviour,

                Wall = WallTO.CreateTO(modelObject.Wall),

                IsRigidSupport = modelObject.IsRigidSupport,
                BaseShape = modelObject.BaseShape,
                BaseWidth = (modelObject.BaseWidth != null) ? new PhysicalLength(modelObject.BaseWidth.Value) : new PhysicalLength(0d),
                BaseLength = (modelObject.BaseLength != null) ? new PhysicalLength(modelObject.BaseLength.Value) : new PhysicalLength(0d),
                BaseDia = (modelObject.BaseDia != null) ? new PhysicalLength(modelObject.BaseDia.Value) : new PhysicalLength(0d),
                BaseQultimate = (modelObject.BaseQultimate != null) ? new PhysicalPressure(modelObject.BaseQultimate.Value) : new PhysicalPressure(0d),
                BaseQcritical = (modelObject.BaseQcritical != null) ? new PhysicalPressure(modelObject.BaseQcritical.Value) : new PhysicalPressure(0d),
                BaseYcritical = (modelObject.BaseYcritical != null) ? new PhysicalLength(modelObject.BaseYcritical.Value) : new PhysicalLength(0d),
                BaseGinit = (modelObject.BaseGinit != null) ? new PhysicalPressure(modelObject.BaseGinit.Value) : new PhysicalPressure(0d),
                BasePoissonRatio = (modelObject.BasePoissonRatio != null) ? new PhysicalPure(modelObject.BasePoissonRatio.Value) : new PhysicalPure(0d),
                BaseKinit = (modelObject.BaseKinit != null) ? new PhysicalTranslationalStiffness(modelObject.BaseKinit.Value) : new PhysicalTranslationalStiffness(0d),
                BasePlimit = (modelObject.BasePlimit != null) ? new PhysicalForce(modelObject.BasePlimit.Value) : new PhysicalForce(0d),

                HasWaler = modelObject.HasWaler,
                Waler = modelObject.Waler,
            };

            return springTO;
        }

        /// <summary>
        /// Turns a transfer object back into a model Spring, mirroring CreateTO field for field
        /// with the same zero defaults for null quantities. Links to other objects are resolved
        /// through services by Id instead of being copied, so the result points at the instances
        /// those services return.
        /// </summary>
        public static Spring CreateMO(SpringTO transferObject)
        {
            // Wall is not converted from transferObject.Wall; only its Id is read and the model
            // wall is looked up through MainModelService, so transferObject.Wall must be set
            // before calling.
            Spring spring = new Spring(transferObject.Id)
            {
                Angle = (transferObject.Angle != null) ? new PhysicalAngle(transferObject.Angle.Value) : new PhysicalAngle(0d),
                Name = transferObject.Name,
                PreStress = (transferObject.PreStress != null) ? new PhysicalForce(transferObject.PreStress.Value) : new PhysicalForce(0d),
                Z = (transferObject.Z != null) ? new PhysicalLength(transferObject.Z.Value) : new PhysicalLength(0d),
                HorizontalSpacing = (transferObject.HorizontalSpacing != null) ? new PhysicalLength(transferObject.HorizontalSpacing.Value) : new PhysicalLength(0d),
                IsConnectedToSlaveNode = transferObject.IsConnectedToSlaveNode,

                TranslationalStiffness = (transferObject.TranslationalStiffness != null)
                    ? new PhysicalLoad(transferObject.TranslationalStiffness.Value)
                    : new PhysicalLoad(0d),
                RotationalStiffness = (transferObject.RotationalStiffness != null)
                    ? new PhysicalRotationStiffness(transferObject.RotationalStiffness.Value)
                    : new PhysicalRotationStiffness(0d),
                TranslationalPlasticLimit = (transferObject.TranslationalPlasticLimit != null)
                    ? new PhysicalForce(transferObject.TranslationalPlasticLimit.Value)
                    : new PhysicalForce(0d),
                RotationalPlasticLimit = (transferObject.RotationalPlasticLimit != null)
                    ? new PhysicalMoment(transferObject.RotationalPlasticLimit.Value)
                    : new PhysicalMoment(0d),

                SpringType = transferObject.SpringType,
                SpringBehaviour = transferObject.SpringBehaviour,

                Wall = ServiceLocator.MainModelService.GetWallById(transferObject.Wall.Id),

                IsRigidSupport = transferObject.IsRigidSupport,
                BaseShape = transferObject.BaseShape,
                BaseWidth = (transferObject.BaseWidth != null) ? new PhysicalLength(transferObject.BaseWidth.Value) : new PhysicalLength(0d),
                BaseLength = (transferObject.BaseLength != null) ? new PhysicalLength(transferObject.BaseLength.Value) : new PhysicalLength(0d),
                BaseDia = (transferObject.BaseDia != null) ? new PhysicalLength(transferObject.BaseDia.Value) : new PhysicalLength(0d),
                BaseQultimate = (transferObject.BaseQultimate != null) ? new PhysicalPressure(transferObject.BaseQultimate.Value) : new PhysicalPressure(0d),
                BaseQcritical = (transferObject.BaseQcritical != null) ? new PhysicalPressure(transferObject.BaseQcritical.Value) : new PhysicalPressure(0d),
                BaseYcritical = (transferObject.BaseYcritical != null) ? new PhysicalLength(transferObject.BaseYcritical.Value) : new PhysicalLength(0d),
                BaseGinit = (transferObject.BaseGinit != null) ? new PhysicalPressure(transferObject.BaseGinit.Value) : new PhysicalPressure(0d),
                BasePoissonRatio = (transferObject.BasePoissonRatio != null) ? new PhysicalPure(transferObject.BasePoissonRatio.Value) : new PhysicalPure(0d),
                BaseKinit = (transferObject.BaseKinit != null) ? new PhysicalTranslationalStiffness(transferObject.BaseKinit.Value) : new PhysicalTranslationalStiffness(0d),
                BasePlimit = (transferObject.BasePlimit != null) ? new PhysicalForce(transferObject.BasePlimit.Value) : new PhysicalForce(0d),

                HasWaler = transferObject.HasWaler,
            };

            // Waler的处理放在这
            if (transferObject.Waler != null)
            {
                // The transfer object's waler is used only for its Id; the model Spring gets the
                // instance that WalerService returns for that Id, not the object held by the
                // transfer object. When Waler is null, this method leaves spring.Waler unassigned.
                Waler waler = ServiceLocator.WalerService.GetWalerById(transferObject.Waler.Id);
                spring.Waler = waler;
            }

            // Apart from the wall and waler taken from the services, each quantity on the returned
            // Spring is a new object, so later edits to the quantities of transferObject don't
            // change it.
            return spring;
        }

        /// <summary>
        /// Converts each model Spring with CreateTO and keeps the input order, so item i of the
        /// result comes from item i of modelObjects. An empty list gives an empty list, a null list
        /// throws when foreach starts, and a null element throws inside CreateTO.
        /// </summary>
        public static System.Collections.Generic.List<SpringTO> CreateTOList(System.Collections.Generic.List<Spring> modelObjects)
        {
            System.Collections.Generic.List<SpringTO> springTOs = new System.Collections.Generic.List<SpringTO>();
            foreach (Spring modelObject in modelObjects)
            {
                SpringTO springTO = CreateTO(modelObject);
                springTOs.Add(springTO);
            }
            return springTOs;
        }

        /// <summary>
        /// Copies a transfer object the same way CreateTO copies a model, except that Wall goes
        /// through WallTO.Clone. Quantities are new objects, so editing the clone's values in place
        /// leaves springTO untouched, but Waler is assigned directly as in CreateTO.
        /// </summary>
        public static SpringTO Clone(SpringTO springTO)
        {
            // springTO must be non-null; as in CreateTO, a null quantity on the source becomes a
            // zero-valued one, so the clone's quantities are never null.
            SpringTO clonedSpringTO = new SpringTO(springTO.Id)
            {
                Angle = (springTO.Angle != null) ? new PhysicalAngle(springTO.Angle.Value) : new PhysicalAngle(0d),
                Name = springTO.Name,
                PreStress = (springTO.PreStress != null) ? new PhysicalForce(springTO.PreStress.Value) : new PhysicalForce(0d),
                Z = (springTO.Z != null) ? new PhysicalLength(springTO.Z.Value) : new PhysicalLength(0d),
                HorizontalSpacing = (springTO.HorizontalSpacing != null) ? new PhysicalLength(springTO.HorizontalSpacing.Value) : new PhysicalLength(0d),
                IsConnectedToSlaveNode = springTO.IsConnectedToSlaveNode,

                TranslationalStiffness = (springTO.TranslationalStiffness != null)
                    ? new PhysicalLoad(springTO.TranslationalStiffness.Value)
                    : new PhysicalLoad(0d),
                RotationalStiffness = (springTO.RotationalStiffness != null)
                    ? new PhysicalRotationStiffness(springTO.RotationalStiffness.Value)
                    : new PhysicalRotationStiffness(0d),
                TranslationalPlasticLimit = (springTO.TranslationalPlasticLimit != null)
                    ? new PhysicalForce(springTO.TranslationalPlasticLimit.Value)
                    : new PhysicalForce(0d),
                RotationalPlasticLimit = (springTO.RotationalPlasticLimit != null)
                    ? new PhysicalMoment(springTO.RotationalPlasticLimit.Value)
                    : new PhysicalMoment(0d),

                SpringType = springTO.SpringType,
                SpringBehaviour = springTO.SpringBehaviour,

                Wall = WallTO.Clone(springTO.Wall),

                IsRigidSupport = springTO.IsRigidSupport,
                BaseShape = springTO.BaseShape,
                BaseWidth = (springTO.BaseWidth != null) ? new PhysicalLength(springTO.BaseWidth.Value) : new PhysicalLength(0d),
                BaseLength = (springTO.BaseLength != null) ? new PhysicalLength(springTO.BaseLength.Value) : new PhysicalLength(0d),
                BaseDia = (springTO.BaseDia != null) ? new PhysicalLength(springTO.BaseDia.Value) : new PhysicalLength(0d),
                BaseQultimate = (springTO.BaseQultimate != null) ? new PhysicalPressure(springTO.BaseQultimate.Value) : new PhysicalPressure(0d),
                BaseQcritical = (springTO.BaseQcritical != null) ? new PhysicalPressure(springTO.BaseQcritical.Value) : new PhysicalPressure(0d),
                BaseYcritical = (springTO.BaseYcritical != null) ? new PhysicalLength(springTO.BaseYcritical.Value) : new PhysicalLength(0d),
                BaseGinit = (springTO.BaseGinit != null) ? new PhysicalPressure(springTO.BaseGinit.Value) : new PhysicalPressure(0d),
                BasePoissonRatio = (springTO.BasePoissonRatio != null) ? new PhysicalPure(springTO.BasePoissonRatio.Value) : new PhysicalPure(0d),
                BaseKinit = (springTO.BaseKinit != null) ? new PhysicalTranslationalStiffness(springTO.BaseKinit.Value) : new PhysicalTranslationalStiffness(0d),
                BasePlimit = (springTO.BasePlimit != null) ? new PhysicalForce(springTO.BasePlimit.Value) : new PhysicalForce(0d),

                HasWaler = springTO.HasWaler,
                Waler = springTO.Waler,
            };

            return clonedSpringTO;
        }

        /// <summary>
        /// Returns true only when every compared property matches, stopping at the first
        /// difference. A null argument gives false. Id is part of the comparison, so two springs
        /// with identical values but different Ids are not equal.
        /// </summary>
        public bool EqualsByContent(SpringTO? otherObject)
        {
            if (otherObject == null)
            {
                return false;
            }
            if (this.Id != otherObject.Id)
            {
                return false;
            }
            if (this.Name != otherObject.Name)
            {
                return false;
            }
            // The ! operators assume this object's quantities are set; copies made by CreateTO or
            // Clone hold no null here, because those methods replace nulls with zero values. The
            // other object's quantities are passed as they are, so their null handling is up to
            // the quantity type's EqualsByContent.
            if (!this.Angle!.EqualsByContent(otherObject.Angle, false))
            {
                return false;
            }
            if (!this.HorizontalSpacing!.EqualsByContent(otherObject.HorizontalSpacing, false))
            {
                return false;
            }
            if (this.IsConnectedToSlaveNode != otherObject.IsConnectedToSlaveNode)
            {
                return false;
            }
            if (!this.PreStress!.EqualsByContent(otherObject.PreStress, false))
            {
                return false;
            }
            if (!this.RotationalStiffness!.EqualsByContent(otherObject.RotationalStiffness, false))
            {
                return false;
            }
            if (!this.TranslationalStiffness!.EqualsByContent(otherObject.TranslationalStiffness, false))
            {
                return false;
            }
            if (!this.RotationalPlasticLimit!.EqualsByContent(otherObject.RotationalPlasticLimit, false))
            {
                return false;
            }
            if (!this.TranslationalPlasticLimit!.EqualsByContent(otherObject.TranslationalPlasticLimit, false))
            {
                return false;
            }
            if (this.SpringType != otherObject.SpringType)
            {
                return false;
            }
            if (this.SpringBehaviour != otherObject.SpringBehaviour)
            {
                return false;
            }
            // Walls are matched by Id only. Two null walls count as equal, a wall on one side only
            // does not, and two walls with the same Id are equal even if their other fields
            // differ.
            if (this.Wall != null && otherObject.Wall == null)
            {
                return false;
            }
            if (this.Wall == null && otherObject.Wall != null)
            {
                return false;
            }
            if (this.Wall != null && otherObject.Wall != null && this.Wall.Id != otherObject.Wall.Id)
            {
                return false;
            }
            if (!this.X!.EqualsByContent(otherObject.X, false))
            {
                return false;
            }
            if (!this.Z!.EqualsByContent(otherObject.Z, false))
            {
                return false;
            }
            if (this.IsRigidSupport != otherObject.IsRigidSupport)
            {
                return false;
            }
            if (this.BaseShape != otherObject.BaseShape)
            {
                return false;
            }
            // The base properties from here on are compared with != instead of EqualsByContent, so
            // whether two equal values held in separate objects match depends on how their types
            // define that operator.
            if (this.BaseWidth != otherObject.BaseWidth)
            {
                return false;
            }
            if (this.BaseLength != otherObject.BaseLength)
            {
                return false;
            }
            if (this.BaseDia != otherObject.BaseDia)
            {
                return false;
            }
            if (this.BaseQultimate != otherObject.BaseQultimate)
            {
                return false;
            }
            if (this.BaseQcritical != otherObject.BaseQcritical)
            {
                return false;
            }
            if (this.BaseYcritical != otherObject.BaseYcritical)
            {
                return false;
            }
            if (this.BaseGinit != otherObject.BaseGinit)
            {
                return false;
            }
            if (this.BasePoissonRatio != otherObject.BasePoissonRatio)
            {
                return false;
            }
            if (this.BaseKinit != otherObject.BaseKinit)
            {
                return false;
            }
            if (this.BasePlimit != otherObject.BasePlimit)
            {
                return false;
            }
            // HasWaler must agree on both sides; these two checks together amount to a != test on
            // the flags.
            if (this.HasWaler && !otherObject.HasWaler)
            {
                return false;
            }
            if (!this.HasWaler && otherObject.HasWaler)
            {
                return false;
            }
            // As with the wall, a waler on only one side makes the objects differ, and two null
            // walers count as equal.
            if (Waler != null && otherObject.Waler == null)
            {
                return false;
            }
            if (Waler == null && otherObject.Waler != null)
            {
                return false;
            }
            // Two set walers are compared with != directly, not by Id as the walls are.
            if (Waler != null && otherObject.Waler != null && Waler != otherObject.Waler)
            {
                return false;
            }
            // Reached only when no check above found a difference.
            return true;
        }
    }
}
