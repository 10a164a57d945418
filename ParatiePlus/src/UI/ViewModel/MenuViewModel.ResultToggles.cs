/*
 * Keeps the result toggles on the ribbon in step with the display flags held by
 * ServiceLocator.ApplicationService, and decides which result groups can be used. The clearing
 * methods uncheck a toggle and then copy its now-false state into the matching flag, writing the
 * flag only when it differs. The Enable methods work out IsEnabled from whether valid analysis
 * results exist for the current stage's design section under the current design assumption.
 * EnableResults runs the group enablers one after another and ends with the incremental-result
 * settings. The clearing methods do nothing while View is null, but the Enable methods shown here
 * read View without a check, so they expect it to be set.
 */
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using GuiLabs.Undo;
using ParatiePlus;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Transactions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;

namespace ParatiePlus.UI.ViewModel;

public partial class MenuViewModel : MvvmlightCompatViewModel
{
    #region show results

    #region caver

    /// <summary>
    /// Unchecks the five caver result toggles and clears each matching application flag. When View
    /// is null nothing happens, so flags that are still set stay set.
    /// </summary>
    private void DontShowCaverResults()
    {
        if (View != null)
        {
            View.ShowResultTSFMoment.IsChecked = false;
            // IsChecked is a bool?, and .Value cannot throw here because the line above has just
            // set it to false. The flag is written only when it differs, so its setter runs only
            // if the flag was still true.
            if (ServiceLocator.ApplicationService.ShowResultTSFMoment != View.ShowResultTSFMoment.IsChecked.Value)
                ServiceLocator.ApplicationService.ShowResultTSFMoment = View.ShowResultTSFMoment.IsChecked.Value;

            View.ShowResultTSFShear.IsChecked = false;
            if (ServiceLocator.ApplicationService.ShowResultTSFShear != View.ShowResultTSFShear.IsChecked.Value)
                ServiceLocator.ApplicationService.ShowResultTSFShear = View.ShowResultTSFShear.IsChecked.Value;

            View.ShowResultCrackWidth.IsChecked = false;
            if (ServiceLocator.ApplicationService.ShowResultCrackWidth != View.ShowResultCrackWidth.IsChecked.Value)
                ServiceLocator.ApplicationService.ShowResultCrackWidth = View.ShowResultCrackWidth.IsChecked.Value;

            View.ShowResultTSFConcrete.IsChecked = false;
            if (ServiceLocator.ApplicationService.ShowResultTSFConcrete != View.ShowResultTSFConcrete.IsChecked.Value)
                ServiceLocator.ApplicationService.ShowResultTSFConcrete = View.ShowResultTSFConcrete.IsChecked.Value;

            View.ShowResultTSFRebar.IsChecked = false;
            if (ServiceLocator.ApplicationService.ShowResultTSFRebar != View.ShowResultTSFRebar.IsChecked.Value)
                ServiceLocator.ApplicationService.ShowResultTSFRebar = View.ShowResultTSFRebar.IsChecked.Value;
        }
    }

    /// <summary>
    /// Turns the moment and shear toggles on or off together. Disabling also unchecks both toggles
    /// and clears their flags, so a result cannot stay on screen behind a toggle the user can no
    /// longer click. Enabling leaves both the checked state and the flags as they were.
    /// </summary>
    private void EnableShowCaverMomentAndRatioResults(bool enable)
    {
        if (View != null)
        {
            View.ShowResultTSFMoment.IsEnabled = enable;
            // The unchecking only happens on disable; for example, enable == true keeps a checked
            // toggle checked and its flag true.
            if (!enable)
            {
                View.ShowResultTSFMoment.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultTSFMoment != View.ShowResultTSFMoment.IsChecked.Value)
                    ServiceLocator.ApplicationService.ShowResultTSFMoment = View.ShowResultTSFMoment.IsChecked.Value;
            }

            // The shear toggle follows the same enable-then-clear steps as the moment toggle
            // above.
            View.ShowResultTSFShear.IsEnabled = enable;
            if (!enable)
            {
                View.ShowResultTSFShear.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultTSFShear != View.ShowResultTSFShear.IsChecked.Value)
                    ServiceLocator.ApplicationService.ShowResultTSFShear = View.ShowResultTSFShear.IsChecked.Value;
            }
        }
    }

    /// <summary>
    /// Works like the moment and shear method, but for the crack width, concrete and rebar toggles.
    /// Each of the three is enabled or disabled by the same argument. On disable, each is unchecked
    /// and has its flag cleared.
    /// </summary>
    private void EnableShowCaverCrackWidthResults(bool enable)
    {
        if (View != null)
        {
            View.ShowResultCrackWidth.IsEnabled = enable;
            if (!enable)
            {
                View.ShowResultCrackWidth.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultCrackWidth != View.ShowResultCrackWidth.IsChecked.Value)
                    ServiceLocator.ApplicationService.ShowResultCrackWidth = View.ShowResultCrackWidth.IsChecked.Value;
            }

            // Concrete toggle: disabling unchecks it and clears ShowResultTSFConcrete when that
            // flag is still true.
            View.ShowResultTSFConcrete.IsEnabled = enable;
            if (!enable)
            {
                View.ShowResultTSFConcrete.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultTSFConcrete != View.ShowResultTSFConcrete.IsChecked.Value)
                    ServiceLocator.ApplicationService.ShowResultTSFConcrete = View.ShowResultTSFConcrete.IsChecked.Value;
            }

            // Rebar toggle: handled in the same way as concrete and crack width.
            View.ShowResultTSFRebar.IsEnabled = enable;
            if (!enable)
            {
                View.ShowResultTSFRebar.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultTSFRebar != View.ShowResultTSFRebar.IsChecked.Value)
                    ServiceLocator.ApplicationService.ShowResultTSFRebar = View.ShowResultTSFRebar.IsChecked.Value;
            }
        }
    }

    #endregion

    #region steelworld

    /// <summary>
    /// Unchecks the four steelworld result toggles and clears their flags, using the same
    /// compare-before-write pattern as the caver methods.
    /// </summary>
    private void DontShowSteelworldResults()
    {
        if (View != null)
        {
            View.ShowResultRatioMoment.IsChecked = false;
            if (ServiceLocator.ApplicationService.ShowResultRatioMoment != View.ShowResultRatioMoment.IsChecked.Value)
                ServiceLocator.ApplicationService.ShowResultRatioMoment = View.ShowResultRatioMoment.IsChecked.Value;

            View.ShowResultRatioShear.IsChecked = false;
            if (ServiceLocator.ApplicationService.ShowResultRatioShear != View.ShowResultRatioShear.IsChecked.Value)
                ServiceLocator.ApplicationService.ShowResultRatioShear = View.ShowResultRatioShear.IsChecked.Value;

            View.ShowSpanBucklingResultRatio.IsChecked = false;
            // The view toggle and the flag have different names here: ShowSpanBucklingResultRatio
            // drives ShowSpanBucklingResultRatioSum. The same pairing applies to the lateral
            // buckling toggle below.
            if (ServiceLocator.ApplicationService.ShowSpanBucklingResultRatioSum != View.ShowSpanBucklingResultRatio.IsChecked.Value)
                ServiceLocator.ApplicationService.ShowSpanBucklingResultRatioSum = View.ShowSpanBucklingResultRatio.IsChecked.Value;

            View.ShowSpanLateralBucklingResultRatio.IsChecked = false;
            if (ServiceLocator.ApplicationService.ShowSpanLateralBucklingResultRatioSum != View.ShowSpanLateralBucklingResultRatio.IsChecked.Value)
                ServiceLocator.ApplicationService.ShowSpanLateralBucklingResultRatioSum = View.ShowSpanLateralBucklingResultRatio.IsChecked.Value;
        }
    }

    #endregion

    #region seepage

    /// <summary>
    /// Unchecks the five seepage toggles and clears their flags. The view controls have no Seepage
    /// prefix, while the flags do, for example ShowArrows and ShowSeepageArrows.
    /// </summary>
    private void DontShowSeepageResults()
    {
        if (View != null)
        {
            View.ShowContourPressures.IsChecked = false;
            if (ServiceLocator.ApplicationService.ShowSeepageContourPressures != View.ShowContourPressures.IsChecked.Value)
                ServiceLocator.ApplicationService.ShowSeepageContourPressures = View.ShowContourPressures.IsChecked.Value;

            View.ShowIsoExcessPressures.IsChecked = false;
            if (ServiceLocator.ApplicationService.ShowSeepageIsoExcessPressures != View.ShowIsoExcessPressures.IsChecked.Value)
                ServiceLocator.ApplicationService.ShowSeepageIsoExcessPressures = View.ShowIsoExcessPressures.IsChecked.Value;

            View.ShowIsoTotalPressures.IsChecked = false;
            if (ServiceLocator.ApplicationService.ShowSeepageIsoTotalPressures != View.ShowIsoTotalPressures.IsChecked.Value)
                ServiceLocator.ApplicationService.ShowSeepageIsoTotalPressures = View.ShowIsoTotalPressures.IsChecked.Value;

            View.ShowArrows.IsChecked = false;
            if (ServiceLocator.ApplicationService.ShowSeepageArrows != View.ShowArrows.IsChecked.Value)
                ServiceLocator.ApplicationService.ShowSeepageArrows = View.ShowArrows.IsChecked.Value;

            // ShowMesh is cleared along with the pressure and arrow displays, so the mesh overlay
            // is turned off too.
            View.ShowMesh.IsChecked = false;
            if (ServiceLocator.ApplicationService.ShowSeepageMesh != View.ShowMesh.IsChecked.Value)
                ServiceLocator.ApplicationService.ShowSeepageMesh = View.ShowMesh.IsChecked.Value;
        }
    }

    #endregion

    #region slope stability

    /// <summary>
    /// Clears all seven slope stability displays by calling the single-item clearers. Each of those
    /// checks View on its own, so this method needs no guard. The calls do not depend on each
    /// other, so their order has no effect. The soil summary table is not cleared here.
    /// </summary>
    private void DontShowSlopeStabilityResults()
    {
        DontShowSlopeStabilityCriticalSurface();
        DontShowSlopeStabilityCriticalSurfaces();
        DontShowSlopeStabilityFoSContour();
        DontShowSlopeStabilitySliceEiForces();
        DontShowSlopeStabilitySliceXiForces();
        DontShowSlopeStabilitySliceNpForces();
        DontShowSlopeStabilitySliceSmForces();
    }

    /// <summary>
    /// Each single-item clearer below handles one toggle and its flag with the same null guard and
    /// compare-before-write. Callers can therefore clear one slope stability display without
    /// touching the others.
    /// </summary>
    private void DontShowSlopeStabilityCriticalSurface()
    {
        if (View != null)
        {
            View.SlopeStabilityShowCriticalSurface.IsChecked = false;
            if (ServiceLocator.ApplicationService.ShowResultSlopeStabilityCriticalSurface != View.SlopeStabilityShowCriticalSurface.IsChecked.Value)
                ServiceLocator.ApplicationService.ShowResultSlopeStabilityCriticalSurface = View.SlopeStabilityShowCriticalSurface.IsChecked.Value;
        }
    }

    /// <summary>
    /// Clears the display that covers several critical surfaces. It is separate from the single
    /// critical surface display above.
    /// </summary>
    private void DontShowSlopeStabilityCriticalSurfaces()
    {
        if (View != null)
        {
            View.SlopeStabilityShowCriticalSurfaces.IsChecked = false;
            if (ServiceLocator.ApplicationService.ShowResultSlopeStabilityCriticalSurfaces != View.SlopeStabilityShowCriticalSurfaces.IsChecked.Value)
                ServiceLocator.ApplicationService.ShowResultSlopeStabilityCriticalSurfaces = View.SlopeStabilityShowCriticalSurfaces.IsChecked.Value;
        }
    }

    /// <summary>
    /// Clears the factor-of-safety contour toggle and its flag.
    /// </summary>
    private void DontShowSlopeStabilityFoSContour()
    {
        if (View != null)
        {
            View.SlopeStabilityShowFoSContour.IsChecked = false;
            if (ServiceLocator.ApplicationService.ShowResultSlopeStabilityFoSContour != View.SlopeStabilityShowFoSContour.IsChecked.Value)
                ServiceLocator.ApplicationService.ShowResultSlopeStabilityFoSContour = View.SlopeStabilityShowFoSContour.IsChecked.Value;
        }
    }

    /// <summary>
    /// Each of the four slice-force clearers matches one toggle to one flag by suffix: Ei, Xi, Sm
    /// and Np.
    /// </summary>
    private void DontShowSlopeStabilitySliceEiForces()
    {
        if (View != null)
        {
            View.SlopeStabilityShowSliceEiForces.IsChecked = false;
            if (ServiceLocator.ApplicationService.ShowResultSlopeStabilitySliceEiForces != View.SlopeStabilityShowSliceEiForces.IsChecked.Value)
                ServiceLocator.ApplicationService.ShowResultSlopeStabilitySliceEiForces = View.SlopeStabilityShowSliceEiForces.IsChecked.Value;
        }
    }

    private void DontShowSlopeStabilitySliceXiForces()
    {
        if (View != null)
        {
            View.SlopeStabilityShowSliceXiForces.IsChecked = false;
            if (ServiceLocator.ApplicationService.ShowResultSlopeStabilitySliceXiForces != View.SlopeStabilityShowSliceXiForces.IsChecked.Value)
                ServiceLocator.ApplicationService.ShowResultSlopeStabilitySliceXiForces = View.SlopeStabilityShowSliceXiForces.IsChecked.Value;
        }
    }

    private void DontShowSlopeStabilitySliceSmForces()
    {
        if (View != null)
        {
            View.SlopeStabilityShowSliceSmForces.IsChecked = false;
            if (ServiceLocator.ApplicationService.ShowResultSlopeStabilitySliceSmForces != View.SlopeStabilityShowSliceSmForces.IsChecked.Value)
                ServiceLocator.ApplicationService.ShowResultSlopeStabilitySliceSmForces = View.SlopeStabilityShowSliceSmForces.IsChecked.Value;
        }
    }

    private void DontShowSlopeStabilitySliceNpForces()
    {
        if (View != null)
        {
            View.SlopeStabilityShowSliceNpForces.IsChecked = false;
            if (ServiceLocator.ApplicationService.ShowResultSlopeStabilitySliceNpForces != View.SlopeStabilityShowSliceNpForces.IsChecked.Value)
                ServiceLocator.ApplicationService.ShowResultSlopeStabilitySliceNpForces = View.SlopeStabilityShowSliceNpForces.IsChecked.Value;
        }
    }

    /// <summary>
    /// DontShowSlopeStabilityResults does not call this method, so the soil summary table toggle
    /// has to be cleared by a separate call.
    /// </summary>
    private void DontShowSoilSummaryTable()
    {
        if (View != null)
        {
            View.SoilSummaryTable.IsChecked = false;
            if (ServiceLocator.ApplicationService.ShowSoilSummaryTable != View.SoilSummaryTable.IsChecked.Value)
                ServiceLocator.ApplicationService.ShowSoilSummaryTable = View.SoilSummaryTable.IsChecked.Value;
        }
    }

    #endregion

    /// <summary>
    /// Returns a new collection holding the current design section's stages in StageList order. It
    /// returns null when there is no current section, and an empty collection when the section has
    /// no stages. The collection is new, so adding or removing entries does not change StageList,
    /// but the Stage objects are shared. The current section is looked up twice, once for the check
    /// and once for the loop.
    /// </summary>
    private ObservableCollection<Stage> PossibleStagesSet()
    {
        if (ServiceLocator.MainModelService.GetCurrentDesignSection() != null)
        {
            var listOfCWall = new ObservableCollection<Stage>();
            foreach (var stage in ServiceLocator.MainModelService.GetCurrentDesignSection().StageList)
            {
                listOfCWall.Add(stage);
            }

            return listOfCWall;
        }

        return null;
    }

    /// <summary>
    /// Refreshes the enabled state of every result group in turn. The enablers shown here read
    /// CurrentStage and CurrentDesignAssumption each time they run, so this should be called after
    /// either of those changes.
    /// </summary>
    private void EnableResults()
    {
        #region results

        EnableShowSummaryResults();
        EnableWallResults();
        EnableBeamResults();
        EnableSupportResults();
        EnableSoilResults();
        EnableSurfaceSettlementResults();
        EnableEnvelopeResults();
        EnableConcreteVerificationResults();
        EnableSteelVerificationResults();
        EnableStructuralElementVerificationResults();
        EnableSeepageResults();
        EnableCwallResults();
        EnableXYplots();
        EnableIncrementalResults();

        #endregion
    }

    /// <summary>
    /// The reference-stage group is turned on only when results exist, a stage is current, and that
    /// stage's section has more than one stage. For example, a section with one stage leaves the
    /// group unchanged. This method never sets IsEnabled to false, so a group that is already
    /// enabled stays enabled when the conditions fail.
    /// </summary>
    private void EnableIncrementalResults()
    {
        if (ServiceLocator.AnalysisService.ArePresentResultsInProject())
            if (ServiceLocator.ApplicationService.CurrentStage != null)
                if (ServiceLocator.ApplicationService.CurrentStage.Parent.StageList.Count > 1)
                    View.GroupSelectReferenceStage.IsEnabled = true;

        // Copies the three application-wide incremental settings into the view model properties.
        // Each property is assigned only when its value differs, so its setter runs only on a real
        // change.
        if (IncrementalResults != ServiceLocator.ApplicationService.ShowIncrementalResults)
            IncrementalResults = ServiceLocator.ApplicationService.ShowIncrementalResults;
        if (PreviousStage != ServiceLocator.ApplicationService.ShowPreviousStage)
            PreviousStage = ServiceLocator.ApplicationService.ShowPreviousStage;
        if (ReferenceStage != ServiceLocator.ApplicationService.SelectedReferenceStage)
            ReferenceStage = ServiceLocator.ApplicationService.SelectedReferenceStage;
    }

    /// <summary>
    /// Enables the summary group only when both a current stage and a current design assumption
    /// exist and the analysis service reports valid results for the stage's parent section under
    /// that assumption. Otherwise it stays false.
    /// </summary>
    private void EnableShowSummaryResults()
    {
        var enable = false;
        if (ServiceLocator.ApplicationService.CurrentStage != null && ServiceLocator.ApplicationService.CurrentDesignAssumption != null)
        {
            // A stage's Parent is the design section that owns it, and the results check is made
            // against that section, not against the stage.
            var designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;
            var designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
            enable = ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, designAssumption);
        }

        View.groupShowSummary.IsEnabled = enable;

        // The group is collapsed when EnableForVersion(17) is false. This method never sets
        // Visibility back to Visible.
        if(!ServiceLocator.ApplicationService.EnableForVersion(17))
        {
            View.groupShowSummary.Visibility = Visibility.Collapsed;
        }
    }

    /// <summary>
    /// Wall results use the same enable rule as the summary group, with no extra condition.
    /// </summary>
    private void EnableWallResults()
    {
        var enable = false;
        if (ServiceLocator.ApplicationService.CurrentStage != null && ServiceLocator.ApplicationService.CurrentDesignAssumption != null)
        {
            var designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;
            var designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
            enable = ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, designAssumption);
        }

        View.groupShowWallResults.IsEnabled = enable;
    }

    /// <summary>
    /// Beam results also need at least one active base wall element in the current stage. For
    /// example, valid results with zero active elements gives enable = false.
    /// </summary>
    private void EnableBeamResults()
    {
        var enable = false;
        if (ServiceLocator.ApplicationService.CurrentStage != null && ServiceLocator.ApplicationService.CurrentDesignAssumption != null)
        {
            var designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;
            var designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
            var howManyBeams = ServiceLocator.ActivationService.GetActiveBaseWallElementsByStage(ServiceLocator.ApplicationService.CurrentStage).Count;
            enable = ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, designAssumption) && howManyBeams > 0;
            // These four view model values are refreshed only when both a stage and a design
            // assumption are current. Otherwise they keep their previous values.
            Thereareslabs = ThereAreSlabs();
            Therearebeams = ThereAreBeams();
            Therearecwalls = ThereAreCWalls();
            zdofactive = ZDofActive();

        }

        View.groupShowResults.IsEnabled = enable;
    }

    /// <summary>
    /// Support results are enabled under the same stage, assumption and valid-results rule.
    /// </summary>
    private void EnableSupportResults()
    {
        var enable = false;
        if (ServiceLocator.ApplicationService.CurrentStage != null && ServiceLocator.ApplicationService.CurrentDesignAssumption != null)
        {
            var designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;
            var designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
            enable = ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, designAssumption);
        }

        View.groupShowSupportResults.IsEnabled = enable;
    }

    /// <summary>
    /// Soil results follow the same rule as the support group.
    /// </summary>
    private void EnableSoilResults()
    {
        var enable = false;
        if (ServiceLocator.ApplicationService.CurrentStage != null && ServiceLocator.ApplicationService.CurrentDesignAssumption != null)
        {
            var designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;
            var designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
            enable = ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, designAssumption);
        }

        View.groupShowSoilResults.IsEnabled = enable;
    }

    /// <summary>
    /// Surface settlement follows the same rule, but sets IsEnabled on a single control rather than
    /// on a group.
    /// </summary>
    private void EnableSurfaceSettlementResults()
    {
        var enable = false;
        if (ServiceLocator.ApplicationService.CurrentStage != null && ServiceLocator.ApplicationService.CurrentDesignAssumption != null)
        {
            var designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;
            var designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
            enable = ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, designAssumption);
        }

        View.ShowSurfaceSettlementEvalover.IsEnabled = enable;
    }

    /// <summary>
    /// Envelope results are enabled when any one of five checks passes: valid analysis results, or
    /// valid steelworld, tieback, truss or waler verification results for the same section and
    /// assumption. The || chain stops at the first true value, so verification results alone are
    /// enough even with no valid analysis results.
    /// </summary>
    private void EnableEnvelopeResults()
    {
        var enable = false;
        if (ServiceLocator.ApplicationService.CurrentStage != null && ServiceLocator.ApplicationService.CurrentDesignAssumption != null)
        {
            var designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;
            var designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;

            enable = ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, designAssumption) ||
                     ServiceLocator.VerificationService.AreValidSteelworldVerificationResultsPresent(designSection, designAssumption) ||
                     ServiceLocator.VerificationService.AreValidTiebackVerificationResultsPresent(designSection, designAssumption) ||
                     ServiceLocator.VerificationService.AreValidTrussVerificationResultsPresent(designSection, designAssumption) ||
                     ServiceLocator.VerificationService.AreValidWalerVerificationResultsPresent(designSection, designAssumption);
        }

        View.groupShowEnvelopeResults.IsEnabled = enable;
    }

    #endregion
}
