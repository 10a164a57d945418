/*
 * Finds, for the current stage, the largest absolute value of one result type across its slabs,
 * wall elements or combined wall elements. The search starts from zero, so the result is never
 * negative. Slab and wall maxima come from analysis result services chosen by the caller's design
 * assumption. The one-leg maximum uses the application's current design assumption instead. When
 * the graphic options enable the capacity envelopes, verification capacities join the same
 * maximum, unless the steel verification reports errors, which are stored as a message instead.
 */
using ActiproSoftware.Windows.Controls.Docking;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Service;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using ParatieAnalysis.Result;
using ParatieAnalysis.Service;
using System;
using System.Collections.Generic;
using System.Windows;
using VerificationModule.Result;
using VerificationModule.Service;

namespace ParatiePlus.Drawing.ViewModel
{
    public partial class StageViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Used to get maximum for results of slabs and walls. 
        /// </summary>
        public double GetMaxForSlabAndWall(DesignAssumption designAssumption, ResultType type)
        {
            // Only absolute values are folded in from here on, so 0 comes back when no diagram is
            // enabled or no results exist.
            double maxValue = 0;
            // True only when both the slab shear and beam axial diagrams are enabled and one of
            // those two types is requested. It then opens both the slab and wall branches, so slab
            // shear and wall axial values meet in one maximum.
            bool requireAxialValueForShearDiagram = _graphicOptions.Draw(ResultType.SLAB_SHEAR) && _graphicOptions.Draw(ResultType.BEAM_AXIAL) && (type == ResultType.SLAB_SHEAR || type == ResultType.BEAM_AXIAL);

            // Since && binds tighter than ||, this reads as three alternatives. Example:
            // BEAM_MOMENT requested with SLAB_MOMENT drawn still enters, because the two moment
            // types are handled as one here.
            if (
                _graphicOptions.Draw(ResultType.SLAB_MOMENT) &&
              (type == ResultType.BEAM_MOMENT || type == ResultType.SLAB_MOMENT)
                || requireAxialValueForShearDiagram
                || _graphicOptions.Draw(ResultType.SLAB_SHEAR) && type == ResultType.SLAB_SHEAR
            )
            {
                List<Slab> slabs = ServiceLocator.ActivationService.GetActiveSlabsByStage(_stage);

                // A null slab list skips the slab part entirely; the wall part below still runs.
                if (slabs != null)
                {
                    foreach (Slab item in slabs)
                    {
                        // Each slab gets its own result service, and slabs without one add
                        // nothing.
                        ParatieSlabResultService paratieSlabResultService = ServiceLocator.AnalysisService.GetParatieSlabResultService(_stage, _stage.Parent, designAssumption, item);
                        if (paratieSlabResultService != null)
                        {
                            XValuePair xVP = null;
                            // Moment types are tested first. Under the combined shear/axial case
                            // even a BEAM_AXIAL request reads the slab shear maximum.
                            if (type == ResultType.BEAM_MOMENT || type == ResultType.SLAB_MOMENT)
                            {
                                xVP = paratieSlabResultService.GetMomentMax(_stage, designAssumption.Id, item.Id);
                            }
                            else if (requireAxialValueForShearDiagram || type == ResultType.SLAB_SHEAR)
                            {
                                xVP = paratieSlabResultService.GetShearMax(_stage, designAssumption.Id, item.Id);
                            }
                            if (xVP != null)
                            {
                                // Example: slab maxima of -120 and 80 give 120, because the size
                                // counts and not the sign.
                                maxValue = Math.Max(maxValue, Math.Abs(xVP.Value));
                            }
                        }
                    }
                }
            }

            // Same three-way shape as the slab test, but keyed on the beam moment and beam shear
            // drawing options.
            if (
                _graphicOptions.Draw(ResultType.BEAM_MOMENT) &&
                (type == ResultType.BEAM_MOMENT || type == ResultType.SLAB_MOMENT)
                || requireAxialValueForShearDiagram
                || _graphicOptions.Draw(ResultType.BEAM_SHEAR) && type == ResultType.BEAM_SHEAR
            )
            {
                ParatieBeamResultService paratieBeamResultService = ServiceLocator.AnalysisService.GetParatieBeamResultService(_stage.Parent, designAssumption);
                // Both verification services are fetched once per call. Either may be null and is
                // then skipped for every element.
                CaverResultService caverResultService = ServiceLocator.VerificationService.GetCaverResultService(_stage.Parent, designAssumption);
                SteelWorldResultService steelWorldResultService = ServiceLocator.VerificationService.GetSteelWorldResultService(_stage.Parent, designAssumption);
                // Without a beam result service, neither wall results nor capacities are
                // considered.
                if (paratieBeamResultService != null)
                {
                    List<WallElement> wallElements = ServiceLocator.ActivationService.GetActiveWallElementsByStage(_stage);
                    foreach (WallElement item in wallElements)
                    {
                        ZValuePair zVP = null;
                        // BEAM_SHEAR cannot coincide with the combined case, which needs
                        // SLAB_SHEAR or BEAM_AXIAL. So a SLAB_SHEAR request under that case
                        // reaches the axial branch and uses the wall axial maximum.
                        if (type == ResultType.BEAM_MOMENT || type == ResultType.SLAB_MOMENT)
                        {
                            zVP = paratieBeamResultService.GetMomentMax(item.Id, designAssumption.Id);
                        }
                        else if (type == ResultType.BEAM_SHEAR)
                        {
                            zVP = paratieBeamResultService.GetShearMax(item.Id, designAssumption.Id);
                        }
                        else if (type == ResultType.BEAM_AXIAL || requireAxialValueForShearDiagram)
                        {
                            zVP = paratieBeamResultService.GetAxialMax(item.Id, designAssumption.Id);
                        }
                        if (zVP != null)
                        {
                            maxValue = Math.Max(maxValue, Math.Abs(zVP.Value));
                        }

                        if (caverResultService != null && _graphicOptions.Draw(ResultType.ENVELOPE_MOMENT_CAPACITY_CAVER))
                        {
                            // For axial or slab shear requests the capacity stays 0, which never
                            // raises maxValue because maxValue is already at least 0.
                            double capacity = 0;
                            if (type == ResultType.BEAM_MOMENT || type == ResultType.SLAB_MOMENT)
                            {
                                capacity = caverResultService.GetCaverMomentCapacityMax(item.Id, designAssumption.Id);
                            }
                            else if (type == ResultType.BEAM_SHEAR)
                            {
                                capacity = caverResultService.GetCaverShearCapacityMax(item.Id, designAssumption.Id);
                            }
                            maxValue = Math.Max(maxValue, Math.Abs(capacity));
                        }

                        if (steelWorldResultService != null && _graphicOptions.Draw(ResultType.ENVELOPE_MOMENT_CAPACITY_STEELWORLD))
                        {
                            // Errors are looked up per element for this stage and design
                            // assumption.
                            var errors = steelWorldResultService.GetErrors(item.Id, _stage.Id, designAssumption.Id);

                            if (errors != null && errors.Count > 0)
                            {
                                // The message is rebuilt for each failing element, one description
                                // per line followed by a localized note. Each assignment replaces
                                // _messageError, so the last failing element's text remains.
                                String messageErrors = String.Empty;
                                foreach (SteelWorldErrorByWallDesignAssumptionStageElement error in errors)
                                {
                                    messageErrors += error.ErrorDescription + Environment.NewLine;
                                }
                                messageErrors += GlobalRes.MessageBox_ResultSteelWorldCapacity;
                                this._messageError = messageErrors;
                                // That element's steel capacity is left out, but its analysis
                                // value above still counts.
                                RememberedResults._viewShowResultStlwCapacity = false;
                            }
                            else
                            {
                                // As with the other capacity, 0 remains for types other than
                                // moment or beam shear.
                                double capacity = 0;
                                if (type == ResultType.BEAM_MOMENT || type == ResultType.SLAB_MOMENT)
                                {
                                    capacity = steelWorldResultService.GetSteelWorldMomentCapacityMax(item.Id, designAssumption.Id);
                                }
                                else if (type == ResultType.BEAM_SHEAR)
                                {
                                    capacity = steelWorldResultService.GetSteelWorldShearCapacityMax(item.Id, designAssumption.Id);
                                }
                                maxValue = Math.Max(maxValue, Math.Abs(capacity));
                            }
                        }
                    }
                }
            }

            return maxValue;
        }

        /// <summary>
        /// Any type other than ONE_LEG_MOMENT reads shear values. The design assumption comes from
        /// the application service, not from a caller.
        /// </summary>
        private double GetMaxForOneLeg(ResultType type)
        {
            double maxValue = 0;
            DesignAssumption designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;

            ParatieCwallResultService paratieCwallResultService = ServiceLocator.AnalysisService.GetParatieCwallResultService(_stage.Parent, designAssumption);
            if (paratieCwallResultService != null)
            {
                // All combined wall elements of the design section are read, not only those active
                // in this stage as in the slab and wall search.
                var combinedWallElements = ServiceLocator.CombinedWallElementService.GetAllCombinedWallElementsByDesignSection(_stage.Parent);
                CaverResultService caverResultService = ServiceLocator.VerificationService.GetCaverResultService(_stage.Parent, designAssumption);
                SteelWorldResultService steelWorldResultService = ServiceLocator.VerificationService.GetSteelWorldResultService(_stage.Parent, designAssumption);
                foreach (CombinedWallElement item in combinedWallElements)
                {
                    ZValuePair zVP = type.Equals(ResultType.ONE_LEG_MOMENT) ?
                        paratieCwallResultService.GetOneLegMomentMax(item.Id, designAssumption.Id) :
                        paratieCwallResultService.GetOneLegShearMax(item.Id, designAssumption.Id);
                    
                    if (zVP != null)
                    {
                        // As in the other comparisons, the result value is taken as an absolute
                        // value, so a negative maximum counts by its size.
                        maxValue = Math.Max(maxValue, Math.Abs(zVP.Value));
                    }

                    // Unlike GetMaxForSlabAndWall, no drawing option for the one-leg type gates
                    // this. Only the envelope option matters, and the wrapping Math.Abs on
                    // maxValue changes nothing since it is never negative.
                    if (caverResultService != null && _graphicOptions.Draw(ResultType.ENVELOPE_MOMENT_CAPACITY_CAVER))
                    {
                        maxValue = Math.Max(Math.Abs(type.Equals(ResultType.ONE_LEG_MOMENT) ?
                        caverResultService.GetCaverMomentCapacityMax(item.Id, designAssumption.Id) :
                        caverResultService.GetCaverShearCapacityMax(item.Id, designAssumption.Id)), Math.Abs(maxValue));
                    }

                    if (steelWorldResultService != null && _graphicOptions.Draw(ResultType.ENVELOPE_MOMENT_CAPACITY_STEELWORLD))
                    {
                        // Same error handling as for wall elements: the message replaces
                        // _messageError and the remembered flag is cleared, without adding the
                        // steel capacity.
                        var errors = steelWorldResultService.GetErrors(item.Id, _stage.Id, designAssumption.Id);

                        if (errors != null && errors.Count > 0)
                        {
                            String messageErrors = String.Empty;
                            foreach (SteelWorldErrorByWallDesignAssumptionStageElement error in errors)
                            {
                                messageErrors += error.ErrorDescription + Environment.NewLine;
                            }
                            messageErrors += GlobalRes.MessageBox_ResultSteelWorldCapacity;
                            this._messageError = messageErrors;
                            RememberedResults._viewShowResultStlwCapacity = false;
                        }
                        else
                        {
                            maxValue = Math.Max(Math.Abs(type.Equals(ResultType.ONE_LEG_MOMENT) ?
                                steelWorldResultService.GetSteelWorldMomentCapacityMax(item.Id, designAssumption.Id)
                                : steelWorldResultService.GetSteelWorldShearCapacityMax(item.Id, designAssumption.Id)),
                                Math.Abs(maxValue));
                        }
                    }
                }
            }

            // Returns 0 when no combined-wall result service exists for the section and design
            // assumption.
            return maxValue;
        }
    }
}
