/*
 * Validates the support elements of a retaining model. Each static method handles one element
 * kind: slab, strut, raker, fixed support, spring or ring beam. Each builds a fresh list of
 * ModelCheckIssue entries, so a caller can merge the lists of many elements. An issue records a
 * category, a severity, a label, a localized message and the element it concerns. Most methods
 * first warn when the model is axisymmetric and the element sits at X <= 0. They then test each
 * required quantity for presence and, only if it is present, for a forbidden value; rakers and
 * springs with a waler also check the waler by section type, and the methods share no state, so
 * they can run in any order.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusLocalization;
using FormulasLibrary;
using ParatiePlusModel;

namespace ParatiePlusModelChecker
{
    public partial class ModelChecker
    {
        /// <summary>
        /// Model check for Slab
        /// </summary>
        private static List<ModelCheckIssue> CheckForSlabProperties(Slab slab, Project project, bool Axisymm)
        {
            // The method always returns a new list, which is empty when the slab passes every
            // check. Issues are added in check order.
            List<ModelCheckIssue> issues = new List<ModelCheckIssue>();

            // In an axisymmetric model an element at X <= 0 lies on or behind the axis. This is
            // only a Warning, so the remaining checks still run for the element.
            if (Axisymm && (double)slab.X <= 0.0)
            {
                // The label is built from the element's name, while every later issue in this
                // method uses a localized field label, so this warning is the only slab entry
                // whose text names the element.
                ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.Unsuitable, IssueLevelEnum.Warning, "Slab element <" + slab.Name + ">",
                                                         ModelCheckerRes.AxisymmIgnoredElement, slab);
                issues.Add(issue);
            }

            // The inner value is tested for null so that only a set percentage reaches the range
            // comparison below.
            if (slab.EndMomentConnectionEffectivePercent.Value != null)
            {
                // The accepted range is 0 to 100, both ends included. An unset percentage is not
                // reported.
                if (slab.EndMomentConnectionEffectivePercent.Value < 0 || slab.EndMomentConnectionEffectivePercent.Value > 100)
                {
                    // Example: 0 and 100 pass, while 100.5 or -0.1 give this CriticalError with
                    // the generic InvalidValue message.
                    ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Slab_EndMomentConnectionEffectivePercent,
                                                            ModelCheckerRes.InvalidValue, slab);
                    issues.Add(issue);
                }
            }

            // A missing wrapper and a wrapper with no value are treated alike, both filed as
            // MissingValue with the UndefinedValue message.
            if (slab.HorizontalSpacing == null || slab.HorizontalSpacing.Value == null)
            {
                ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Slab_HorizontalSpacing,
                                                            ModelCheckerRes.UndefinedValue, slab);
                issues.Add(issue);
            }

            // The zero check runs only when a value exists, so an element gets either a
            // missing-value issue or a zero-spacing issue for this field, never both.
            if (slab.HorizontalSpacing?.Value != null)
            {
                // Only an exact zero matches, so a negative spacing such as -2 adds no issue here.
                if (slab.HorizontalSpacing.Value == 0)
                {
                    // Zero is reported under InvalidValue with the NullValue message, which tells
                    // it apart from the undefined case above.
                    ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Slab_HorizontalSpacing,
                                                             ModelCheckerRes.NullValue, slab);
                    issues.Add(issue);
                }
            }

            // A slab yields at most three issues: the axis warning, the percentage range and one
            // of the two spacing findings.
            return issues;
        }

        /// <summary>
        /// Model check for Strut
        /// </summary>
        private static List<ModelCheckIssue> CheckForStrutProperties(Strut strut, Project project, bool Axisymm)
        {
            // Strut checks follow the slab pattern, without the end-moment percentage and with a
            // prestress presence check added.
            List<ModelCheckIssue> issues = new List<ModelCheckIssue>();

            // This uses the same AxisymmIgnoredElement message as slabs, not the
            // AxisymmCoordNotPos message used by rakers, fixed supports and springs.
            if (Axisymm && (double)strut.X <= 0.0)
            {
                ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.Unsuitable, IssueLevelEnum.Warning, "Strut element <" + strut.Name + ">",
                                                         ModelCheckerRes.AxisymmIgnoredElement, strut);
                issues.Add(issue);
            }

            // The null-conditional test at the next check makes these two spacing checks mutually
            // exclusive for one strut.
            if (strut.HorizontalSpacing == null || strut.HorizontalSpacing.Value == null)
            {
                ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Strut_HorizontalSpacing,
                                                            ModelCheckerRes.UndefinedValue, strut);
                issues.Add(issue);
            }

            if (strut.HorizontalSpacing?.Value != null)
            {
                // Example: a spacing of 0 gives one CriticalError, while 0.5 or -1 gives none.
                if (strut.HorizontalSpacing.Value == 0)
                {
                    ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Strut_HorizontalSpacing,
                                                             ModelCheckerRes.NullValue, strut);
                    issues.Add(issue);
                }
            }

            // Strut prestress is checked only for presence, so any defined value, including a
            // negative one, passes.
            if (strut.PreStress == null || strut.PreStress.Value == null)
            {
                // The missing-prestress issue is added independently of the spacing findings, so
                // both can appear together.
                ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Strut_PreStress,
                                                            ModelCheckerRes.UndefinedValue, strut);
                issues.Add(issue);
            }

            // A strut yields at most three issues: the axis warning, one spacing finding and the
            // missing prestress.
            return issues;
        }

        /// <summary>
        /// Model check for Raker
        /// </summary>
        private static List<ModelCheckIssue> CheckForRakerProperties(Raker raker, Project project, bool Axisymm)
        {
            // Raker checks cover length, prestress, angle and spacing, followed by the optional
            // waler block.
            List<ModelCheckIssue> issues = new List<ModelCheckIssue>();

            // Unlike slabs and struts, rakers report this case with the AxisymmCoordNotPos
            // message.
            if (Axisymm && (double)raker.X <= 0.0)
            {
                ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.Unsuitable, IssueLevelEnum.Warning, "Raker element <" + raker.Name + ">",
                                                         ModelCheckerRes.AxisymmCoordNotPos, raker);
                issues.Add(issue);
            }

            // Length follows the presence-then-value pattern, so a raker gets at most one length
            // issue.
            if (raker.Length == null || raker.Length.Value == null)
            {
                ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Raker_Lenght,
                                                            ModelCheckerRes.UndefinedValue, raker);
                issues.Add(issue);
            }

            if (raker.Length?.Value != null)
            {
                // Length must be strictly positive, so both zero and negative lengths are
                // rejected.
                if (raker.Length.Value <= 0)
                {
                    // For example, a length of 0 or -3 gives this InvalidValue issue, while 0.01
                    // passes.
                    ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Raker_Lenght,
                                                             ModelCheckerRes.InvalidValue, raker);
                    issues.Add(issue);
                }
            }

            // Presence and sign are separate steps; an unset prestress gets only this issue and
            // skips the sign test below.
            if (raker.PreStress == null || raker.PreStress.Value == null)
            {
                ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Raker_PreStress,
                                                            ModelCheckerRes.UndefinedValue, raker);
                issues.Add(issue);
            }

            if (raker.PreStress?.Value != null)
            {
                // Prestress may be zero; only a negative value is rejected.
                if (raker.PreStress.Value < 0)
                {
                    // A negative prestress uses the InvalidValue message, as the length check
                    // does, rather than the NullValue message used for zero spacing.
                    ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Raker_PreStress,
                                                             ModelCheckerRes.InvalidValue, raker);
                    issues.Add(issue);
                }
            }

            // The angle is checked only for presence; no range is enforced here.
            if (raker.Angle == null || raker.Angle.Value == null)
            {
                // A missing angle is a CriticalError under MissingValue, like the missing length
                // and prestress.
                ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Raker_Angle,
                                                            ModelCheckerRes.UndefinedValue, raker);
                issues.Add(issue);
            }

            // A missing raker spacing is filed under InvalidValue, while slab and strut file the
            // same case under MissingValue.
            if (raker.HorizontalSpacing == null || raker.HorizontalSpacing.Value == null)
            {
                // The message is still UndefinedValue, so only the category distinguishes this
                // from the slab and strut wording.
                ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Raker_HorizontalSpacing,
                                                            ModelCheckerRes.UndefinedValue, raker);
                issues.Add(issue);
            }

            if (raker.HorizontalSpacing?.Value != null)
            {
                // Only a spacing of exactly zero is rejected here.
                if (raker.HorizontalSpacing.Value == 0)
                {
                    // A zero spacing uses the NullValue message, matching the slab and strut zero
                    // checks.
                    ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Raker_HorizontalSpacing,
                                                             ModelCheckerRes.NullValue, raker);
                    issues.Add(issue);
                }
            }

            // waler
            if (raker.HasWaler && raker.Waler != null)
            {
                // Waler checks run only when HasWaler is set and a Waler object exists. If
                // HasWaler is set but Waler is null, this block adds no issue.
                if (raker.Waler.AxialForce == null || raker.Waler.AxialForce.Value == null)
                {
                    // Every waler finding in this block is filed as InvalidValue with the
                    // NullValue message, and the raker is attached as the element at fault.
                    ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Waler_AxialForce,
                                                             ModelCheckerRes.NullValue, raker);
                    issues.Add(issue);
                }
                // walerData
                if (raker.Waler.Section.WalerSectionType != WalerSectionTypeEnum.RECTANGULAR)
                {
                    // Any section type other than RECTANGULAR takes this steel branch, so both a
                    // steel material and a steel profile are required.
                    if (raker.Waler.Section.SteelMaterial == null)
                    {
                        // The steel branch and the concrete branch share the Waler_Material label;
                        // the branch decides which material reference is tested.
                        ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Waler_Material,
                                                                 ModelCheckerRes.NullValue, raker);
                        issues.Add(issue);
                    }
                    // The profile test does not depend on the material result, so a steel waler
                    // missing both gets two issues.
                    if (raker.Waler.Section.SteelProfile == null)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Waler_SteelProfile,
                                                                 ModelCheckerRes.NullValue, raker);
                        issues.Add(issue);
                    }
                }
                else
                {

                    // A concrete waler needs a concrete material and both section dimensions.
                    if (raker.Waler.Section.ConcreteMaterial == null)
                    {
                        // A rectangular waler is read as concrete, so the steel material and
                        // profile are not consulted here.
                        ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Waler_Material,
                                                                 ModelCheckerRes.NullValue, raker);
                        issues.Add(issue);
                    }
                    // Width and Height are compared with null themselves, not with their Value,
                    // which differs from the ring-beam checks below.
                    if (raker.Waler.Section.Width == null)
                    {
                        // Width and height are tested separately, so a waler missing both adds two
                        // issues.
                        ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Waler_Width,
                                                                 ModelCheckerRes.NullValue, raker);
                        issues.Add(issue);
                    }
                    if (raker.Waler.Section.Height == null)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Waler_Height,
                                                                 ModelCheckerRes.NullValue, raker);
                        issues.Add(issue);
                    }

                }
            }

            // With the axis warning and every raker and steel-waler field missing, the list holds
            // eight issues; a rectangular waler in the same state raises it to nine.
            return issues;
        }


        /// <summary>
        /// Model check for FixedSupport
        /// </summary>
        private static List<ModelCheckIssue> CheckForFixedSupportProperties(FixedSupport fixedSupport, Project project, bool Axisymm)
        {
            // A fixed support has no property checks, so its list is either empty or holds only
            // the axisymmetric warning.
            List<ModelCheckIssue> issues = new List<ModelCheckIssue>();

            if (Axisymm && (double)fixedSupport.X <= 0.0)
            {
                // Unlike slabs and struts, this warning uses the AxisymmCoordNotPos message, as
                // rakers and springs do.
                ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.Unsuitable, IssueLevelEnum.Warning, "Fixed support element <" + fixedSupport.Name + ">",
                                                         ModelCheckerRes.AxisymmCoordNotPos, fixedSupport);
                issues.Add(issue);
            }

            // A fixed support at X = 0.5 in an axisymmetric model, or at any X in a plane model,
            // returns an empty list.
            return issues;
        }

        /// <summary>
        /// Model check for Spring
        /// </summary>
        private static List<ModelCheckIssue> CheckForSpringProperties(Spring spring, Project project, bool Axisymm)
        {
            // Spring checks cover spacing, angle, prestress and both stiffnesses, then the same
            // waler block as rakers.
            List<ModelCheckIssue> issues = new List<ModelCheckIssue>();

            if (Axisymm && (double)spring.X <= 0.0)
            {
                ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.Unsuitable, IssueLevelEnum.Warning, "Spring element <" + spring.Name + ">",
                                                         ModelCheckerRes.AxisymmCoordNotPos, spring);
                issues.Add(issue);
            }

            // For springs only a zero spacing is reported; a spacing whose Value is unset produces
            // no issue here.
            if (spring.HorizontalSpacing.Value != null)
            {
                // A value of 0 is flagged; 0.5 or a negative value is not.
                if (spring.HorizontalSpacing.Value == 0)
                {
                    ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Spring_HorizontalSpacing,
                                                             ModelCheckerRes.NullValue, spring);
                    issues.Add(issue);
                }
            }

            // The angle is only required to be defined; no range is applied to it.
            if (spring.Angle == null || spring.Angle.Value == null)
            {
                ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Spring_Angle,
                                                            ModelCheckerRes.UndefinedValue, spring);
                issues.Add(issue);
            }

            // Spring prestress is checked only for being defined, unlike the raker's, which also
            // rejects negative values.
            if (spring.PreStress == null || spring.PreStress.Value == null)
            {
                ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Spring_PreStress,
                                                            ModelCheckerRes.UndefinedValue, spring);
                issues.Add(issue);
            }

            // Rotational and translational stiffness are checked only for presence, with no sign
            // or range rule.
            if (spring.RotationalStiffness == null || spring.RotationalStiffness.Value == null)
            {
                // The rotational and translational checks are independent, so a spring missing
                // both stiffnesses gets two issues.
                ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Spring_RotationalStiffness,
                                                            ModelCheckerRes.UndefinedValue, spring);
                issues.Add(issue);
            }

            if (spring.TranslationalStiffness == null || spring.TranslationalStiffness.Value == null)
            {
                ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Spring_TranslationalStiffness,
                                                            ModelCheckerRes.UndefinedValue, spring);
                issues.Add(issue);
            }

            // waler
            if (spring.HasWaler && spring.Waler != null)
            {
                // The spring's waler checks mirror the raker's, and every issue is attached to the
                // spring itself.
                if (spring.Waler.AxialForce == null || spring.Waler.AxialForce.Value == null)
                {
                    // The waler checks match the raker's in categories, labels and messages, with
                    // the spring passed as the element.
                    ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Waler_AxialForce,
                                                             ModelCheckerRes.NullValue, spring);
                    issues.Add(issue);
                }
                // walerData
                if (spring.Waler.Section.WalerSectionType != WalerSectionTypeEnum.RECTANGULAR)
                {
                    // Any section type other than RECTANGULAR is treated as steel and needs both a
                    // material and a profile.
                    if (spring.Waler.Section.SteelMaterial == null)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Waler_Material,
                                                                 ModelCheckerRes.NullValue, spring);
                        issues.Add(issue);
                    }
                    if (spring.Waler.Section.SteelProfile == null)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Waler_SteelProfile,
                                                                 ModelCheckerRes.NullValue, spring);
                        issues.Add(issue);
                    }
                }
                else
                {

                    // A rectangular waler needs a concrete material, and its width and height are
                    // each tested for null.
                    if (spring.Waler.Section.ConcreteMaterial == null)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Waler_Material,
                                                                 ModelCheckerRes.NullValue, spring);
                        issues.Add(issue);
                    }
                    if (spring.Waler.Section.Width == null)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Waler_Width,
                                                                 ModelCheckerRes.NullValue, spring);
                        issues.Add(issue);
                    }
                    if (spring.Waler.Section.Height == null)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Waler_Height,
                                                                 ModelCheckerRes.NullValue, spring);
                        issues.Add(issue);
                    }

                }
            }

            // A spring yields at most nine issues with a steel waler and ten with a rectangular
            // one, counting the axis warning.
            return issues;
        }

        /// <summary>
        /// Checks a ring beam's section and material. It takes no axisymmetric flag and performs no
        /// coordinate check.
        /// </summary>
        private static List<ModelCheckIssue> CheckForAnnularRingProperties(AnnularRing annularRing, Project project)
        {
            // Every issue here is a CriticalError under MissingValue with the UndefinedValue
            // message, and at most three can be added, all from the rectangular branch.
            List<ModelCheckIssue> issues = new List<ModelCheckIssue>();

            //section and materials
            if (annularRing.Section.AnnularRingSectionType != AnnularRingSectionTypeEnum.RECTANGULAR)
            {
                // Missing ring-beam section data is reported under MissingValue, while the
                // matching waler checks use InvalidValue.
                if (annularRing.Section.SteelMaterial == null)
                {
                    // Steel material and steel profile are tested independently, so a ring beam
                    // missing both gets two issues.
                    ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.AnnularRing_Material,
                                                             ModelCheckerRes.UndefinedValue, annularRing);
                    issues.Add(issue);
                }
                if (annularRing.Section.SteelProfile == null)
                {
                    ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.AnnularRing_SteelProfile,
                                                             ModelCheckerRes.UndefinedValue, annularRing);
                    issues.Add(issue);
                }
            }

            // This condition is the complement of the one above, so exactly one of the two section
            // checks runs.
            if (annularRing.Section.AnnularRingSectionType == AnnularRingSectionTypeEnum.RECTANGULAR)
            {
                // A rectangular ring beam is read as concrete, needing a concrete material plus a
                // width and a height.
                if (annularRing.Section.ConcreteMaterial == null)
                {
                    ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.AnnularRing_Material,
                                                             ModelCheckerRes.UndefinedValue, annularRing);
                    issues.Add(issue);
                }
                // Here both the quantity and its Value must be set. A quantity whose Value is null
                // is reported the same way as an absent one.
                if (annularRing.Section.Width == null || annularRing.Section.Width.Value == null)
                {
                    // Example: a width wrapper whose Value is null and a missing height wrapper
                    // give two issues, one per dimension.
                    ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.AnnularRing_Width,
                                                             ModelCheckerRes.UndefinedValue, annularRing);
                    issues.Add(issue);
                }
                if (annularRing.Section.Height == null || annularRing.Section.Height.Value == null)
                {
                    ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.AnnularRing_Height,
                                                             ModelCheckerRes.UndefinedValue, annularRing);
                    issues.Add(issue);
                }

            }
            // The list is empty when the section data that applies to the chosen type is complete.
            return issues;
        }

    }
}
