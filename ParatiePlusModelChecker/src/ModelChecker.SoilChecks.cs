/*
 * Checks one soil's input parameters and gathers every problem it finds into a new list of
 * ModelCheckIssue entries. Each entry carries a category, a severity level, a field label, a
 * message text and the soil itself. The checks run in a fixed order: unit weights, permeabilities,
 * K0nc, the six tieback bond parameters, cohesion for soils that are not CLAY, then the Ka/Kp or
 * wall friction checks for each design section, and last the parameters of the soil's elastic
 * model. Each parameter is a wrapper whose Value may be null, so a missing value and an
 * out-of-range value are caught by separate tests. The only state the method builds is the list it
 * returns.
 */
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlusModelChecker
{
    public partial class ModelChecker
    {

        /// <summary>
        /// Builds every issue found for one soil and returns them as a new list; it never throws an
        /// issue away or stops early, so a single soil can produce many entries. Severity depends
        /// on the check: a missing value is usually CriticalError, a value out of range is Error,
        /// and a questionable value is Warning or Tip. Checks that depend on analysis settings run
        /// once for each design section, so the same issue can appear several times.
        /// </summary>
        private static List<ModelCheckIssue> CheckForSoilProperties(Soil soil, Project project)
        {
            // Each check appends to this one list, so the entries follow the order of the checks
            // in the code and are not sorted by severity. A soil can appear in many entries, and
            // the same issue text can appear more than once.
            List<ModelCheckIssue> issuesResult = new List<ModelCheckIssue>();

            // A value counts as missing when either the wrapper or its Value is null. The wrapper
            // is tested first because reading Value through a null wrapper would fail. The same
            // two-part test is used for every parameter below.
            if (soil.UnitWeightGammaDry == null || soil.UnitWeightGammaDry.Value == null)
            {
                // The arguments are the category, the severity, the field label from
                // ModelCheckerRes, the message text and the soil. Passing the soil lets each entry
                // point back to the soil it was raised for.
                ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError,
                    ModelCheckerRes.Soil_UnitWeightGammaDry, ModelCheckerRes.UndefinedValue, soil);
                // Nothing is returned here. Control falls through to the next check, so the later
                // checks still run for a soil whose dry weight is missing.
                issuesResult.Add(modelCheckIssue);
            }
            // This guard is the exact complement of the missing-value test above, so only one of
            // the two blocks runs for the dry weight. Example: Value 0 skips the missing-value
            // block and enters this one.
            if (soil.UnitWeightGammaDry != null && soil.UnitWeightGammaDry.Value != null)
            {
                // Zero counts as invalid here: a dry unit weight must be strictly positive. The
                // issue still uses the UndefinedValue text.
                if (soil.UnitWeightGammaDry.Value <= 0)
                {
                    // InvalidValue with level Error is one step below the CriticalError used when
                    // the value is missing. Example: a dry weight of -2 or 0 gives exactly this
                    // one entry.
                    ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.Error,
                        ModelCheckerRes.Soil_UnitWeightGammaDry, ModelCheckerRes.UndefinedValue, soil);
                    issuesResult.Add(modelCheckIssue);
                }
            }

            // The saturated unit weight goes through the same pair of tests as the dry weight: a
            // missing value is a CriticalError, and a value of zero or less is an Error.
            if (soil.UnitWeightGammaSat == null || soil.UnitWeightGammaSat.Value == null)
            {
                ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError,
                    ModelCheckerRes.Soil_UnitWeightGammaSat, ModelCheckerRes.UndefinedValue, soil);
                issuesResult.Add(modelCheckIssue);
            }
            if (soil.UnitWeightGammaSat != null && soil.UnitWeightGammaSat.Value != null)
            {
                // Example: a saturated weight of 0 is reported here. It is not also reported by
                // the comparison below unless the dry weight is present and above 0.
                if (soil.UnitWeightGammaSat.Value <= 0)
                {
                    ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.Error,
                        ModelCheckerRes.Soil_UnitWeightGammaSat, ModelCheckerRes.UndefinedValue, soil);
                    issuesResult.Add(modelCheckIssue);
                }
            }

            // The comparison with the dry weight needs both values. If either weight is missing,
            // this block is skipped, and the only issue reported for that weight is its
            // CriticalError above.
            if (soil.UnitWeightGammaSat != null && soil.UnitWeightGammaSat.Value != null)
            {
                if (soil.UnitWeightGammaDry != null && soil.UnitWeightGammaDry.Value != null)
                {
                    // The saturated unit weight must be at least the dry unit weight. Example: dry
                    // 19 and saturated 18 gives a Warning, while dry 18 and saturated 20 passes. A
                    // negative saturated value is also reported by the <= 0 check above, so it
                    // produces two issues.
                    if ((soil.UnitWeightGammaSat.Value < 0) || (soil.UnitWeightGammaSat.Value < soil.UnitWeightGammaDry.Value))
                    {
                        // This entry uses level Warning and the InvalidValue text, which is lower
                        // than the Error raised for a non-positive saturated weight. Example: dry
                        // 20 and saturated 19.5 gives one Warning and nothing else.
                        ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.Warning,
                            ModelCheckerRes.Soil_UnitWeightGammaSat, ModelCheckerRes.InvalidValue, soil);
                        issuesResult.Add(modelCheckIssue);
                    }
                }
            }

            // Kx and Kz are tested independently, so a soil missing both gets two separate
            // CriticalError entries, Kx first.
            if (soil.PermeabilityKx == null || soil.PermeabilityKx.Value == null)
            {
                // Label Soil_Kx with the UndefinedValue text, the usual pairing for a missing
                // value.
                ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError,
                    ModelCheckerRes.Soil_Kx, ModelCheckerRes.UndefinedValue, soil);
                issuesResult.Add(modelCheckIssue);
            }
            if (soil.PermeabilityKz == null || soil.PermeabilityKz.Value == null)
            {
                // Same missing-value entry as for Kx, labelled Soil_Kz.
                ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError,
                    ModelCheckerRes.Soil_Kz, ModelCheckerRes.UndefinedValue, soil);
                issuesResult.Add(modelCheckIssue);
            }

            // Permeability may be exactly zero, which passes. Only a negative value is a
            // CriticalError, the same severity as a missing value.
            if (soil.PermeabilityKx != null && soil.PermeabilityKx.Value != null)
            {
                // Example: Kx -0.001 gives a CriticalError with the InvalidValue text, while Kx 0
                // gives no entry.
                if (soil.PermeabilityKx.Value < 0)
                {
                    ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError,
                        ModelCheckerRes.Soil_Kx, ModelCheckerRes.InvalidValue, soil);
                    issuesResult.Add(modelCheckIssue);
                }
            }

            if (soil.PermeabilityKz != null && soil.PermeabilityKz.Value != null)
            {
                // Kz uses the same rule as Kx: only a value strictly below zero is reported.
                if (soil.PermeabilityKz.Value < 0)
                {
                    ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError,
                        ModelCheckerRes.Soil_Kz, ModelCheckerRes.InvalidValue, soil);
                    issuesResult.Add(modelCheckIssue);
                }
            }


            // A missing K0nc is a CriticalError, the same level as a missing unit weight or
            // permeability.
            if (soil.InitialStressK0nc == null || soil.InitialStressK0nc.Value == null)
            {
                ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError,
                    ModelCheckerRes.Soil_InitialStressK0nc, ModelCheckerRes.UndefinedValue, soil);
                issuesResult.Add(modelCheckIssue);
            }
            if (soil.InitialStressK0nc != null && soil.InitialStressK0nc.Value != null)
            {
                // A K0 of exactly zero passes. Only a negative value is reported.
                if (soil.InitialStressK0nc.Value < 0)
                {
                    // A negative K0nc is an Error. A negative permeability is a CriticalError, so
                    // the same kind of input gets a different level for this parameter.
                    ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.Error,
                        ModelCheckerRes.Soil_InitialStressK0nc, ModelCheckerRes.InvalidValue, soil);
                    issuesResult.Add(modelCheckIssue);
                }
            }

            // The six bond parameters follow: three Alfa values and three Qskin values, each
            // labelled Gravity, IGU or IRS. Each gets a missing-value test and a test for exactly
            // zero. Their labels are literal strings written in the code rather than
            // ModelCheckerRes entries.
            if (soil.BondTiebackAlfaGravity == null || soil.BondTiebackAlfaGravity.Value == null)
            {
                // A missing Alfa Gravity is a CriticalError with the UndefinedValue text.
                ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError,
                    "Alfa Gravity", ModelCheckerRes.UndefinedValue, soil);
                issuesResult.Add(modelCheckIssue);
            }

            if (soil.BondTiebackAlfaGravity != null && soil.BondTiebackAlfaGravity.Value != null)
            {
                // For the bond parameters, only an exact zero is reported. A negative value passes
                // this check.
                if (soil.BondTiebackAlfaGravity.Value == 0)
                {
                    // A zero bond value is an Error, reported with the UndefinedValue text rather
                    // than InvalidValue. Example: Alfa Gravity 0 gives this entry, and 0.5 or -0.5
                    // gives none.
                    ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.Error,
                        "Alfa Gravity", ModelCheckerRes.UndefinedValue, soil);
                    issuesResult.Add(modelCheckIssue);
                }
            }

            // Alfa IGU uses the same missing and zero tests as Alfa Gravity.
            if (soil.BondTiebackAlfaIGU == null || soil.BondTiebackAlfaIGU.Value == null)
            {
                ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError,
                    "Alfa IGU", ModelCheckerRes.UndefinedValue, soil);
                issuesResult.Add(modelCheckIssue);
            }

            if (soil.BondTiebackAlfaIGU != null && soil.BondTiebackAlfaIGU.Value != null)
            {
                // Only an exact zero matches this test. Example: 1e-9 passes.
                if (soil.BondTiebackAlfaIGU.Value == 0)
                {
                    ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.Error,
                        "Alfa IGU", ModelCheckerRes.UndefinedValue, soil);
                    issuesResult.Add(modelCheckIssue);
                }
            }

            // Alfa IRS is tested for missing and zero like the other bond values, and a missing
            // value is still at level CriticalError.
            if (soil.BondTiebackAlfaIRS == null || soil.BondTiebackAlfaIRS.Value == null)
            {
                ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError,
                    "Alfa IRS", ModelCheckerRes.UndefinedValue, soil);
                issuesResult.Add(modelCheckIssue);
            }

            if (soil.BondTiebackAlfaIRS != null && soil.BondTiebackAlfaIRS.Value != null)
            {
                // Zero Alfa IRS gives an Error with the UndefinedValue text.
                if (soil.BondTiebackAlfaIRS.Value == 0)
                {
                    ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.Error,
                        "Alfa IRS", ModelCheckerRes.UndefinedValue, soil);
                    issuesResult.Add(modelCheckIssue);
                }
            }

            // The three Qskin values repeat the Alfa pattern: missing gives CriticalError, and an
            // exact zero gives Error.
            if (soil.BondTiebackQskinuGravity == null || soil.BondTiebackQskinuGravity.Value == null)
            {
                ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError,
                    "Qskin Gravity", ModelCheckerRes.UndefinedValue, soil);
                issuesResult.Add(modelCheckIssue);
            }

            if (soil.BondTiebackQskinuGravity != null && soil.BondTiebackQskinuGravity.Value != null)
            {
                // Example: Qskin Gravity 0 gives one Error entry, and Qskin Gravity -3 gives none.
                if (soil.BondTiebackQskinuGravity.Value == 0)
                {
                    ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.Error,
                        "Qskin Gravity", ModelCheckerRes.UndefinedValue, soil);
                    issuesResult.Add(modelCheckIssue);
                }
            }

            // Qskin IGU: the missing-value test.
            if (soil.BondTiebackQskinuIGU == null || soil.BondTiebackQskinuIGU.Value == null)
            {
                ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError,
                    "Qskin IGU", ModelCheckerRes.UndefinedValue, soil);
                issuesResult.Add(modelCheckIssue);
            }

            if (soil.BondTiebackQskinuIGU != null && soil.BondTiebackQskinuIGU.Value != null)
            {
                // Qskin IGU: the exact-zero test.
                if (soil.BondTiebackQskinuIGU.Value == 0)
                {
                    ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.Error,
                        "Qskin IGU", ModelCheckerRes.UndefinedValue, soil);
                    issuesResult.Add(modelCheckIssue);
                }
            }

            // Qskin IRS: the missing-value test, last of the six bond parameters.
            if (soil.BondTiebackQskinuIRS == null || soil.BondTiebackQskinuIRS.Value == null)
            {
                ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError,
                    "Qskin IRS", ModelCheckerRes.UndefinedValue, soil);
                issuesResult.Add(modelCheckIssue);
            }

            if (soil.BondTiebackQskinuIRS != null && soil.BondTiebackQskinuIRS.Value != null)
            {
                // Qskin IRS: the exact-zero test. After this, every soil has gone through the same
                // checks whatever its behaviour.
                if (soil.BondTiebackQskinuIRS.Value == 0)
                {
                    ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.Error,
                        "Qskin IRS", ModelCheckerRes.UndefinedValue, soil);
                    issuesResult.Add(modelCheckIssue);
                }
            }

            // The cohesion check runs only for soils that are not clay. Clay soils are checked for
            // their strength through the FiCV, FiP and thrust coefficient checks further down.
            if (soil.Behaviour != SoilBehaviourEnum.CLAY)
            {
                // A missing cohesion is filed under the Unspecified category with the InvalidValue
                // text, unlike the other missing-value checks, which use MissingValue and
                // UndefinedValue.
                if (soil.ResistanceMohrCoulombC == null || soil.ResistanceMohrCoulombC.Value == null)
                {
                    // The level is CriticalError, the same as other missing values, even though
                    // the category and text differ.
                    ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.Unspecified, IssueLevelEnum.CriticalError,
                        ModelCheckerRes.Soil_ResistanceMohrCoulombC, ModelCheckerRes.InvalidValue, soil);
                    issuesResult.Add(modelCheckIssue);
                }
                // Cohesion may be exactly zero. Only a negative value is reported. Example: C 0
                // passes, and C -5 gives an Error.
                if (soil.ResistanceMohrCoulombC != null && soil.ResistanceMohrCoulombC.Value != null)
                {
                    if (soil.ResistanceMohrCoulombC.Value < 0)
                    {
                        // Error with the InvalidValue text. Together with the missing-value test
                        // above, a soil that is not CLAY gets at most one cohesion entry.
                        ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.Error,
                            ModelCheckerRes.Soil_ResistanceMohrCoulombC, ModelCheckerRes.InvalidValue, soil);
                        issuesResult.Add(modelCheckIssue);
                    }
                }
            }

            // The Ka/Kp and wall friction checks depend on how each section is analysed, so they
            // run inside this loop. With N sections that use Ka/Kp, a soil with Ka = 1.2 gets N
            // identical Tip entries. An empty DesignSectionList skips all of these checks.
            foreach (DesignSection designSection in project.DesignSectionList)
            {
                // A section uses either explicit Ka/Kp coefficients or wall friction (delta),
                // never both. That is why the delta parameters are checked only in the else
                // branch.
                if (designSection.AnalysisProperty.UseKaKp)
                {
                    // Within one section, the Ka/Kp range entries are added before the Ka/Kp
                    // missing-value entries. With two Ka/Kp sections, the first section's entries
                    // all come before the second section's.
                    if (soil.ResistanceMohrCoulombKa != null && soil.ResistanceMohrCoulombKa.Value != null)
                    {
                        // A Ka above 1 or a Kp below 1 is allowed, but it is unusual enough to
                        // report as a Tip asking the user to review it. These two checks run
                        // before the missing-value checks, so their entries come first in the
                        // list.
                        if (soil.ResistanceMohrCoulombKa.Value > 1)
                        {
                            // Example: Ka 1.2 gives this Tip with the ValueToCheck text. A Ka of 1
                            // gives none, because the test is strictly greater than 1.
                            ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.Tip,
                                ModelCheckerRes.Soil_ResistanceMohrCoulombKa, ModelCheckerRes.ValueToCheck, soil);
                            issuesResult.Add(modelCheckIssue);
                        }
                    }
                    if (soil.ResistanceMohrCoulombKp != null && soil.ResistanceMohrCoulombKp.Value != null)
                    {
                        // Example: Kp 0.8 gives one Tip here. Kp 0 or a negative Kp gives this Tip
                        // and also the Tip from the test for zero or less below, so it produces
                        // two entries for each section.
                        if (soil.ResistanceMohrCoulombKp.Value < 1)
                        {
                            ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.Tip,
                                ModelCheckerRes.Soil_ResistanceMohrCoulombKp, ModelCheckerRes.ValueToCheck, soil);
                            issuesResult.Add(modelCheckIssue);
                        }
                    }
                    // A missing Ka is a CriticalError, added once for each section that uses
                    // Ka/Kp, not once for the soil.
                    if (soil.ResistanceMohrCoulombKa == null || soil.ResistanceMohrCoulombKa.Value == null)
                    {
                        ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError,
                            ModelCheckerRes.Soil_ResistanceMohrCoulombKa, ModelCheckerRes.UndefinedValue, soil);
                        issuesResult.Add(modelCheckIssue);
                    }
                    // A negative Ka does not match the greater-than-1 test above, so Ka -0.3 gives
                    // only the single Tip from this block.
                    if (soil.ResistanceMohrCoulombKa != null && soil.ResistanceMohrCoulombKa.Value != null)
                    {
                        // A zero or negative coefficient is reported only as a Tip. This is a
                        // lower severity than the CriticalError used when the value is missing.
                        if (soil.ResistanceMohrCoulombKa.Value <= 0)
                        {
                            ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.Tip,
                                ModelCheckerRes.Soil_ResistanceMohrCoulombKa, ModelCheckerRes.InvalidValue, soil);
                            issuesResult.Add(modelCheckIssue);
                        }
                    }
                    // A missing Kp is a CriticalError, repeated once for each Ka/Kp section, as
                    // for Ka.
                    if (soil.ResistanceMohrCoulombKp == null || soil.ResistanceMohrCoulombKp.Value == null)
                    {
                        ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError,
                            ModelCheckerRes.Soil_ResistanceMohrCoulombKp, ModelCheckerRes.UndefinedValue, soil);
                        issuesResult.Add(modelCheckIssue);
                    }
                    if (soil.ResistanceMohrCoulombKp != null && soil.ResistanceMohrCoulombKp.Value != null)
                    {
                        // Example: Kp 0 matches both this test and the below-1 test above, giving
                        // two Tip entries with different texts.
                        if (soil.ResistanceMohrCoulombKp.Value <= 0)
                        {
                            ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.Tip,
                                ModelCheckerRes.Soil_ResistanceMohrCoulombKp, ModelCheckerRes.InvalidValue, soil);
                            issuesResult.Add(modelCheckIssue);
                        }
                    }
                    // The friction angle and thrust coefficient checks for clay sit inside the
                    // UseKaKp branch. A clay soil is therefore checked for these only in sections
                    // that use Ka/Kp. If no section does, these values are never examined.
                    if (soil.Behaviour == SoilBehaviourEnum.CLAY)
                    {
                        // Both sides are nullable, so the lifted comparison is false when either
                        // value is null. A missing friction angle therefore adds nothing here.
                        // Example: FiCV 28 and FiP 32 gives 28 < 32, which reports one Error.
                        if (soil.ResistanceClayFiCV?.Value < soil.ResistanceClayFiP?.Value)
                        {
                            // One Error with a literal label naming both angles, rather than an
                            // entry for each field.
                            ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.Error,
                                "Check Fi peak, Fi CV", ModelCheckerRes.InvalidValue, soil);
                            issuesResult.Add(modelCheckIssue);
                        }
                        // Each of the four clay thrust coefficients is tested for missing on its
                        // own. A clay soil with none of them gets four CriticalError entries for
                        // each Ka/Kp section.
                        if (soil.ResistanceClayThrustKacv == null || soil.ResistanceClayThrustKacv.Value == null)
                        {
                            ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError,
                                ModelCheckerRes.Soil_ResistanceClayThrustKacv, ModelCheckerRes.UndefinedValue, soil);
                            issuesResult.Add(modelCheckIssue);
                        }
                        if (soil.ResistanceClayThrustKpcv == null || soil.ResistanceClayThrustKpcv.Value == null)
                        {
                            ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError,
                                ModelCheckerRes.Soil_ResistanceClayThrustKpcv, ModelCheckerRes.UndefinedValue, soil);
                            issuesResult.Add(modelCheckIssue);
                        }
                        // Kap is the active peak value that Kacv is compared with below.
                        if (soil.ResistanceClayThrustKap == null || soil.ResistanceClayThrustKap.Value == null)
                        {
                            ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError,
                                ModelCheckerRes.Soil_ResistanceClayThrustKap, ModelCheckerRes.UndefinedValue, soil);
                            issuesResult.Add(modelCheckIssue);
                        }
                        if (soil.ResistanceClayThrustKpp == null || soil.ResistanceClayThrustKpp.Value == null)
                        {
                            ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError,
                                ModelCheckerRes.Soil_ResistanceClayThrustKpp, ModelCheckerRes.UndefinedValue, soil);
                            issuesResult.Add(modelCheckIssue);
                        }
                        // The four nested guards mean that if any single coefficient is missing,
                        // the order check is skipped. Only the missing-value entries above are
                        // reported for that soil.
                        if (soil.ResistanceClayThrustKacv != null && soil.ResistanceClayThrustKacv.Value != null)
                        {
                            if (soil.ResistanceClayThrustKpcv != null && soil.ResistanceClayThrustKpcv.Value != null)
                            {
                                if (soil.ResistanceClayThrustKap != null && soil.ResistanceClayThrustKap.Value != null)
                                {
                                    if (soil.ResistanceClayThrustKpp != null && soil.ResistanceClayThrustKpp.Value != null)
                                    {
                                        // This runs only when all four clay thrust coefficients
                                        // are present. It reports an issue when the active
                                        // constant-volume value is above the active peak value, or
                                        // the passive constant-volume value is below the passive
                                        // peak value. Example: Kacv 0.4 and Kap 0.3 reports an
                                        // issue, even if the passive pair is in order.
                                        if ((soil.ResistanceClayThrustKacv.Value > soil.ResistanceClayThrustKap.Value) ||
                                            (soil.ResistanceClayThrustKpcv.Value < soil.ResistanceClayThrustKpp.Value))
                                        {
                                            // Both conditions lead to one entry with one literal
                                            // label. Example: Kacv 0.4 above Kap 0.3, together
                                            // with Kpcv 2 below Kpp 3, still gives a single Error.
                                            ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.Error,
                                                "Check kaCV, kpCV, kap,kpp", ModelCheckerRes.InvalidValue, soil);
                                            issuesResult.Add(modelCheckIssue);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A DeltaUse of 0 on both walls means neither wall uses friction, so no delta
                    // parameter is checked. The branches below are not exclusive. A left wall with
                    // CONCRETE and a right wall with STEEL checks both the concrete and the steel
                    // friction values.
                    if ((designSection.AnalysisProperty.DeltaUseLeftWall != 0) ||
                            (designSection.AnalysisProperty.DeltaUseRightWall != 0))
                    {
                        {
                            // The concrete wall friction value is needed when either wall uses
                            // CONCRETE. A value of zero or less gives a Tip.
                            if ((designSection.AnalysisProperty.DeltaUseLeftWall == DeltaUse.DELTA_CONCRETE) ||
                                (designSection.AnalysisProperty.DeltaUseRightWall == DeltaUse.DELTA_CONCRETE))
                            {
                                // Concrete wall friction: a missing value is a CriticalError, and
                                // a value of zero or less is a Tip, so the missing case is the
                                // more severe one.
                                if (soil.ResistanceDeltaConcrete == null || soil.ResistanceDeltaConcrete.Value == null)
                                {
                                    ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError,
                                        ModelCheckerRes.Soil_ResistanceDeltaConcrete, ModelCheckerRes.UndefinedValue, soil);
                                    issuesResult.Add(modelCheckIssue);
                                }
                                if (soil.ResistanceDeltaConcrete != null && soil.ResistanceDeltaConcrete.Value != null)
                                {
                                    // Example: delta concrete 0 gives one Tip, and so does -10.
                                    // The test is zero or less, so only a positive value passes.
                                    if (soil.ResistanceDeltaConcrete.Value <= 0)
                                    {
                                        ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.Tip,
                                            ModelCheckerRes.Soil_ResistanceDeltaConcrete, ModelCheckerRes.InvalidValue, soil);
                                        issuesResult.Add(modelCheckIssue);
                                    }
                                }
                            }
                            // The two walls are joined with ||, so the steel value is checked once
                            // for each section even when both walls use DELTA_STEEL. The C#
                            // literal 0 in the outer test converts to any enum type, which is why
                            // DeltaUse can be compared with 0.
                            if ((designSection.AnalysisProperty.DeltaUseLeftWall == DeltaUse.DELTA_STEEL) ||
                                (designSection.AnalysisProperty.DeltaUseRightWall == DeltaUse.DELTA_STEEL))
                            {
                                if (soil.ResistanceDeltaSteel == null || soil.ResistanceDeltaSteel.Value == null)
                                {
                                    // Missing steel friction is a CriticalError, added once for
                                    // each section that needs it.
                                    ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError,
                                        ModelCheckerRes.Soil_ResistanceDeltaSteel, ModelCheckerRes.UndefinedValue, soil);
                                    issuesResult.Add(modelCheckIssue);
                                }
                                if (soil.ResistanceDeltaSteel != null && soil.ResistanceDeltaSteel.Value != null)
                                {
                                    // As with concrete, zero or a negative value gives a Tip with
                                    // the InvalidValue text.
                                    if (soil.ResistanceDeltaSteel.Value <= 0)
                                    {
                                        ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.Tip,
                                            ModelCheckerRes.Soil_ResistanceDeltaSteel, ModelCheckerRes.InvalidValue, soil);
                                        issuesResult.Add(modelCheckIssue);
                                    }
                                }
                            }
                            // The user-defined friction value is needed when either wall is set to
                            // USED.
                            if ((designSection.AnalysisProperty.DeltaUseLeftWall == DeltaUse.DELTA_USER) ||
                                (designSection.AnalysisProperty.DeltaUseRightWall == DeltaUse.DELTA_USER))
                            {
                                // The user-defined friction value is needed when either wall is
                                // set to DeltaUse.DELTA_USER. A missing value is a CriticalError.
                                if (soil.ResistanceDeltaUser == null || soil.ResistanceDeltaUser.Value == null)
                                {
                                    ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError,
                                        ModelCheckerRes.Soil_ResistanceDeltaUser, ModelCheckerRes.UndefinedValue, soil);
                                    issuesResult.Add(modelCheckIssue);
                                }
                                if (soil.ResistanceDeltaUser != null && soil.ResistanceDeltaUser.Value != null)
                                {
                                    // Example: a user delta of 0 gives a Tip. Any positive value
                                    // passes, with no upper bound tested.
                                    if (soil.ResistanceDeltaUser.Value <= 0)
                                    {
                                        ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.Tip,
                                            ModelCheckerRes.Soil_ResistanceDeltaUser, ModelCheckerRes.InvalidValue, soil);
                                        issuesResult.Add(modelCheckIssue);
                                    }
                                }
                            }
                        }
                    }
                }


            }

            // The Eur and Evc moduli are required only for the NONLINEAR elastic model. The other
            // models have their own parameter sets below.
            if (soil.ElasticProperty == SoilElasticPropertyEnum.CONSTANT_MODULI)
            {
                // This block runs only when ElasticProperty is CONSTANT_MODULI. Eur and Evc are
                // each tested for missing on their own, so a soil missing both gets two
                // CriticalError entries.
                if (soil.ElasticConstantEur == null || soil.ElasticConstantEur.Value == null)
                {
                    ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError,
                        ModelCheckerRes.Soil_ElasticConstantEur, ModelCheckerRes.UndefinedValue, soil);
                    issuesResult.Add(modelCheckIssue);
                }
                if (soil.ElasticConstantEvc == null || soil.ElasticConstantEvc.Value == null)
                {
                    ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError,
                        ModelCheckerRes.Soil_ElasticConstantEvc, ModelCheckerRes.UndefinedValue, soil);
                    issuesResult.Add(modelCheckIssue);
                }
                // The sign and order tests need both moduli. If either one is missing, only its
                // missing-value entry is reported.
                if (soil.ElasticConstantEur != null && soil.ElasticConstantEur.Value != null)
                {
                    if (soil.ElasticConstantEvc != null && soil.ElasticConstantEvc.Value != null)
                    {
                        // A negative modulus already produces a CriticalError, so the Evc against
                        // Eur comparison runs only when both values are non-negative. This avoids
                        // reporting two issues for the same bad input.
                        if ((soil.ElasticConstantEur.Value < 0) || (soil.ElasticConstantEvc.Value < 0))
                        {
                            // A single CriticalError with a literal label covers one or both
                            // negative moduli. Example: Eur -1 and Evc 5 gives this one entry, and
                            // the order test is skipped.
                            ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError,
                                "Check Evc, Eur", ModelCheckerRes.InvalidValue, soil);
                            issuesResult.Add(modelCheckIssue);
                        }
                        else
                        {
                            // The modulus in virgin compression must not be higher than the
                            // unload/reload modulus. Example: Evc 30000 and Eur 20000 is reported
                            // as an Error on Eur.
                            if (soil.ElasticConstantEvc.Value > soil.ElasticConstantEur.Value)
                            {
                                // Equal moduli pass because the test is strictly greater than.
                                // Example: Evc 20000 and Eur 20000 gives no entry.
                                ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.Error,
                                    ModelCheckerRes.Soil_ElasticConstantEur, ModelCheckerRes.InvalidValue, soil);
                                issuesResult.Add(modelCheckIssue);
                            }
                        }
                    }
                }
                // Eu is needed only for undrained clay. A missing Eu is just a Tip, while a
                // negative Eu is an Error.
                if (soil.Behaviour == SoilBehaviourEnum.CLAY)
                {
                    // ClayBehaviour is read only when Behaviour is CLAY. A soil that is not clay
                    // gets no Eu checks, whatever its ClayBehaviour holds.
                    if (soil.ClayBehaviour == SoilClayBehaviourEnum.UNDRAINED)
                    {
                        if (soil.ElasticConstantEu == null || soil.ElasticConstantEu.Value == null)
                        {
                            // A missing Eu is reported at level Tip, the lowest level used for a
                            // missing value in this method.
                            ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.Tip,
                                ModelCheckerRes.Soil_ElasticConstantEu, ModelCheckerRes.UndefinedValue, soil);
                            issuesResult.Add(modelCheckIssue);
                        }
                        if (soil.ElasticConstantEu != null && soil.ElasticConstantEu.Value != null)
                        {
                            // Eu 0 passes. Only a value strictly below zero gives an Error.
                            if (soil.ElasticConstantEu.Value < 0)
                            {
                                ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.Error,
                                    ModelCheckerRes.Soil_ElasticConstantEu, ModelCheckerRes.InvalidValue, soil);
                                issuesResult.Add(modelCheckIssue);
                            }
                        }
                    }
                }
            }

            // For the EXPONENTIAL model, the Rur/Rvc ratio must be at least 1. Example: 0.8 gives
            // an Error, while 1 passes. This range check runs before the missing-value checks, so
            // its entry comes first.
            if (soil.ElasticProperty == SoilElasticPropertyEnum.VARIABLE_MODULI)
            {
                // This block runs only when ElasticProperty is VARIABLE_MODULI. A missing RurRvc
                // skips this range test, and the missing value is reported by its own test further
                // down.
                if (soil.ElasticVariableRurRvc != null && soil.ElasticVariableRurRvc.Value != null)
                {
                    if (soil.ElasticVariableRurRvc.Value < 1)
                    {
                        ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.Error,
                            ModelCheckerRes.Soil_ElasticVariableRurRvc, ModelCheckerRes.InvalidValue, soil);
                        issuesResult.Add(modelCheckIssue);
                    }
                }
                // Ah, Av, Exp, Pa, RurRvc and Rvc are each tested for missing on their own. Apart
                // from the RurRvc ratio, none of them gets a range test here.
                if (soil.ElasticVariableAh == null || soil.ElasticVariableAh.Value == null)
                {
                    ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError,
                        ModelCheckerRes.Soil_ElasticVariableAh, ModelCheckerRes.UndefinedValue, soil);
                    issuesResult.Add(modelCheckIssue);
                }
                if (soil.ElasticVariableAv == null || soil.ElasticVariableAv.Value == null)
                {
                    ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError,
                        ModelCheckerRes.Soil_ElasticVariableAv, ModelCheckerRes.UndefinedValue, soil);
                    issuesResult.Add(modelCheckIssue);
                }
                if (soil.ElasticVariableExp == null || soil.ElasticVariableExp.Value == null)
                {
                    ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError,
                        ModelCheckerRes.Soil_ElasticVariableExp, ModelCheckerRes.UndefinedValue, soil);
                    issuesResult.Add(modelCheckIssue);
                }
                // Example: a soil with only Pa missing gets one CriticalError labelled
                // Soil_ElasticVariablePa.
                if (soil.ElasticVariablePa == null || soil.ElasticVariablePa.Value == null)
                {
                    ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError,
                        ModelCheckerRes.Soil_ElasticVariablePa, ModelCheckerRes.UndefinedValue, soil);
                    issuesResult.Add(modelCheckIssue);
                }
                if (soil.ElasticVariableRurRvc == null || soil.ElasticVariableRurRvc.Value == null)
                {
                    ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError,
                        ModelCheckerRes.Soil_ElasticVariableRurRvc, ModelCheckerRes.UndefinedValue, soil);
                    issuesResult.Add(modelCheckIssue);
                }
                // Rvc is the last of the six variable-moduli parameters tested for missing.
                if (soil.ElasticVariableRvc == null || soil.ElasticVariableRvc.Value == null)
                {
                    ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError,
                        ModelCheckerRes.Soil_ElasticVariableRvc, ModelCheckerRes.UndefinedValue, soil);
                    issuesResult.Add(modelCheckIssue);
                }
            }
            // The three elastic blocks compare ElasticProperty with three different values, so at
            // most one of them runs. A soil with any other ElasticProperty value gets no elastic
            // checks at all.
            if (soil.ElasticProperty == SoilElasticPropertyEnum.WINKLER_CONSTANTS)
            {
                // Ku is required only for undrained clay. Kur and Kvc are required for every soil
                // that uses Winkler springs.
                if (soil.Behaviour == SoilBehaviourEnum.CLAY)
                {
                    // Ku is read only when the soil is CLAY and its ClayBehaviour is UNDRAINED. A
                    // missing Ku is a CriticalError.
                    if (soil.ClayBehaviour == SoilClayBehaviourEnum.UNDRAINED)
                    {
                        if (soil.ElasticWinklerKu == null || soil.ElasticWinklerKu.Value == null)
                        {
                            ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError,
                                ModelCheckerRes.Soil_ElasticWinklerKu, ModelCheckerRes.UndefinedValue, soil);
                            issuesResult.Add(modelCheckIssue);
                        }
                        if (soil.ElasticWinklerKu != null && soil.ElasticWinklerKu.Value != null)
                        {
                            // Ku 0 passes. A negative Ku is reported only as a Tip, unlike a
                            // negative Eu, which is an Error.
                            if (soil.ElasticWinklerKu.Value < 0)
                            {
                                ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.Tip,
                                    ModelCheckerRes.Soil_ElasticWinklerKu, ModelCheckerRes.InvalidValue, soil);
                                issuesResult.Add(modelCheckIssue);
                            }
                        }
                    }
                }
                // Kur is tested for every Winkler soil, whatever its behaviour. Missing gives a
                // CriticalError.
                if (soil.ElasticWinklerKur == null || soil.ElasticWinklerKur.Value == null)
                {
                    ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError,
                        ModelCheckerRes.Soil_ElasticWinklerKur, ModelCheckerRes.UndefinedValue, soil);
                    issuesResult.Add(modelCheckIssue);
                }
                if (soil.ElasticWinklerKur != null && soil.ElasticWinklerKur.Value != null)
                {
                    // A negative spring stiffness is only a Tip, while a missing one is a
                    // CriticalError. A stiffness of zero passes.
                    if (soil.ElasticWinklerKur.Value < 0)
                    {
                        ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.Tip,
                            ModelCheckerRes.Soil_ElasticWinklerKur, ModelCheckerRes.InvalidValue, soil);
                        issuesResult.Add(modelCheckIssue);
                    }
                }
                // Kvc gets the same pair of tests as Kur: missing gives a CriticalError, and
                // negative gives a Tip.
                if (soil.ElasticWinklerKvc == null || soil.ElasticWinklerKvc.Value == null)
                {
                    ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError,
                        ModelCheckerRes.Soil_ElasticWinklerKvc, ModelCheckerRes.UndefinedValue, soil);
                    issuesResult.Add(modelCheckIssue);
                }
                if (soil.ElasticWinklerKvc != null && soil.ElasticWinklerKvc.Value != null)
                {
                    // Example: Kvc -100 gives one Tip. Kvc 0 gives no entry.
                    if (soil.ElasticWinklerKvc.Value < 0)
                    {
                        ModelCheckIssue modelCheckIssue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.Tip,
                            ModelCheckerRes.Soil_ElasticWinklerKvc, ModelCheckerRes.InvalidValue, soil);
                        issuesResult.Add(modelCheckIssue);
                    }
                }
            }

            // The list is in check order, and it is empty when the soil passes every check.
            return issuesResult;
        }
    }
}
