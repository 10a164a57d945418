/*
 * Validates a project's seismic options, its design assumptions and the analysis layers of its
 * design sections. Each method builds a new list of ModelCheckIssue entries and returns it rather
 * than throwing. The seismic check first confirms that seismic loads are included. It then applies
 * the same two-stage rule to each required value: a missing wrapper or empty inner value becomes a
 * CriticalError of category MissingValue, and otherwise a value below its lower bound becomes an
 * Error of category InvalidValue. Which values are required depends on the regulation method, the
 * response-factor calculation method and the seismic method. The methods are static, use only
 * locals, and so share no state and need no call order.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
namespace ParatiePlusModelChecker
{
    public partial class ModelChecker
    {
        /// <summary>
        /// Check for defined properties of <paramref name="seismicOptions"/>
        /// method does't check if there are null values
        /// </summary>
        /// <param name="seismicOptions"></param>
        /// <param name="project"></param>
        /// <returns>List of semantic issues</returns>
        private static List<ModelCheckIssue> CheckForSeismicProperties(SeismicOptions seismicOptions, Project project)
        {
            // A new list per call, which is returned as is, so callers get an empty list rather
            // than null when nothing is wrong.
            List<ModelCheckIssue> modelCheckIssueList = new List<ModelCheckIssue>();
            // Comparing with true means any other state skips every check below, including the
            // Eurocode and Ntc blocks, and the method returns the empty list.
            if (seismicOptions.IncludeSeismicLoads == true)
            {
                // BaseAccelerationCoefficient
                if (seismicOptions.BaseAccelerationCoefficient == null || !seismicOptions.BaseAccelerationCoefficient.Value.HasValue)
                {
                    // An absent wrapper or an empty inner value is reported as a missing
                    // CriticalError against the whole options object; the else below keeps one
                    // property from producing both a missing and an invalid issue.
                    ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.MissingValue,
                        IssueLevelEnum.CriticalError,
                        ParatiePlusLocalization.ModelCheckerRes.Seismic_BaseAccelerationCoefficient,
                        ParatiePlusLocalization.ModelCheckerRes.UndefinedValue,
                        seismicOptions);
                    modelCheckIssueList.Add(error);
                }
                else
                {
                    // Only strictly negative values are flagged, so zero is accepted. For example,
                    // -0.1 adds one InvalidValue Error and 0 adds nothing.
                    if (seismicOptions.BaseAccelerationCoefficient.Value.HasValue && seismicOptions.BaseAccelerationCoefficient.Value.Value < 0)
                    {
                        ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.InvalidValue,
                           IssueLevelEnum.Error,
                           ParatiePlusLocalization.ModelCheckerRes.Seismic_BaseAccelerationCoefficient,
                           ParatiePlusLocalization.ModelCheckerRes.NullValue,
                           seismicOptions);
                        modelCheckIssueList.Add(error);
                    }
                }
                // ImportanceFactor
                if (seismicOptions.ImportanceFactor == null || !seismicOptions.ImportanceFactor.Value.HasValue)
                {
                    // ImportanceFactor follows the same rule as the base acceleration coefficient:
                    // absent means CriticalError, present means it must not be below zero.
                    ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.MissingValue,
                        IssueLevelEnum.CriticalError,
                        ParatiePlusLocalization.ModelCheckerRes.Seismic_ImportanceFactor,
                        ParatiePlusLocalization.ModelCheckerRes.UndefinedValue,
                        seismicOptions);
                    modelCheckIssueList.Add(error);
                }
                else
                {
                    // A present ImportanceFactor of zero passes; only a value such as -1 adds an
                    // Error here.
                    if (seismicOptions.ImportanceFactor.Value.HasValue && seismicOptions.ImportanceFactor.Value.Value < 0)
                    {
                        ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.InvalidValue,
                           IssueLevelEnum.Error,
                           ParatiePlusLocalization.ModelCheckerRes.Seismic_ImportanceFactor,
                           ParatiePlusLocalization.ModelCheckerRes.NullValue,
                           seismicOptions);
                        modelCheckIssueList.Add(error);
                    }
                }
                // SiteSoilResponseFactor
                if (seismicOptions.SiteSoilResponseFactor == null || !seismicOptions.SiteSoilResponseFactor.Value.HasValue)
                {
                    // SiteSoilResponseFactor is required whenever seismic loads are included,
                    // whatever regulation method is selected below.
                    ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.MissingValue,
                        IssueLevelEnum.CriticalError,
                        ParatiePlusLocalization.ModelCheckerRes.Seismic_SiteSoilResponseFactor,
                        ParatiePlusLocalization.ModelCheckerRes.UndefinedValue,
                        seismicOptions);
                    modelCheckIssueList.Add(error);
                }
                else
                {
                    // Negative site soil factors are rejected with Error level, not CriticalError,
                    // so they rank below a missing value.
                    if (seismicOptions.SiteSoilResponseFactor.Value.HasValue && seismicOptions.SiteSoilResponseFactor.Value.Value < 0)
                    {
                        ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.InvalidValue,
                           IssueLevelEnum.Error,
                           ParatiePlusLocalization.ModelCheckerRes.Seismic_SiteSoilResponseFactor,
                           ParatiePlusLocalization.ModelCheckerRes.NullValue,
                           seismicOptions);
                        modelCheckIssueList.Add(error);
                    }
                }
                // TopographicSiteResponseFactor
                if (seismicOptions.TopographicSiteResponseFactor == null || !seismicOptions.TopographicSiteResponseFactor.Value.HasValue)
                {
                    // TopographicSiteResponseFactor is the last of the four values required for
                    // every seismic configuration; the checks after it depend on the chosen
                    // methods.
                    ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.MissingValue,
                        IssueLevelEnum.CriticalError,
                        ParatiePlusLocalization.ModelCheckerRes.Seismic_TopographicSiteResponseFactor,
                        ParatiePlusLocalization.ModelCheckerRes.UndefinedValue,
                        seismicOptions);
                    modelCheckIssueList.Add(error);
                }
                else
                {
                    // As with the other common factors, the lower bound is zero, inclusive.
                    if (seismicOptions.TopographicSiteResponseFactor.Value.HasValue && seismicOptions.TopographicSiteResponseFactor.Value.Value < 0)
                    {
                        ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.InvalidValue,
                           IssueLevelEnum.Error,
                           ParatiePlusLocalization.ModelCheckerRes.Seismic_TopographicSiteResponseFactor,
                           ParatiePlusLocalization.ModelCheckerRes.NullValue,
                           seismicOptions);
                        modelCheckIssueList.Add(error);
                    }
                }
                #region ResponseFactorRegulationMethod is forcesReduction
                // Values checked in this block are required only under the Eurocode regulation
                // method; under any other method they are not inspected at all.
                if (seismicOptions.ResponseFactorRegulationMethod == ResponseFactorRegulationMethodsEnum.Eurocode)
                {
                    // ResponseFactor
                    if (seismicOptions.ResponseFactorCalculationMethod == ResponseFactorCalculationMethodsEnum.MANUAL)
                    {
                        // With manual calculation the user must supply the ResponseFactor
                        // directly, so its absence is a CriticalError.
                        if (seismicOptions.ResponseFactor == null || !seismicOptions.ResponseFactor.Value.HasValue)
                        {
                            ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.MissingValue,
                                IssueLevelEnum.CriticalError,
                                ParatiePlusLocalization.ModelCheckerRes.Seismic_ResponseFactor,
                                ParatiePlusLocalization.ModelCheckerRes.UndefinedValue,
                                seismicOptions);
                            modelCheckIssueList.Add(error);
                        }
                        else
                        {
                            // ResponseFactor has a lower bound of 1 rather than 0: 0.9 adds an
                            // Error, while 1.0 or 1.5 pass.
                            if (seismicOptions.ResponseFactor.Value.HasValue && seismicOptions.ResponseFactor.Value.Value < 1)
                            {
                                ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.InvalidValue,
                                    IssueLevelEnum.Error,
                                    ParatiePlusLocalization.ModelCheckerRes.Seismic_ResponseFactor,
                                    ParatiePlusLocalization.ModelCheckerRes.NullValue,
                                    seismicOptions);
                                modelCheckIssueList.Add(error);
                            }
                        }
                    }
                    #region ResponseFactorCalculationMethod == Calculated
                    // When the factor is computed by formula, the inputs listed below must all be
                    // present and non-negative, and the ResponseFactor itself is still checked
                    // afterwards.
                    if (seismicOptions.ResponseFactorCalculationMethod == ResponseFactorCalculationMethodsEnum.BY_FORMULA)
                    {
                        // PermanentDesignDisplacement
                        if (seismicOptions.PermanentDesignDisplacement == null || !seismicOptions.PermanentDesignDisplacement.Value.HasValue)
                        {
                            // A missing PermanentDesignDisplacement is a CriticalError, because
                            // the formula path needs it.
                            ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.MissingValue,
                                IssueLevelEnum.CriticalError,
                                ParatiePlusLocalization.ModelCheckerRes.Seismic_PermanentDesignDisplacement,
                                ParatiePlusLocalization.ModelCheckerRes.UndefinedValue,
                                seismicOptions);
                            modelCheckIssueList.Add(error);
                        }
                        else
                        {
                            // A displacement of zero is accepted; only negative displacements are
                            // flagged.
                            if (seismicOptions.PermanentDesignDisplacement.Value.HasValue && seismicOptions.PermanentDesignDisplacement.Value.Value < 0)
                            {
                                ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.InvalidValue,
                                    IssueLevelEnum.Error,
                                    ParatiePlusLocalization.ModelCheckerRes.Seismic_PermanentDesignDisplacement,
                                    ParatiePlusLocalization.ModelCheckerRes.NullValue,
                                    seismicOptions);
                                modelCheckIssueList.Add(error);
                            }
                        }
                        // Tc
                        if (seismicOptions.TcSeconds == null || !seismicOptions.TcSeconds.Value.HasValue)
                        {
                            // TcSeconds is read through the same wrapper-and-inner-value pattern,
                            // so both a null wrapper and a wrapper without a value count as
                            // missing.
                            ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.MissingValue,
                                IssueLevelEnum.CriticalError,
                                ParatiePlusLocalization.ModelCheckerRes.Seismic_Tc,
                                ParatiePlusLocalization.ModelCheckerRes.UndefinedValue,
                                seismicOptions);
                            modelCheckIssueList.Add(error);
                        }
                        else
                        {
                            // Negative periods are flagged; zero is allowed by this check.
                            if (seismicOptions.TcSeconds.Value.HasValue && seismicOptions.TcSeconds.Value.Value < 0)
                            {
                                ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.InvalidValue,
                                    IssueLevelEnum.Error,
                                    ParatiePlusLocalization.ModelCheckerRes.Seismic_Tc,
                                    ParatiePlusLocalization.ModelCheckerRes.NullValue,
                                    seismicOptions);
                                modelCheckIssueList.Add(error);
                            }
                        }
                        // MaximumVelocity
                        if (seismicOptions.MaximumVelocity == null || !seismicOptions.MaximumVelocity.Value.HasValue)
                        {
                            // MaximumVelocity must be present on the formula path regardless of
                            // the other inputs' state; each input is checked independently, so
                            // several issues can be reported in one call.
                            ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.MissingValue,
                                IssueLevelEnum.CriticalError,
                                ParatiePlusLocalization.ModelCheckerRes.Seismic_MaximumVelocity,
                                ParatiePlusLocalization.ModelCheckerRes.UndefinedValue,
                                seismicOptions);
                            modelCheckIssueList.Add(error);
                        }
                        else
                        {
                            // Only negative velocities add an Error here.
                            if (seismicOptions.MaximumVelocity.Value.HasValue && seismicOptions.MaximumVelocity.Value.Value < 0)
                            {
                                ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.InvalidValue,
                                    IssueLevelEnum.Error,
                                    ParatiePlusLocalization.ModelCheckerRes.Seismic_MaximumVelocity,
                                    ParatiePlusLocalization.ModelCheckerRes.NullValue,
                                    seismicOptions);
                                modelCheckIssueList.Add(error);
                            }
                        }
                        // MaximumVelocityOnMaximumAcceleration
                        if (seismicOptions.MaximumVelocityOnMaximumAcceleration == null || !seismicOptions.MaximumVelocityOnMaximumAcceleration.Value.HasValue)
                        {
                            // This ratio is checked for presence and sign only, not against the
                            // separately entered velocity.
                            ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.MissingValue,
                                IssueLevelEnum.CriticalError,
                                ParatiePlusLocalization.ModelCheckerRes.Seismic_MaximumVelocityOnMaximumAcceleration,
                                ParatiePlusLocalization.ModelCheckerRes.UndefinedValue,
                                seismicOptions);
                            modelCheckIssueList.Add(error);
                        }
                        else
                        {
                            // A ratio of zero passes; -0.01 adds one InvalidValue Error.
                            if (seismicOptions.MaximumVelocityOnMaximumAcceleration.Value.HasValue && seismicOptions.MaximumVelocityOnMaximumAcceleration.Value.Value < 0)
                            {
                                ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.InvalidValue,
                                    IssueLevelEnum.Error,
                                    ParatiePlusLocalization.ModelCheckerRes.Seismic_MaximumVelocityOnMaximumAcceleration,
                                    ParatiePlusLocalization.ModelCheckerRes.NullValue,
                                    seismicOptions);
                                modelCheckIssueList.Add(error);
                            }
                        }
                        // ResponseFactor
                        if (seismicOptions.ResponseFactor == null || !seismicOptions.ResponseFactor.Value.HasValue)
                        {
                            // ResponseFactor is checked again on the formula path with the same
                            // rules as the manual branch, so a value below 1 is rejected here too.
                            ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.MissingValue,
                                IssueLevelEnum.CriticalError,
                                ParatiePlusLocalization.ModelCheckerRes.Seismic_ResponseFactor,
                                ParatiePlusLocalization.ModelCheckerRes.UndefinedValue,
                                seismicOptions);
                            modelCheckIssueList.Add(error);
                        }
                        else
                        {
                            // Same bound as the manual branch: values below 1, for example 0.5,
                            // add an Error.
                            if (seismicOptions.ResponseFactor.Value.HasValue && seismicOptions.ResponseFactor.Value.Value < 1)
                            {
                                ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.InvalidValue,
                                    IssueLevelEnum.Error,
                                    ParatiePlusLocalization.ModelCheckerRes.Seismic_ResponseFactor,
                                    ParatiePlusLocalization.ModelCheckerRes.NullValue,
                                    seismicOptions);
                                modelCheckIssueList.Add(error);
                            }
                        }
                    }
                    #endregion
                }
                #endregion
                #region ResponseFactorRegulationMethod is DisplacementsImpose
                // Checks for the Ntc regulation method; this block is a separate if from the
                // Eurocode one, so it is evaluated on its own condition.
                if (seismicOptions.ResponseFactorRegulationMethod == ResponseFactorRegulationMethodsEnum.Ntc)
                {
                    // Us
                    if (seismicOptions.Us == null || !seismicOptions.Us.Value.HasValue)
                    {
                        // A missing Us is reported with the regulation-method label while the
                        // negative check below uses the Us label, so the two issues read
                        // differently to the user.
                        ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.MissingValue,
                            IssueLevelEnum.CriticalError,
                            ParatiePlusLocalization.ModelCheckerRes.Seismic_ResponseFactorRegulationMethod,
                            ParatiePlusLocalization.ModelCheckerRes.UndefinedValue,
                            seismicOptions);
                        modelCheckIssueList.Add(error);
                    }
                    else
                    {
                        // Us of zero passes; only negative values are flagged.
                        if (seismicOptions.Us.Value.HasValue && seismicOptions.Us.Value.Value < 0)
                        {
                            ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.InvalidValue,
                                IssueLevelEnum.Error,
                                ParatiePlusLocalization.ModelCheckerRes.Seismic_Us,
                                ParatiePlusLocalization.ModelCheckerRes.NullValue,
                                seismicOptions);
                            modelCheckIssueList.Add(error);
                        }
                    }
                    // Beta
                    if (seismicOptions.Beta == null || !seismicOptions.Beta.Value.HasValue)
                    {
                        // Beta must be present under Ntc; its value is also used in the combined
                        // Alpha*Beta check further down.
                        ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.MissingValue,
                            IssueLevelEnum.CriticalError,
                            ParatiePlusLocalization.ModelCheckerRes.Seismic_Beta,
                            ParatiePlusLocalization.ModelCheckerRes.UndefinedValue,
                            seismicOptions);
                        modelCheckIssueList.Add(error);
                    }
                    else
                    {
                        // A negative Beta adds its own Error independently of the product check.
                        if (seismicOptions.Beta.Value.HasValue && seismicOptions.Beta.Value.Value < 0)
                        {
                            ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.InvalidValue,
                                IssueLevelEnum.Error,
                                ParatiePlusLocalization.ModelCheckerRes.Seismic_Beta,
                                ParatiePlusLocalization.ModelCheckerRes.NullValue,
                                seismicOptions);
                            modelCheckIssueList.Add(error);
                        }
                    }
                    // Alpha
                    if (seismicOptions.Alpha == null || !seismicOptions.Alpha.Value.HasValue)
                    {
                        // Alpha is reported under the Seismic_Alfa label for both missing and
                        // negative values.
                        ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.MissingValue,
                            IssueLevelEnum.CriticalError,
                            ParatiePlusLocalization.ModelCheckerRes.Seismic_Alfa,
                            ParatiePlusLocalization.ModelCheckerRes.UndefinedValue,
                            seismicOptions);
                        modelCheckIssueList.Add(error);
                    }
                    else
                    {
                        // A negative Alpha adds an Error here even if the product check below
                        // passes.
                        if (seismicOptions.Alpha.Value.HasValue && seismicOptions.Alpha.Value.Value < 0)
                        {
                            ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.InvalidValue,
                                IssueLevelEnum.Error,
                                ParatiePlusLocalization.ModelCheckerRes.Seismic_Alfa,
                                ParatiePlusLocalization.ModelCheckerRes.NullValue,
                                seismicOptions);
                            modelCheckIssueList.Add(error);
                        }
                    }
                    // The product is evaluated only when both values exist, so a missing Alpha or
                    // Beta yields just the missing issues above and no product issue.
                    if (seismicOptions.Alpha != null && seismicOptions.Beta != null && seismicOptions.Alpha.Value.HasValue && seismicOptions.Beta.Value.HasValue)
                    {
                        // The product must reach at least 0.2. For example, Alpha 0.5 and Beta 0.3
                        // give 0.15 and add an Error, while Alpha 0.8 and Beta 0.5 give 0.4 and
                        // pass. Two negatives such as -1 and -1 give 1 and pass here, but each
                        // still has its own negative-value Error.
                        if (seismicOptions.Alpha.Value.Value * seismicOptions.Beta.Value.Value < 0.2)
                        {
                            // The field label here is the literal text "Alfa*Beta", not a
                            // localized resource, and the message cites NotAdmissibleValueByNTC08.
                            ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.InvalidValue,
                                IssueLevelEnum.Error,
                                "Alfa*Beta",
                                ParatiePlusLocalization.ModelCheckerRes.NotAdmissibleValueByNTC08,
                                seismicOptions);
                            modelCheckIssueList.Add(error);
                        }
                    }
                    // VerticalAccelerationDownhill
                    if (seismicOptions.VerticalAccelerationDownhill == null || !seismicOptions.VerticalAccelerationDownhill.Value.HasValue)
                    {
                        // Only presence is enforced for VerticalAccelerationDownhill; any defined
                        // value, negative included, passes this method.
                        ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.MissingValue,
                            IssueLevelEnum.CriticalError,
                            ParatiePlusLocalization.ModelCheckerRes.Seismic_VerticalAccelerationDownhill,
                            ParatiePlusLocalization.ModelCheckerRes.UndefinedValue,
                            seismicOptions);
                        modelCheckIssueList.Add(error);
                    }
                    // VerticalAccelerationUphill
                    if (seismicOptions.VerticalAccelerationUphill == null || !seismicOptions.VerticalAccelerationUphill.Value.HasValue)
                    {
                        // VerticalAccelerationUphill is likewise checked for presence only, with
                        // no bound on its value.
                        ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.MissingValue,
                            IssueLevelEnum.CriticalError,
                            ParatiePlusLocalization.ModelCheckerRes.Seismic_VerticalAccelerationUphill,
                            ParatiePlusLocalization.ModelCheckerRes.UndefinedValue,
                            seismicOptions);
                        modelCheckIssueList.Add(error);
                    }
                    // ExcessPorePressureParameter
                    if (seismicOptions.ExcessPorePressureParameter == null || !seismicOptions.ExcessPorePressureParameter.Value.HasValue)
                    {
                        // ExcessPorePressureParameter must be present under Ntc, otherwise a
                        // CriticalError is added.
                        ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.MissingValue,
                            IssueLevelEnum.CriticalError,
                            ParatiePlusLocalization.ModelCheckerRes.Seismic_ExcessPorePressureParameter,
                            ParatiePlusLocalization.ModelCheckerRes.UndefinedValue,
                            seismicOptions);
                        modelCheckIssueList.Add(error);
                    }
                    else
                    {
                        // A negative pore pressure parameter adds an Error with the ValueToCheck
                        // message rather than the message used for the other negative values.
                        if (seismicOptions.ExcessPorePressureParameter.Value.HasValue && seismicOptions.ExcessPorePressureParameter.Value.Value < 0)
                        {
                            ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.InvalidValue,
                                IssueLevelEnum.Error,
                                ParatiePlusLocalization.ModelCheckerRes.Seismic_ExcessPorePressureParameter,
                                ParatiePlusLocalization.ModelCheckerRes.ValueToCheck,
                                seismicOptions);
                            modelCheckIssueList.Add(error);
                        }
                    }
                    // SeismicMethod is Mononobe-Okabe
                    if(seismicOptions.SeismicMethod == SeismicMethodEnum.AUTOMATIC)
                    {
                        // Only when SeismicMethod is AUTOMATIC is the wood pressure percentage
                        // required; other seismic methods skip both checks below.
                        if (seismicOptions.WoodPressurePercentage == null || !seismicOptions.WoodPressurePercentage.Value.HasValue)
                        {
                            ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.MissingValue,
                            IssueLevelEnum.CriticalError,
                            ParatiePlusLocalization.ModelCheckerRes.Seismic_WoodPercentage,
                            ParatiePlusLocalization.ModelCheckerRes.UndefinedValue,
                            seismicOptions);
                            modelCheckIssueList.Add(error);
                        }
                        // Written as a separate if rather than an else, but its conditions exclude
                        // the missing case above, so each call adds at most one wood-percentage
                        // issue. For example, -5 adds one ValueToCheck Error, and 0 passes.
                        if (seismicOptions.WoodPressurePercentage != null && seismicOptions.WoodPressurePercentage.Value.HasValue && seismicOptions.WoodPressurePercentage.Value.Value < 0)
                        {
                            ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.InvalidValue,
                                IssueLevelEnum.Error,
                                ParatiePlusLocalization.ModelCheckerRes.Seismic_WoodPercentage,
                                ParatiePlusLocalization.ModelCheckerRes.ValueToCheck,
                                seismicOptions);
                            modelCheckIssueList.Add(error);
                        }
                    }
                }
                #endregion
            }
            // The list collects every issue found across all branches, in the order the checks
            // ran.
            return modelCheckIssueList;
        }
        /// <summary>
        /// Check for defined properties of <paramref name="designAssumption"/>
        /// method does't check if there are null values
        /// </summary>
        /// <param name="designAssumption"></param>
        /// <param name="project"></param>
        /// <returns>List of semantic issues</returns>
        private static List<ModelCheckIssue> CheckForDesignAssumptionProperties(DesignAssumption designAssumption, Project project)
        {
            // Fresh list per call, returned even if empty.
            List<ModelCheckIssue> modelCheckIssueList = new List<ModelCheckIssue>();
            // Inactive assumptions are not inspected, so their property values may hold anything
            // without producing issues.
            if (designAssumption.IsActive == true)
            {
                // Each property is judged on its own; several negative properties yield one issue
                // each.
                foreach (DesignAssumptionProperty property in designAssumption.PropertyList)
                {
                    // Only strictly negative values are flagged, so zero passes. For example, a
                    // list with values 2, -1 and -3 produces two issues.
                    if (property.Value < 0)
                    {
                        // The issue is attached to the individual property rather than to the
                        // assumption, and it is raised as a CriticalError.
                        ModelCheckIssue error = new ModelCheckIssue(IssueCategoryEnum.MissingValue,
                            IssueLevelEnum.CriticalError,
                            ParatiePlusLocalization.ModelCheckerRes.DesignAssumption_Property,
                            ParatiePlusLocalization.ModelCheckerRes.InvalidValue,
                            property);
                        modelCheckIssueList.Add(error);
                    }
                }
            }
            // Returns the collected issues, empty when the assumption is inactive or when every
            // value is zero or greater.
            return modelCheckIssueList;
        }
        /// <summary>
        /// Check for defined properties of Analysis SoilLayer
        /// method does't check if there are null values
        /// </summary>
        /// <param name="stratigraphy"></param>
        /// <param name="project"></param>
        /// <returns>List of semantic issues</returns>
        private static List<ModelCheckIssue> CheckForStratigraphyProperties(Stratigraphy stratigraphy, Project project)
        {
            // Fresh list for this call, returned to the caller as is.
            List<ModelCheckIssue> modelCheckIssueList = new List<ModelCheckIssue>();
            // Walks the project's design sections; each section's AnalysisStratigraphy is
            // dereferenced directly, so it must be non-null.
            foreach (var designSection in project.DesignSectionList)
            {
                // Left and right layer lists may be null and are then skipped instead of iterated.
                if (designSection.AnalysisStratigraphy.LeftWallAnalysisLayers != null)
                {
                    foreach (var layer in designSection.AnalysisStratigraphy.LeftWallAnalysisLayers)
                    {
                        if (layer.Used)
                        {
                        }
                    }
                }
                // The right-hand side is handled in the same way as the left, independently of
                // whether the left list existed.
                if (designSection.AnalysisStratigraphy.RightWallAnalysisLayers != null)
                {
                    foreach (var layer in designSection.AnalysisStratigraphy.RightWallAnalysisLayers)
                    {
                        if (layer.Used)
                        {
                        }
                    }
                }
            }
            // Returns the list built for this call.
            return modelCheckIssueList;
        }
    }
}
