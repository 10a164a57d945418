/*
 * Recomputes the menu view model's ribbon flags and button states whenever model, analysis or
 * UI-state events arrive. Each handler switches on the event's Type, then either derives booleans
 * (slope stability availability, seepage, slabs, beams, combined walls) from services reached
 * through ServiceLocator or sets the View's controls directly. The stage and design assumption
 * handlers share BloccaTastiniVspeDeselezinaIlCheck, which clears every slope stability flag and
 * turns off checked slope stability displays before new values are set. The analysis and
 * verification handlers save result options with RememberResultOptions on invalidation and bring
 * them back with RestoreResultOptions once results are read.
 */
using System;
using ParatiePlus.Event;
using log4net;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using System.Windows;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using System.Collections.Generic;
using ParatiePlus.Service.Core.Impl;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model;
using Clipper2Lib;
using ParatiePlus.TransferObject;
using System.Diagnostics;
using ActiproSoftware.Windows.Controls.Docking;
using ParatieAnalysis;
using System.Diagnostics.Eventing.Reader;
using CommunityToolkit.Mvvm.Messaging;
using ActiproSoftware.Windows.Controls.Ribbon;
using System.Windows.Controls;
using ParatiePlusModel;

namespace ParatiePlus.UI.ViewModel
{
  public partial class MenuViewModel : MvvmlightCompatViewModel
  {
    // Event handlers

    #region Stages Events and methods

    private void StageEventHandler(Event<Stage> e)
    {
      // The event target is the stage the event is about. It is paired with the application's
      // current design assumption to ask the slope stability service whether valid results exist.
      Stage tmpStage = e.Target;
      DesignAssumption assumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
      switch (e.Type)
      {
        case EventType.SET_CURRENT:
          logger.Debug("EVENT RCV - Stage - SET_CURRENT ..............." + this.GetHashCode());

          SetCurrentStage(tmpStage);

          // SeepageActive is true only when the stage has a Water object whose
          // UseFiltrationAnalysis is true; a null Water gives false.
          if (tmpStage.Water != null && tmpStage.Water.UseFiltrationAnalysis == true)
          {
            SeepageActive = true;
          }
          else
          {
            SeepageActive = false;
          }
          
          // The reset runs before the flags are recomputed, so any flag the branch below does not
          // assign stays false. For example, with no valid results the contour and slice flags
          // remain false.
          if (tmpStage.SlopeStabilityAnalysisProperty != null)
          {
            BloccaTastiniVspeDeselezinaIlCheck();

            // Example: Active true, the module check false and JustVSP true gives true; Active
            // false gives false whatever the licence state.
            SlopeStabilityEnabled = tmpStage.SlopeStabilityAnalysisProperty.Active && (ServiceLocator.UsbKeyLicenseService.CheckModule(ParatiePlus.Service.Core.Impl.LicenseService.VSP_MODULE) || ServiceLocator.ApplicationService.JustVSP);
            SlopeStabilityAnalysisProperty = tmpStage.SlopeStabilityAnalysisProperty;
            SlopeStabilityResultsPresent = ServiceLocator.SlopeStabilityService.AreValidResultsPresent(tmpStage, assumption);

            if (SlopeStabilityResultsPresent)
            {
              // The FoS contour is offered only when the critical surface came from
              // ITERATIVE_SEARCH_GRID.
              if (tmpStage.SlopeStabilityAnalysisProperty.CriticalSurfaceMethod == CriticalSurfaceMethodTypeEnum.ITERATIVE_SEARCH_GRID)
              {
                SlopeStabilityResultsFoSContourAvailable = true;
              }
              else
              {
                SlopeStabilityResultsFoSContourAvailable = false;
              }

              // Slice forces are offered whenever valid results exist. Xi forces are offered only
              // for MORGENSTERN_PRICE, and that method is read through the _stage field.
              SlopeStabilitySliceForcesAvailable = true;

              if (_stage.SlopeStabilityAnalysisProperty.SlopeStabilityMethod == SlopeStabilityMethodTypeEnum.MORGENSTERN_PRICE)
              {
                SlopeStabilitySliceXiForcesAvailable = true;
              }
              else
              {
                SlopeStabilitySliceXiForcesAvailable = false;
              }
            }
          }
          else
          {
            // A stage without slope stability properties clears every slope stability flag and
            // leaves the property null.
            SlopeStabilityEnabled = false;
            SlopeStabilityAnalysisProperty = null;
            SlopeStabilityResultsPresent = false;
            SlopeStabilityResultsFoSContourAvailable = false;
            SlopeStabilitySliceForcesAvailable = false;
            SlopeStabilityNextFSPresent = false;
            SlopeStabilityPreviousFSPresent = false;
            SlopeStabilitySetReport = false;
          }

          // The list of selectable stages is rebuilt on every handled case, including DELETE.
          PossibleStages = PossibleStagesSet();

          break;
        case EventType.ADD:

          // ADD repeats the SET_CURRENT computation for the added stage, but it neither makes the
          // stage current nor runs the reset first. Flags not assigned here therefore keep their
          // earlier values.
          if (tmpStage.SlopeStabilityAnalysisProperty != null)
          {
            SlopeStabilityEnabled = tmpStage.SlopeStabilityAnalysisProperty.Active && (ServiceLocator.UsbKeyLicenseService.CheckModule(ParatiePlus.Service.Core.Impl.LicenseService.VSP_MODULE) || ServiceLocator.ApplicationService.JustVSP);
            SlopeStabilityAnalysisProperty = tmpStage.SlopeStabilityAnalysisProperty;
            SlopeStabilityResultsPresent = ServiceLocator.SlopeStabilityService.AreValidResultsPresent(tmpStage, assumption);

            if (SlopeStabilityResultsPresent)
            {
              if (tmpStage.SlopeStabilityAnalysisProperty.CriticalSurfaceMethod == CriticalSurfaceMethodTypeEnum.ITERATIVE_SEARCH_GRID)
              {
                SlopeStabilityResultsFoSContourAvailable = true;
              }
              else
              {
                SlopeStabilityResultsFoSContourAvailable = false;
              }

              SlopeStabilitySliceForcesAvailable = true;

              if (_stage.SlopeStabilityAnalysisProperty.SlopeStabilityMethod == SlopeStabilityMethodTypeEnum.MORGENSTERN_PRICE)
              {
                SlopeStabilitySliceXiForcesAvailable = true;
              }
              else
              {
                SlopeStabilitySliceXiForcesAvailable = false;
              }
            }
          }
          else
          {
            SlopeStabilityEnabled = false;
            SlopeStabilityAnalysisProperty = null;
            SlopeStabilityResultsPresent = false;
            SlopeStabilityResultsFoSContourAvailable = false;
            SlopeStabilitySliceForcesAvailable = false;
            SlopeStabilityNextFSPresent = false;
            SlopeStabilitySetReport = false;
            SlopeStabilityPreviousFSPresent = false;
          }

          PossibleStages = PossibleStagesSet();

          break;

        case EventType.MODIFY:
          // MODIFY assigns the Stage property directly rather than going through SetCurrentStage,
          // then recomputes the same slope stability flags.
          Stage = tmpStage;

          if (tmpStage.SlopeStabilityAnalysisProperty != null)
          {
            SlopeStabilityEnabled = tmpStage.SlopeStabilityAnalysisProperty.Active && (ServiceLocator.UsbKeyLicenseService.CheckModule(ParatiePlus.Service.Core.Impl.LicenseService.VSP_MODULE) || ServiceLocator.ApplicationService.JustVSP);
            SlopeStabilityAnalysisProperty = tmpStage.SlopeStabilityAnalysisProperty;
            SlopeStabilityResultsPresent = ServiceLocator.SlopeStabilityService.AreValidResultsPresent(tmpStage, assumption);

            if (SlopeStabilityResultsPresent)
            {
              if (tmpStage.SlopeStabilityAnalysisProperty.CriticalSurfaceMethod == CriticalSurfaceMethodTypeEnum.ITERATIVE_SEARCH_GRID)
              {
                SlopeStabilityResultsFoSContourAvailable = true;
              }
              else
              {
                SlopeStabilityResultsFoSContourAvailable = false;
              }

              SlopeStabilitySliceForcesAvailable = true;

              if (_stage.SlopeStabilityAnalysisProperty.SlopeStabilityMethod == SlopeStabilityMethodTypeEnum.MORGENSTERN_PRICE)
              {
                SlopeStabilitySliceXiForcesAvailable = true;
              }
              else
              {
                SlopeStabilitySliceXiForcesAvailable = false;
              }
            }
          }
          else
          {
            SlopeStabilityEnabled = false;
            SlopeStabilityAnalysisProperty = null;
            SlopeStabilityResultsPresent = false;
            SlopeStabilityResultsFoSContourAvailable = false;
            SlopeStabilitySliceForcesAvailable = false;
            SlopeStabilitySliceXiForcesAvailable = false;
            SlopeStabilityNextFSPresent = false;
            SlopeStabilitySetReport = false;
            SlopeStabilityPreviousFSPresent = false;
          }
          
          PossibleStages = PossibleStagesSet();

          break;
        case EventType.DELETE:


          PossibleStages = PossibleStagesSet();

          break;

        default:
          // Any other event type is only logged.
          logger.Debug("EVENT RCV - Stage - Unknown case");
          break;
      }
    }

    /// <summary>
    /// Clears every slope stability flag and the analysis property. Then, for each slope stability
    /// display toggle in the View that is checked, it calls the matching Execute command.
    /// </summary>
    private void BloccaTastiniVspeDeselezinaIlCheck()
    {
      SlopeStabilityEnabled = false;
      SlopeStabilityAnalysisProperty = null;
      SlopeStabilityResultsPresent = false;
      SlopeStabilityResultsFoSContourAvailable = false;
      SlopeStabilitySliceForcesAvailable = false;
      SlopeStabilitySliceXiForcesAvailable = false;
      SlopeStabilityNextFSPresent = false;
      SlopeStabilitySetReport = false;
      SlopeStabilityPreviousFSPresent = false;

      // IsChecked is a bool?, and .Value throws InvalidOperationException when it is null. These
      // toggles must therefore hold true or false here.
      if (View.SlopeStabilityShowCriticalSurface.IsChecked.Value)
      {
        ExecuteSlopeStabilityShowCriticalSurfaceCommand();
      }
      if (View.SlopeStabilityShowPreviousCriticalSurface.IsChecked.Value)
      {
        ExecuteSlopeStabilityShowPreviousCriticalSurfaceCommand();
      }
      if (View.SlopeStabilityShowNextCriticalSurface.IsChecked.Value)
      {
        ExecuteSlopeStabilityShowNextCriticalSurfaceCommand();
      }
      if (View.SlopeStabilityShowCriticalSurfacesSummary.IsChecked.Value)
      {
        ExecuteSlopeStabilityShowNextCriticalSurfaceCommand();
      }
      if (View.SlopeStabilityShowCriticalSurfaces.IsChecked.Value)
      {
        ExecuteSlopeStabilityShowCriticalSurfacesCommand();
      }
      if(View.SlopeStabilityShowFoSContour.IsChecked.Value)
      {
        ExecuteSlopeStabilityShowFoSContourCommand();
      }
      if(View.SlopeStabilityShowSliceNpForces.IsChecked.Value)
      {
        ExecuteSlopeStabilityShowSliceNpForcesCommand();
      }
      if(View.SlopeStabilityShowSliceNpForces.IsChecked.Value)
      {
        ExecuteSlopeStabilityShowSliceNpForcesCommand();
      }
      if(View.SlopeStabilityShowSliceSmForces.IsChecked.Value)
      {
        ExecuteSlopeStabilityShowSliceSmForcesCommand();
      }
      if(View.SlopeStabilityShowSliceEiForces.IsChecked.Value)
      {
        ExecuteSlopeStabilityShowSliceEiForcesCommand();
      }
      if(View.SlopeStabilityShowSliceXiForces.IsChecked.Value)
      {
        ExecuteSlopeStabilityShowSliceXiForcesCommand();
      }
      if(View.SlopeStabilityShowGeoElementResults.IsChecked.Value)
      {
        ExecuteSlopeStabilityShowGeoElementResultsCommand();
      }
    }


    #endregion Stages Events and methods

    #region DesignSection Events and methods
    /// <summary>
    /// SET_CURRENT makes the target section current. MODIFY refreshes section-dependent flags. ADD
    /// and DELETE do nothing.
    /// </summary>
    private void DesignSectionEventHandler(Event<DesignSection> e)
    {
      DesignSection tmpDesignSection = e.Target;

      switch (e.Type)
      {
        case EventType.SET_CURRENT:
          logger.Debug("EVENT RCV - DesignSection - SET_CURRENT ..............." + this.GetHashCode());
          SetCurrentDesignSection(tmpDesignSection);
          break;
        case EventType.MODIFY:
          // Values are read from the current DesignSection property and services, not from
          // e.Target. The top line transfer object is rebuilt last.
          Axisymm = DesignSection.Axisymm;
          zdofactive = ZDofActive();
          Thereareslabs = ThereAreSlabs();
          Therearebeams = ThereAreBeams();
          Therearecwalls = ThereAreCWalls();
          SetTopLineTO();
          break;
        case EventType.ADD:
          break;
        case EventType.DELETE:
          break;
        default:
          logger.Debug("EVENT RCV - DesignSection - Unknown case");
          break;
      }
    }

    private void DesignAssumptionEventHandler(Event<DesignAssumption> e)
    {
      // The current stage is captured before the new assumption is made current. It is then used
      // with the event's assumption to query slope stability results.
      Stage tmpStage = ServiceLocator.ApplicationService.CurrentStage;

      DesignAssumption tmpAssumption = e.Target;

      switch (e.Type)
      {
        case EventType.SET_CURRENT:
          logger.Debug("EVENT RCV - DesignAssumption - SET_CURRENT ..............." + this.GetHashCode());

          // The reset runs first, so displays checked for the previous assumption are turned off
          // before the new one is set.
          BloccaTastiniVspeDeselezinaIlCheck();

          SetCurrentDesignAssumption(tmpAssumption);

          SlopeStabilityResultsPresent = ServiceLocator.SlopeStabilityService.AreValidResultsPresent(tmpStage, tmpAssumption);

          // The assumption's limit state is copied for the ribbon status.
          DesignAssumptionStatoLimiteStatus = tmpAssumption.LimitState;

          // With valid results, every availability flag is set to true whatever the critical
          // surface method. The analysis property stays null in both branches.
          if (SlopeStabilityResultsPresent)
          {
            SlopeStabilityEnabled = true;

            SlopeStabilityAnalysisProperty = null;
            SlopeStabilityResultsPresent = true;
            SlopeStabilityResultsFoSContourAvailable = true;
            SlopeStabilitySliceForcesAvailable = true;
            if (_stage.SlopeStabilityAnalysisProperty.SlopeStabilityMethod == SlopeStabilityMethodTypeEnum.MORGENSTERN_PRICE)
            {
              SlopeStabilitySliceXiForcesAvailable = true;
            }
            else
            {
              SlopeStabilitySliceXiForcesAvailable = false;
            }
          }
          else
          {
            SlopeStabilityEnabled = false;
            SlopeStabilityAnalysisProperty = null;
            SlopeStabilityResultsPresent = false;
            SlopeStabilityResultsFoSContourAvailable = false;
            SlopeStabilitySliceForcesAvailable = false;
            SlopeStabilityNextFSPresent = false;
            SlopeStabilityPreviousFSPresent = false;
          }

          break;
        case EventType.MODIFY:
          // MODIFY refreshes the same flags as the design section MODIFY but does not rebuild the
          // top line.
          Axisymm = DesignSection.Axisymm;
          zdofactive = ZDofActive();
          Thereareslabs = ThereAreSlabs();
          Therearebeams = ThereAreBeams();
          Therearecwalls = ThereAreCWalls();
          break;
        case EventType.ADD:
          break;
        case EventType.DELETE:
          break;
        default:
          logger.Debug("EVENT RCV - DesignSection - Unknown case");
          break;
      }
    }

    #endregion

    #region Wall Events and methods
    /// <summary>
    /// Adding, changing or removing a wall refreshes the wall toggle, the excavation type, the
    /// two-wall flag and both line transfer objects. Other event types are ignored.
    /// </summary>
    private void WallEventHandler(Event<Wall> e)
    {
      switch (e.Type)
      {
        case EventType.ADD:
        case EventType.MODIFY:
        case EventType.DELETE:
          logger.Debug("EVENT RCV - Wall ");

          SetToggleWallButton();

          SetExcavationType();

          SetTwoWalls();

          SetTopLineTO();

          SetWaterLineTO();
          break;
        default:
          break;
      }
    }
    #endregion

    #region Analysis Events and methods
    private void AnalysisEventHandler(AnalysisEvent<AnalysisMessageTO> e)
    {
      switch (e.Type)
      {
        case AnalysisEventType.RESULT_LOADED:
          logger.Debug("EVENT RCV - AnalysisMessageTO - RESULT_LOADED");
          // Loaded results make the group of analysis files available and switch on the result
          // controls.
          View.groupShowParatieFiles.IsEnabled = true;
          EnableResults();


          // Envelopes can be activated only when an envelope id list exists and incremental
          // results are not shown. For example, a non-null list with ShowIncrementalResults true
          // disables the control.
          if (ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope != null && !ServiceLocator.ApplicationService.ShowIncrementalResults)
          {
            View.IsActiveEnvelopes.IsEnabled = true;
          }
          else
          {
            View.IsActiveEnvelopes.IsEnabled = false;
          }

          CheckShowSeepageResultsForStage();
          break;
        case AnalysisEventType.RESULT_READ:
          logger.Debug("EVENT RCV - AnalysisMessageTO - RESULT_READ");
          View.groupShowParatieFiles.IsEnabled = true;
          // Remembered result options are restored for both values of the flag before the result
          // controls are enabled.
          RestoreResultOptions(true);
          RestoreResultOptions(false);
          EnableResults();

          if (ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope != null && !ServiceLocator.ApplicationService.ShowIncrementalResults)
          {
            View.IsActiveEnvelopes.IsEnabled = true;
          }
          else
          {
            View.IsActiveEnvelopes.IsEnabled = false;
          }

          CheckShowSeepageResultsForStage();

          // Selects the Results tab after reading. The tab must be in the ribbon's Tabs
          // collection, since an index of -1 would fail on the indexer.
          int tabNumber = View.ribbon.Tabs.IndexOf(MenuRes.menuTab_Results);
          View.ribbon.SelectedTab = View.ribbon.Tabs[tabNumber];
          break;
        case AnalysisEventType.INVALIDATED:
          logger.Debug("EVENT RCV - AnalysisMessageTO - INVALIDATED");
          // After invalidation, the group of analysis files stays enabled only if
          // checkParatieAnalysisFolderExistance returns true.
          View.groupShowParatieFiles.IsEnabled = checkParatieAnalysisFolderExistance();
          EnableResults();
          // The current result options are remembered before results are hidden. RESULT_READ later
          // restores them.
          RememberResultOptions();
          DontShowResults();

          break;
        case AnalysisEventType.FINISH:
          logger.Debug("EVENT RCV - AnalysisMessageTO - FINISH");

          break;
      }

      // On every path, including filtration and slope stability FINISH, which first set it to
      // true, CleanResultsEnabled ends as null. Each assignment goes through the property setter.
      CleanResultsEnabled = null;
    }
    #endregion Analysis Events and methods

    #region Filtration Events and methods
    /// <summary>
    /// FINISH and INVALIDATED both re-check seepage results per stage. Only INVALIDATED also hides
    /// the seepage results before the result controls are refreshed.
    /// </summary>
    private void FiltrationEventHandler(AnalysisEvent<FiltrationMessageTO> e)
    {
      switch (e.Type)
      {
        case AnalysisEventType.FINISH:
          logger.Debug("EVENT RCV - FiltrationMessageTO - FINISH");
          CheckShowSeepageResultsForStage();
          EnableResults();
          CleanResultsEnabled = true;

          break;
        case AnalysisEventType.INVALIDATED:
          logger.Debug("EVENT RCV - FiltrationMessageTO - INVALIDATED");
          CheckShowSeepageResultsForStage();
          DontShowSeepageResults();
          EnableResults();
          break;
      }

      CleanResultsEnabled = null;
    }
    #endregion Filtration Events and methods

    #region Slope Stability Events and methods
    private void SlopeStabilityEventHandler(SlopeStabilityAnalysisEvent<SlopeStabilityAnalysisMessageTO> e)
    {
      switch (e.Type)
      {
        case SlopeStabilityAnalysisEventType.FINISH:
          logger.Debug("EVENT RCV - SlopeStabilityAnalysisMessageTO - FINISH");

          CheckShowSlopeStabilityResultsForStage();

          EnableResults();
          CleanResultsEnabled = true;
          break;
        case SlopeStabilityAnalysisEventType.INVALIDATED:
          logger.Debug("EVENT RCV - SlopeStabilityAnalysisMessageTO - INVALIDATED");
          CheckShowSlopeStabilityResultsForStage();
          DontShowSlopeStabilityResults();

          // Invalidated slope stability results clear every result-related flag but leave
          // SlopeStabilityEnabled and the analysis property unchanged.
          SlopeStabilityResultsFoSContourAvailable = false;
          SlopeStabilityResultsPresent = false;
          SlopeStabilitySliceForcesAvailable = false;
          SlopeStabilitySliceXiForcesAvailable = false;
          SlopeStabilityNextFSPresent = false;
          SlopeStabilitySetReport = false;
          SlopeStabilityPreviousFSPresent = false;

          // An open summary window of critical surfaces is closed because its results are no
          // longer valid.
          if (SlopeStabilityCriticalSurfacesSummaryView != null)
          {
            SlopeStabilityCriticalSurfacesSummaryView.Close();
          }

          EnableResults();
          break;
      }

      CleanResultsEnabled = null;
    }



    #endregion Slope Stability Events and methods

    #region Verification Events and methods
    private void VerificationEventHandler(VerificationEvent<VerificationMessageTO> e)
    {
      _ = ServiceLocator.ApplicationService.CurrentStage.Parent;
      _ = ServiceLocator.ApplicationService.CurrentDesignAssumption;

      switch (e.Type)
      {
        case VerificationEventType.RESULT_READ:
          // RESULT_READ restores only the true-flag options. FINISH does the same without
          // refreshing the result controls.
          RestoreResultOptions(true);
          EnableResults();
          break;
        case VerificationEventType.INVALIDATED:
          logger.Debug("EVENT RCV - VerificationMessageTO - INVALIDATED");
          EnableResults();
          // Invalidation hides both verification result kinds, then remembers the result options.
          DontShowSteelworldResults();
          DontShowCaverResults();
          RememberResultOptions();
          break;
        case VerificationEventType.FINISH:
          logger.Debug("EVENT RCV - VerificationMessageTO  - FINISH");
          RestoreResultOptions(true);
          break;
        default:
          break;
      }
    }
    #endregion Verification Events and methods

    #region TopLinePart Events and methods
    /// <summary>
    /// Any add, change or removal of a top line part rebuilds the top line transfer object.
    /// </summary>
    private void TopLinePartHandler(Event<TopLinePart> e)
    {
      switch (e.Type)
      {
        case EventType.ADD:
        case EventType.MODIFY:
        case EventType.DELETE:
          SetTopLineTO();
          break;
        default:
          break;
      }
    }
    #endregion TopLinePart Events and methods

    #region WaterLinePart Events and methods
    /// <summary>
    /// Any add, change or removal of a water line part rebuilds the water line transfer object.
    /// </summary>
    private void WaterLinePartHandler(Event<WaterLinePart> e)
    {
      switch (e.Type)
      {
        case EventType.ADD:
        case EventType.MODIFY:
        case EventType.DELETE:
          SetWaterLineTO();
          break;
        default:
          break;
      }
    }
    #endregion WaterLinePart Events and methods

    #region Water Events and methods
    private void WaterHandler(Event<Water> e)
    {

      Water tmpWater = e.Target;

      switch (e.Type)
      {
        case EventType.ADD:
        case EventType.MODIFY:
        case EventType.DELETE:
          // A null target, as may come with DELETE, gives SeepageActive false. The water line is
          // rebuilt in every handled case.
          if (tmpWater != null && tmpWater.UseFiltrationAnalysis == true)
          {
            SeepageActive = true;
          }
          else
          {
            SeepageActive = false;
          }
          SetWaterLineTO();
          break;
        default:
          break;
      }
    }
    #endregion Water Events and methods

    #region State Events and methods
    /// <summary>
    /// When the application state changes, each of the seven drawing buttons whose state is not the
    /// current one is unchecked and enabled. The button for the active state is left as it is.
    /// </summary>
    private void StateEnumEventHandler(Event<StateEnum> e)
    {
      switch (e.Type)
      {
        case EventType.SET_CURRENT:
          // Example: with state DRAW_LENS, the other six buttons are reset and DrawLensButton
          // keeps its checked state.
          if (ServiceLocator.ApplicationService.State != StateEnum.DRAW_SOIL_LAYER)
          {
            View.DrawCustomLayerButton.IsChecked = false;
            View.DrawCustomLayerButton.IsEnabled = true;
          }
          if (ServiceLocator.ApplicationService.State != StateEnum.DRAW_LENS)
          {
            View.DrawLensButton.IsChecked = false;
            View.DrawLensButton.IsEnabled = true;
          }
          if (ServiceLocator.ApplicationService.State != StateEnum.DRAW_WATER_LINE)
          {
            View.DrawCustomWaterLineButton.IsChecked = false;
            View.DrawCustomWaterLineButton.IsEnabled = true;
          }

          if (ServiceLocator.ApplicationService.State != StateEnum.DRAW_VERTICAL_MEASURE)
          {
            View.DrawVerticalMeasureButton.IsChecked = false;
            View.DrawVerticalMeasureButton.IsEnabled = true;
          }
          if (ServiceLocator.ApplicationService.State != StateEnum.DRAW_HORIZONTAL_MEASURE)
          {
            View.DrawHorizontalMeasureButton.IsChecked = false;
            View.DrawHorizontalMeasureButton.IsEnabled = true;
          }
          if (ServiceLocator.ApplicationService.State != StateEnum.DRAW_MEASURE)
          {
            View.DrawMeasureButton.IsChecked = false;
            View.DrawMeasureButton.IsEnabled = true;
          }
          if (ServiceLocator.ApplicationService.State != StateEnum.DRAW_LEADER)
          {
            View.DrawLeaderButton.IsChecked = false;
            View.DrawLeaderButton.IsEnabled = true;
          }
          break;
        default:
          break;
      }
    }
    #endregion State Events and methods

    #region SoilLayer Events and methods
    /// <summary>
    /// A modified soil layer can change the clay behaviour choice, so it is recomputed.
    /// </summary>
    private void SoilLayerEventHandler(Event<SoilLayer> e)
    {
      switch (e.Type)
      {
        case EventType.MODIFY:
          SetClayBehaviorType();
          break;
        default:
          break;
      }
    }
    #endregion SoilLayer Events and methods

    #region Stratigraphy Events and methods
    /// <summary>
    /// A modified stratigraphy triggers the same clay behaviour recomputation.
    /// </summary>
    private void StratigraphyEventHandler(Event<Stratigraphy> e)
    {
      switch (e.Type)
      {
        case EventType.MODIFY:
          SetClayBehaviorType();
          break;
        default:
          break;
      }
    }
    #endregion Stratigraphy Events and methods

    #region Soil Events and methods
    /// <summary>
    /// A modified soil triggers the same clay behaviour recomputation.
    /// </summary>
    private void SoilEventHandler(Event<Soil> e)
    {
      switch (e.Type)
      {
        case EventType.MODIFY:
          SetClayBehaviorType();
          break;
        default:
          break;
      }
    }
    #endregion Soil Events and methods

    #region SurfaceSurcharge Events and methods
    /// <summary>
    /// Ignores the event's type and target and recomputes both surface flags on every event.
    /// </summary>
    private void SurfaceSurchargeEventHandler(Event<SurfaceSurcharge> e)
    {
      CheckSurface = CheckSurfaces();
      CheckSurfaceIsThere = CheckSurfaceIsTheres();
    }
    /// <summary>
    /// Performs the same recomputation as SurfaceSurchargeEventHandler.
    /// </summary>
    private void IncrementalResultsEventHandler(Event<SurfaceSurcharge> e)
    {
      CheckSurface = CheckSurfaces();
      CheckSurfaceIsThere = CheckSurfaceIsTheres();
    }
    #endregion SurfaceSurcharge Events and methods

    #region AnalysisProperty Events and methods
    private void AnalysisPropertyEventHandler(Event<AnalysisProperty> e)
    {
      AnalysisProperty analysisProperty = e.Target;
      
      switch (e.Type)
      {
        case EventType.ADD:
          break;
        case EventType.MODIFY:

          // When ZDofActive is turned off, the remembered Z displacement option is cleared, so
          // restoring options will not show Z displacement.
          if(analysisProperty.ZDofActive == false && RememberedResults._viewShowResultZDisplacement == true)
          {
            RememberedResults._viewShowResultZDisplacement = false;
          }

          break;
        default:
          break;
      }
    }
    #endregion AnalysisProperty Events and methods




    // Private methods and functions

    // 1.5.1 - Start -  Controlli di autorizzazione
    private bool IsEnvelopeSelectionOkForCaverResultType(UserRequestTypeEnum type)
    {
      // result is true for crack width and the TSF concrete and rebar types, and false for the
      // moment and shear types. It selects which limit states conflict with the type.
      bool result = false;

      bool enable = true;

      switch (type)
      {
        case UserRequestTypeEnum.SHOW_RESULT_CRACK_WIDTH:
        case UserRequestTypeEnum.SHOW_RESULT_TSF_CONCRETE:
        case UserRequestTypeEnum.SHOW_RESULT_TSF_REBAR:
          result = true;
          break;
        case UserRequestTypeEnum.SHOW_RESULT_TSF_MOMENT:
        case UserRequestTypeEnum.SHOW_RESULT_TSF_SHEAR:
        case UserRequestTypeEnum.SHOW_RESULT_CAVER_MOMENT:
          break;
        default:
          break;
      }

      // Each tuple's Item1 is matched against assumption ids of the current stage's design
      // section. The list must not be null, because foreach would throw.
      List<Tuple<int, int>> idList = ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope;

      DesignSection designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;

      // Starting at -1 means the first tuple is always checked. Consecutive tuples with the same
      // Item1 are checked once: [(3,1),(3,2),(5,1)] checks assumptions 3 and 5.
      int idActualAssumption = -1;

      foreach (Tuple<int, int> elem in idList)
      {
        if (elem.Item1 != idActualAssumption)
        {
          idActualAssumption = elem.Item1;
          foreach (DesignAssumption assumption in designSection.DesignAssumptionList)
          {
            if (assumption.Id == idActualAssumption)
            {
              // A conflict is a moment or shear type with an assumption that is neither ULTIMATE
              // nor GEO, or a crack width or stress type with ULTIMATE or GEO. Example:
              // CRACK_WIDTH with a GEO assumption shows the service message and returns false.
              if ((!result && (assumption.LimitState != LimitStateEnum.ULTIMATE && assumption.LimitState != LimitStateEnum.ULTIMATE && assumption.LimitState != LimitStateEnum.GEO)) ||
              (result && (assumption.LimitState == LimitStateEnum.ULTIMATE || assumption.LimitState == LimitStateEnum.ULTIMATE || assumption.LimitState == LimitStateEnum.GEO)))
              {
                if (result)
                {
                  MessageBox.Show(MenuRes.ConcreteVerificationsError_MessageService, MenuRes.ConcreteVerificationsError_Caption, MessageBoxButton.OK);
                }
                else
                {
                  MessageBox.Show(MenuRes.ConcreteVerificationsError_MessageUltimate, MenuRes.ConcreteVerificationsError_Caption, MessageBoxButton.OK);
                }
                return false;
              }

            }
          }
        }
      }

      // Reached only when no selected assumption conflicts, so it returns true.
      return enable;

    }

    // 1.5.1 - End -  Controlli di autorizzazione

    #region Buttons enable/disable
    private bool ThereAreSlabs()
    {
      // True when the project has at least one slab.
      int numberSlabs = ServiceLocator.SlabService.GetAllSlabsInProject().Count;
      if (numberSlabs > 0)
        return true;
      else
        return false;
    }
    private bool ZDofActive()
    {
      // Requires a current stage whose parent section has an analysis property.
      return ServiceLocator.ApplicationService.CurrentStage.Parent.AnalysisProperty.ZDofActive;
    }

    private bool ThereAreBeams()
    {
      // True when the project has at least one wall element.
      int numberBeam = ServiceLocator.WallElementService.GetAllWallElementsInProject().Count;
      if (numberBeam > 0)
      {
        return true;
      }
      else
      { return false; }
    }
    private bool ThereAreCWalls()
    {
      // True when the project has at least one combined wall element.
      int numberCWall = ServiceLocator.CombinedWallElementService.GetAllCombinedWallElementsInProject().Count;
      if (numberCWall > 0)
        return true;
      else
        return false;
    }

    #endregion Buttons enable/disable     
  }
}
