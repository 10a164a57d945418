/*
 * Checks the input values of three kinds of load object (surface surcharges, wall line loads and
 * wall surcharges) and reports each problem as a ModelCheckIssue. Each check method builds a fresh
 * list and adds one issue for every property found missing or invalid, so an empty list means the
 * object passed. Every issue records a category, a severity, a localized label for the property, a
 * localized problem text, and the checked load object itself as its tag. The methods only read the
 * load object and change no state.
 */
using System.Collections.Generic;
using ParatiePlusModel;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using FormulasLibrary;
using ParatiePlusLocalization;

namespace ParatiePlusModelChecker
{
    /// <summary>
    /// By declaration order Tip is 0, Warning 1, Error 2 and CriticalError 3, so any numeric or
    /// sorted comparison of levels follows this order.
    /// </summary>
    public enum IssueLevelEnum { Tip, Warning, Error, CriticalError }
    public enum IssueCategoryEnum { InvalidValue, MissingValue, Unsuitable, Unspecified, NoErrorsFound }

    /// <summary>
    /// Immutable record of one finding: the fields are set only by the constructor and exposed
    /// through read-only properties.
    /// </summary>
    public class ModelCheckIssue
    {
        private  IssueCategoryEnum category;
        private  IssueLevelEnum level;
        private string description;
        private string objectDescription;
        private object tag;

        /// <summary>
        /// objectDescription comes before description, and the callers here pass the property label
        /// first and the problem text second, so swapping them would put the wrong text in each
        /// slot.
        /// </summary>
        public ModelCheckIssue(IssueCategoryEnum category, IssueLevelEnum level, string objectDescription, string description, object tag)
        {
            this.category = category;
            this.level = level;
            this.objectDescription = objectDescription;
            this.description = description;
            this.tag = tag;
        }

        public IssueCategoryEnum Category => category;
        public IssueLevelEnum Level => level;

        public string ObjectDescription => objectDescription;

        public string Description => description;
        /// <summary>
        /// Every call shown passes the load object being checked, so the tag leads back to the
        /// object that raised the issue.
        /// </summary>
        public object Tag => tag;
    }

    public partial class ModelChecker
    {
        //Checks for surface surcharge
        static List<ModelCheckIssue> CheckForSurfaceSurchargeProperties(SurfaceSurcharge surfaceSurcharge, Project project)
        {
            List<ModelCheckIssue> issues = new List<ModelCheckIssue>();

            // Each property is a wrapper with a nullable Value. A null wrapper and an empty Value
            // both count as missing, and the null test must come first so that .Value is never
            // read on a null wrapper.
            if (surfaceSurcharge.DispersionAngle == null || !surfaceSurcharge.DispersionAngle.Value.HasValue)
            {
                ModelCheckIssue issue = new ModelCheckIssue(
                       IssueCategoryEnum.MissingValue,
                       IssueLevelEnum.CriticalError,
                       ModelCheckerRes.Load_DispersionAngle,
                       ModelCheckerRes.UndefinedValue,
                       surfaceSurcharge);

                issues.Add(issue);
            }
            else
            {
                if (surfaceSurcharge.DispersionAngle.Value.HasValue)
                { 
                        
                    // The angle is compared exactly with 0, so any nonzero angle, even a tiny one,
                    // passes. A defined zero angle is an InvalidValue at Error level, one step
                    // below the CriticalError raised when the angle is missing.
                    if (surfaceSurcharge.DispersionAngle.Value.Value == 0)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(
                               IssueCategoryEnum.InvalidValue,
                               IssueLevelEnum.Error,
                               ModelCheckerRes.Load_DispersionAngle,
                               ModelCheckerRes.UndefinedValue,
                               surfaceSurcharge);
                        issues.Add(issue);
                    }

                }

            }

            // Severity differs per property: a missing start pressure or end position is
            // CriticalError, while a missing end pressure or start position is only Error.
            if (surfaceSurcharge.StartPressure == null || !surfaceSurcharge.StartPressure.Value.HasValue )
            {
                ModelCheckIssue issue = new ModelCheckIssue(
                       IssueCategoryEnum.MissingValue,
                       IssueLevelEnum.CriticalError,
                       ModelCheckerRes.Load_q1,
                       ModelCheckerRes.UndefinedValue,
                       surfaceSurcharge);

                issues.Add(issue);
            }

            if (surfaceSurcharge.EndPressure == null || !surfaceSurcharge.EndPressure.Value.HasValue)
            {
                ModelCheckIssue issue = new ModelCheckIssue(
                       IssueCategoryEnum.MissingValue,
                       IssueLevelEnum.Error,
                       ModelCheckerRes.Load_q2,
                       ModelCheckerRes.UndefinedValue,
                       surfaceSurcharge);

                issues.Add(issue);
            }

            if (surfaceSurcharge.StartX == null || !surfaceSurcharge.StartX.Value.HasValue)
            {
                ModelCheckIssue issue = new ModelCheckIssue(
                       IssueCategoryEnum.MissingValue,
                       IssueLevelEnum.Error,
                       ModelCheckerRes.Load_x1,
                       ModelCheckerRes.UndefinedValue,
                       surfaceSurcharge);
                issues.Add(issue);
            }
            if (surfaceSurcharge.EndX == null || !surfaceSurcharge.EndX.Value.HasValue)
            {
                ModelCheckIssue issue = new ModelCheckIssue(
                         IssueCategoryEnum.MissingValue,
                         IssueLevelEnum.CriticalError,
                         ModelCheckerRes.Load_x2,
                         ModelCheckerRes.UndefinedValue,
                         surfaceSurcharge);

                issues.Add(issue);
            }
            // The interval test runs independently of the presence checks above and only when both
            // ends have values. A missing end therefore yields only its MissingValue issue and no
            // interval issue.
            if (surfaceSurcharge.StartX != null && surfaceSurcharge.StartX.Value.HasValue && surfaceSurcharge.EndX != null)
            {
                // The ordering uses the > operator of the property type. Only start greater than
                // end is flagged, so the test does not catch an interval whose ends are equal.
                if(surfaceSurcharge.EndX.Value.HasValue && surfaceSurcharge.StartX>surfaceSurcharge.EndX)
                {
                    ModelCheckIssue issue = new ModelCheckIssue(
                        IssueCategoryEnum.InvalidValue,
                        IssueLevelEnum.CriticalError,
                        ModelCheckerRes.SurfaceSurcharge_InvalidInterval,
                        ModelCheckerRes.InvalidValue,
                        surfaceSurcharge);

                    issues.Add(issue);
                }

            }

            // An object can collect several issues at once, for example a missing pressure
            // together with a reversed interval.
            return issues;
        }
        //Checks for wall line load
        static List<ModelCheckIssue> CheckForWallLineLoadProperties(WallLineLoad wallLineLoad, Project project)
        {
            List<ModelCheckIssue> issues = new List<ModelCheckIssue>();

            // All three wall line load components Px, Pz and M are required, and each one missing
            // adds its own CriticalError. Only presence is checked, so a defined value of zero
            // passes.
            if (wallLineLoad.Px == null || !wallLineLoad.Px.Value.HasValue)
            {
                ModelCheckIssue issue = new ModelCheckIssue(
                       IssueCategoryEnum.MissingValue,
                       IssueLevelEnum.CriticalError,
                       ModelCheckerRes.WallLineLoad_Px,
                       ModelCheckerRes.UndefinedValue,
                       wallLineLoad);

                issues.Add(issue);
            }

            if (wallLineLoad.Pz == null || !wallLineLoad.Pz.Value.HasValue)
            {
                ModelCheckIssue issue = new ModelCheckIssue(
                       IssueCategoryEnum.MissingValue,
                       IssueLevelEnum.CriticalError,
                       ModelCheckerRes.WallLineLoad_Pz,
                       ModelCheckerRes.UndefinedValue,
                       wallLineLoad);

                issues.Add(issue);
            }

            if (wallLineLoad.M == null || !wallLineLoad.M.Value.HasValue)
            {
                ModelCheckIssue issue = new ModelCheckIssue(
                       IssueCategoryEnum.MissingValue,
                       IssueLevelEnum.CriticalError,
                       ModelCheckerRes.WallLineLoad_M,
                       ModelCheckerRes.UndefinedValue,
                       wallLineLoad);

                issues.Add(issue);
            }
            // Returns at most three issues, one per missing component.
            return issues;
        }

        //check for wall surcharge properties
        static List<ModelCheckIssue> CheckForWallSurchargeProperties(WallSurcharge wallSurcharge, Project project)
        {
            List<ModelCheckIssue> issues = new List<ModelCheckIssue>();

            // Each of the four wall surcharge values is checked only for presence, and each one
            // missing is a CriticalError. The two elevations are not compared with each other
            // here.
            if (wallSurcharge.TopElevation == null || !wallSurcharge.TopElevation.Value.HasValue)
            {
                ModelCheckIssue issue = new ModelCheckIssue(
                       IssueCategoryEnum.MissingValue,
                       IssueLevelEnum.CriticalError,
                       ModelCheckerRes.WallSurcharge_z1,
                       ModelCheckerRes.UndefinedValue,
                       wallSurcharge);

                issues.Add(issue);
            }

            if (wallSurcharge.LowerElevation == null || !wallSurcharge.LowerElevation.Value.HasValue)
            {
                ModelCheckIssue issue = new ModelCheckIssue(
                       IssueCategoryEnum.MissingValue,
                       IssueLevelEnum.CriticalError,
                       ModelCheckerRes.WallSurcharge_z2,
                       ModelCheckerRes.UndefinedValue,
                       wallSurcharge);

                issues.Add(issue);
            }

            // The surcharge at the top elevation and the one at the lower elevation are checked
            // separately, so a wall surcharge missing both produces two issues.
            if (wallSurcharge.SurchargeAtTopElevation == null || !wallSurcharge.SurchargeAtTopElevation.Value.HasValue)
            {
                ModelCheckIssue issue = new ModelCheckIssue(
                       IssueCategoryEnum.MissingValue,
                       IssueLevelEnum.CriticalError,
                       ModelCheckerRes.WallSurcharge_qx1,
                       ModelCheckerRes.UndefinedValue,
                       wallSurcharge);

                issues.Add(issue);
            }

            if (wallSurcharge.SurchargeAtLowerElevation == null || !wallSurcharge.SurchargeAtLowerElevation.Value.HasValue)
            {
                ModelCheckIssue issue = new ModelCheckIssue(
                       IssueCategoryEnum.MissingValue,
                       IssueLevelEnum.CriticalError,
                       ModelCheckerRes.WallSurcharge_qx2,
                       ModelCheckerRes.UndefinedValue,
                       wallSurcharge);

                issues.Add(issue);
            }

            // Returns zero to four issues, in the order top elevation, lower elevation, top
            // surcharge, lower surcharge.
            return issues;
        }
    }
}
