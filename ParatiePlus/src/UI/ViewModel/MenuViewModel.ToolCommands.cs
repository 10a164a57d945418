/*
 * Handles the ribbon's tool commands for water lines, surcharges, drawing modes, filtration,
 * seismic options and slope stability. Each public RelayCommand property creates its command on
 * first read, caches it in a backing field and binds it to a private Execute method. Most handlers
 * read the current stage from ServiceLocator.ApplicationService and then do one of three things:
 * submit an action request to CommandManager, open a modal view, or set ApplicationService.State
 * so a drawing or picking mode starts. The slope stability run is the longest path: it checks the
 * license, filtration results, the design assumption and admissibility in that order before it
 * starts the analysis.
 */
using System;
using System.Diagnostics;
using System.Windows;
using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using log4net;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using Button = ActiproSoftware.Windows.Controls.Ribbon.Controls.Button;
using CommunityToolkit.Mvvm.Input;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using ParatiePlus.Service.Core.Impl;
using log4net.Repository.Hierarchy;

namespace ParatiePlus.UI.ViewModel
{
    public partial class MenuViewModel : MvvmlightCompatViewModel
    {
        #region Right
        /// <summary>
        /// Raises the RIGHT water line part by one waterline step. The loop takes the first RIGHT
        /// part; if the stage has none, a fresh WaterLinePart is used. The model part is not edited
        /// directly: a transfer object is built from it, its elevation is changed, and it is
        /// submitted as a ModifyWaterLinePartTOAction.
        /// </summary>
        private void ExecuteRightWaterLevelUpCommand()
        {
            logger.Debug("ExecuteRightWaterLevelUpCommand");
            Stage stage = ServiceLocator.ApplicationService.CurrentStage;
            WaterLinePart part = new WaterLinePart();
            foreach (WaterLinePart p in stage.Water.WaterLineParts)
            {
                if (p.WaterLinePartType == WaterLinePartTypeEnum.RIGHT)
                {
                    part = p;
                    break;
                }
            }
            PhysicalLength offset = ParatiePlus.Util.ServiceLocator.MainModelService.GetWaterlineStep();
            var wlpto = WaterLinePartTO.CreateTO(part);
            // Both values go through decimal before the sum so repeated steps do not gather binary
            // drift, e.g. 0.1 + 0.2 gives 0.3 here instead of 0.30000000000000004 in plain double
            // arithmetic.
            wlpto.Elevation = new PhysicalLength((double)((decimal)wlpto.Elevation.Value + (decimal)offset.Value));
            CommandManager.RegisterActionRequest(new ModifyWaterLinePartTOAction(wlpto));
        }

        /// <summary>
        /// Public so it can be called with an absolute elevation. It finds the RIGHT part the same
        /// way as the step commands but replaces the elevation with valore instead of adding an
        /// offset.
        /// </summary>
        public void ExecuteRightWaterLevelSetCommand(double valore)
        {
            logger.Debug("ExecuteRightWaterLevelSetCommand");
            Stage stage = ServiceLocator.ApplicationService.CurrentStage;
            WaterLinePart part = new WaterLinePart();
            foreach (WaterLinePart p in stage.Water.WaterLineParts)
            {
                if (p.WaterLinePartType == WaterLinePartTypeEnum.RIGHT)
                {
                    part = p;
                    break;
                }
            }
            ParatiePlus.Util.ServiceLocator.MainModelService.GetWaterlineStep();
            var wlpto = WaterLinePartTO.CreateTO(part);
            // The new elevation is valore exactly, with no decimal rounding step, e.g. valore 2.5
            // gives an elevation of 2.5 whatever the old value was.
            wlpto.Elevation = new PhysicalLength(valore);
            CommandManager.RegisterActionRequest(new ModifyWaterLinePartTOAction(wlpto));
        }

        public RelayCommand RightWaterLevelDownCommand
        {
            get
            {
                // The command is built on the first read and reused on every later read, so
                // bindings always see the same instance.
                return _rightWaterLevelDownCommand ?? (_rightWaterLevelDownCommand = new RelayCommand(ExecuteRightWaterLevelDownCommand));
            }
        }

        /// <summary>
        /// Lowers the RIGHT water line part by one waterline step. For example, an elevation of 2.0
        /// with a step of 0.5 becomes 1.5. The submitted request is the same as for the raise
        /// command.
        /// </summary>
        private void ExecuteRightWaterLevelDownCommand()
        {
            logger.Debug("ExecuteRightWaterLevelDownCommand");
            Stage stage = ServiceLocator.ApplicationService.CurrentStage;
            WaterLinePart part = new WaterLinePart();
            foreach (WaterLinePart p in stage.Water.WaterLineParts)
            {
                if (p.WaterLinePartType == WaterLinePartTypeEnum.RIGHT)
                {
                    part = p;
                    break;
                }
            }
            PhysicalLength offset = ParatiePlus.Util.ServiceLocator.MainModelService.GetWaterlineStep();
            var wlpto = WaterLinePartTO.CreateTO(part);
            // Subtracts in decimal for the same reason as the raise command, so going up one step
            // and then down one step returns to the starting elevation.
            wlpto.Elevation = new PhysicalLength((double)((decimal)wlpto.Elevation.Value - (decimal)offset.Value));
            CommandManager.RegisterActionRequest(new ModifyWaterLinePartTOAction(wlpto));
        }
        #endregion

        #region MiddleWell

        public RelayCommand ToggleSameMiddleWaterLineElevationCommand
        {
            get
            {
                return _toggleSameMiddleWaterLineElevationCommand ?? (_toggleSameMiddleWaterLineElevationCommand = new RelayCommand(ExecuteToggleSameMiddleWaterLineElevationCommand));
            }
        }

        /// <summary>
        /// Switches the middle water line between one shared MIDDLE part and separate MIDDLE_LEFT
        /// and MIDDLE_RIGHT parts. The branch follows the current value of
        /// SameMiddleWaterLineElevation; this method never changes that flag. Both branches edit
        /// WaterLineTO's part list in place and then submit the whole water line with the Stage.
        /// </summary>
        private void ExecuteToggleSameMiddleWaterLineElevationCommand()
        {
            if (WaterLineTO.SameMiddleWaterLineElevation)
            {
                WaterLinePartTO sandDiaphragm = null;
                WaterLinePartTO secantPile = null;

                // The loop does not break, so if a type appears more than once, the last match of
                // each type is the one removed.
                foreach (WaterLinePartTO wpto in WaterLineTO.WaterLinePartTOs)
                {
                    if (wpto.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_LEFT)
                    {
                        sandDiaphragm = wpto;
                    }

                    if (wpto.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_RIGHT)
                    {
                        secantPile = wpto;
                    }
                }

                WaterLineTO.WaterLinePartTOs.Remove(sandDiaphragm);
                WaterLineTO.WaterLinePartTOs.Remove(secantPile);

                // The merged part takes the MIDDLE_LEFT elevation, so the MIDDLE_RIGHT elevation
                // is dropped. For example, left -2.0 and right -3.5 become one MIDDLE part at
                // -2.0. A new Guid gives the part its own identity.
                var temporanyPart = new WaterLinePartTO(GuidGenerator.GenerateNewGuid())
                {
                    Elevation = sandDiaphragm.Elevation,
                    WaterLinePartType = WaterLinePartTypeEnum.MIDDLE
                };

                WaterLineTO.WaterLinePartTOs.Add(temporanyPart);

                // The request is registered only after the list changes are complete, so it
                // carries the final set of parts.
                CommandManager.RegisterActionRequest(new ModifyWaterTOAction(WaterLineTO, Stage));
            }
            else
            {
                WaterLinePartTO tempPart = null;
                // Finds the shared MIDDLE part; if there are several, the last one found is used.
                foreach (WaterLinePartTO wpto in WaterLineTO.WaterLinePartTOs)
                {
                    if (wpto.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE)
                    {
                        tempPart = wpto;
                    }
                }

                WaterLineTO.WaterLinePartTOs.Remove(tempPart);

                // Both new parts copy the shared elevation, so after a split they start equal. For
                // example, MIDDLE at -3.0 becomes MIDDLE_LEFT -3.0 and MIDDLE_RIGHT -3.0. Each
                // part gets a new Guid.
                var sandDiaphragm = new WaterLinePartTO(GuidGenerator.GenerateNewGuid())
                {
                    Elevation = tempPart.Elevation,
                    WaterLinePartType = WaterLinePartTypeEnum.MIDDLE_LEFT
                };

                WaterLineTO.WaterLinePartTOs.Add(sandDiaphragm);

                var secantPile = new WaterLinePartTO(GuidGenerator.GenerateNewGuid())
                {
                    Elevation = tempPart.Elevation,
                    WaterLinePartType = WaterLinePartTypeEnum.MIDDLE_RIGHT
                };

                WaterLineTO.WaterLinePartTOs.Add(secantPile);
                CommandManager.RegisterActionRequest(new ModifyWaterTOAction(WaterLineTO, Stage));
            }
        }
        #endregion
        #region Water
        public RelayCommand ShowWaterViewCommand
        {
            get
            {
                return _showWaterViewCommand ?? (_showWaterViewCommand = new RelayCommand(ExecuteShowWaterViewCommand));
            }
        }

        /// <summary>
        /// Opens the water property dialog modally for the current stage's Water and does nothing
        /// when no stage is current.
        /// </summary>
        private void ExecuteShowWaterViewCommand()
        {
            Stage stage = ServiceLocator.ApplicationService.CurrentStage;
            if (stage != null)
            {
                WaterPropertyView view = new WaterPropertyView(stage.Water);
                view.ShowDialog();
            }
        }
        #endregion
        #region Surcharges
        public RelayCommand ShowSurchargesViewCommand
        {
            get
            {
                return _showSurchargesViewCommand ?? (_showSurchargesViewCommand = new RelayCommand(ExecuteShowSurchargesViewCommand));
            }
        }

        /// <summary>
        /// Before the dialog opens, a stage whose surcharges are missing or switched off gets a
        /// default surcharge set from SurchargesService. An AddSurchargeAction is then registered,
        /// so the dialog always receives a non-null Surcharges object.
        /// </summary>
        private void ExecuteShowSurchargesViewCommand()
        {
            Stage stage = ServiceLocator.ApplicationService.CurrentStage;
            if (stage != null)
            {
                if (stage.Surcharges == null || !stage.Surcharges.IncludeSurcharges)
                {
                    stage.Surcharges = ServiceLocator.SurchargesService.CreateDefaultSurcharge(_stage);
                    CommandManager.RegisterActionRequest(new AddSurchargeAction(stage));
                }
                SurchargesPropertyView view = new SurchargesPropertyView(stage.Surcharges);
                view.ShowDialog();
            }
        }
        public RelayCommand DrawWaterLineCommand
        {
            get
            {
                return _drawWaterLineCommand ?? (_drawWaterLineCommand = new RelayCommand(ExecuteDrawWaterLineCommand));
            }
        }

        /// <summary>
        /// Starts water line drawing. The button is checked and disabled so it cannot be pressed
        /// again while the mode is on. Setting State to DRAW_WATER_LINE hands the next input to the
        /// state-driven drawing handling.
        /// </summary>
        private void ExecuteDrawWaterLineCommand()
        {
            logger.Debug("ExecuteDrawWaterLineCommand");

            View.DrawCustomWaterLineButton.IsChecked = true;
            View.DrawCustomWaterLineButton.IsEnabled = false;
            ServiceLocator.ApplicationService.State = StateEnum.DRAW_WATER_LINE;
        }

        public RelayCommand DrawSlopeSurfaceCommand
        {
            get
            {
                return _drawSlopeSurfaceCommand ?? (_drawSlopeSurfaceCommand = new RelayCommand(ExecuteDrawSlopeSurfaceCommand));
            }
        }

        /// <summary>
        /// Starts slope analysis surface drawing with State DRAW_SLOPE_ANALYSIS_SURFACE. The button
        /// that gets checked and disabled is DrawCustomWaterLineButton, the same one the water line
        /// command uses.
        /// </summary>
        private void ExecuteDrawSlopeSurfaceCommand()
        {
            logger.Debug("ExecuteDrawSlopeSurfaceCommand");

            View.DrawCustomWaterLineButton.IsChecked = true;
            View.DrawCustomWaterLineButton.IsEnabled = false;
            ServiceLocator.ApplicationService.State = StateEnum.DRAW_SLOPE_ANALYSIS_SURFACE;
        }

        #endregion

        #region Filtration
        public RelayCommand AddWellPointCommand
        {
            get
            {
                return _addWellPointCommand ?? (_addWellPointCommand = new RelayCommand(ExecuteAddWellPointCommand));
            }
        }

        /// <summary>
        /// Registers an AddWellPointAction for the current stage and does nothing when no stage is
        /// current.
        /// </summary>
        private void ExecuteAddWellPointCommand()
        {
            logger.Debug("ExecuteAddWellPointCommand");

            Stage stage = ServiceLocator.ApplicationService.CurrentStage;
            if (stage != null)
            {
                CommandManager.RegisterActionRequest(new AddWellPointAction(stage));
            }
        }

        #endregion

        #region General


        public RelayCommand DrawSoilLayerCommand
        {
            get
            {
                return _drawSoilLayerCommand ?? (_drawSoilLayerCommand = new RelayCommand(ExecuteDrawSoilLayerCommand));
            }
        }

        /// <summary>
        /// Starts soil layer drawing: it checks and disables DrawCustomLayerButton, then sets State
        /// to DRAW_SOIL_LAYER.
        /// </summary>
        private void ExecuteDrawSoilLayerCommand()
        {
            logger.Debug("ExecuteDrawSoilLayerCommand");

            View.DrawCustomLayerButton.IsChecked = true;
            View.DrawCustomLayerButton.IsEnabled = false;
            ServiceLocator.ApplicationService.State = StateEnum.DRAW_SOIL_LAYER;
        }

        public RelayCommand DrawLensCommand
        {
            get
            {
                return _drawLensCommand ?? (_drawLensCommand = new RelayCommand(ExecuteDrawLensCommand));
            }
        }

        /// <summary>
        /// Starts lens drawing with DrawLensButton and State DRAW_LENS, following the same
        /// check-and-disable pattern as the other drawing modes.
        /// </summary>
        private void ExecuteDrawLensCommand()
        {
            logger.Debug("ExecuteDrawLensCommand");

            View.DrawLensButton.IsChecked = true;
            View.DrawLensButton.IsEnabled = false;
            ServiceLocator.ApplicationService.State = StateEnum.DRAW_LENS;
        }

        #endregion


        #region Seismic
        public RelayCommand SeismicOptionsCommand
        {
            get
            {
                return _seismicOptionsCommand ?? (_seismicOptionsCommand = new RelayCommand(ExecuteSeismicOptionsCommand));
            }
        }

        /// <summary>
        /// Opens the seismic options dialog modally for the _designSection field.
        /// </summary>
        private void ExecuteSeismicOptionsCommand()
        {
            SeismicOptionsView view = new SeismicOptionsView(_designSection);
            view.ShowDialog();
        }
        #endregion

        public RelayCommand SeismicOptCulvertCommand
        {
            get
            {
                return _seismicOptCulvertCommand ?? (_seismicOptCulvertCommand = new RelayCommand(ExecuteSeismicOptCulvertCommand));
            }
        }

        /// <summary>
        /// Opens the culvert seismic options dialog modally for the _designSection field.
        /// </summary>
        private void ExecuteSeismicOptCulvertCommand()
        {
            SeismicOptCulvertView view = new SeismicOptCulvertView(_designSection);
            view.ShowDialog();
        }

        #region Test

        public RelayCommand SeepageTestCommand
        {
            get
            {
                return _seepageTestCommand ?? (_seepageTestCommand = new RelayCommand(ExecuteSeepageTestCommand));

            }
        }

        /// <summary>
        /// Runs the filtration service test. Any exception is logged with its message and the full
        /// exception and is not rethrown, so the UI keeps running.
        /// </summary>
        private void ExecuteSeepageTestCommand()
        {
            try
            {
                ServiceLocator.FiltrationService.RuntTest();
            }
            catch (Exception e)
            {
                logger.Error(e.Message, e);
            }
        }
        #endregion

        #region Filtration


        public RelayCommand FreaticPropertyCommand
        {
            get
            {
                return _freaticPropertyCommand ?? (_freaticPropertyCommand = new RelayCommand(ExecuteFreaticPropertyCommand));
            }
        }

        /// <summary>
        /// Opens the phreatic property dialog for the current stage's Water only when a stage is
        /// current.
        /// </summary>
        private void ExecuteFreaticPropertyCommand()
        {
            Stage stage = ServiceLocator.ApplicationService.CurrentStage;
            if (stage != null)
            {
                FreaticPropertyView view = new FreaticPropertyView(stage.Water);
                view.ShowDialog();
            }
        }

        public RelayCommand FreaticAnalysisCommand
        {
            get
            {
                return _freaticAnalysisCommand ?? (_freaticAnalysisCommand = new RelayCommand(ExecuteFreaticAnalysisCommand));
            }
        }

        /// <summary>
        /// Runs the filtration analysis on the current stage of the current project, passing true
        /// as the third argument. This handler does not check for a null stage itself.
        /// </summary>
        private void ExecuteFreaticAnalysisCommand()
        {
            Project project = ServiceLocator.MainModelService.GetProject();
            Stage stage = ServiceLocator.ApplicationService.CurrentStage;
            ServiceLocator.FiltrationService.RunAnalysisOnSelectedStage(project, stage,true);

        }

        public RelayCommand ShowBoundaryConditionsCommand
        {
            get
            {
                return _showBoundaryConditionsCommand ?? (_showBoundaryConditionsCommand = new RelayCommand(ExecuteShowBoundaryConditionsCommand));
            }
        }

        /// <summary>
        /// Flips the ribbon toggle and then copies its value to ApplicationService. IsChecked is a
        /// bool?, so negating null keeps null and .Value then throws InvalidOperationException,
        /// which the catch logs.
        /// </summary>
        private void ExecuteShowBoundaryConditionsCommand()
        {
            try
            {
                View.ShowBoundaryConditions.IsChecked = !View.ShowBoundaryConditions.IsChecked;
                ServiceLocator.ApplicationService.ShowBoundaryConditions = View.ShowBoundaryConditions.IsChecked.Value;
            }
            catch (Exception e)
            {
                logger.Error(e.Message, e);
            }
        }

        public RelayCommand AddFluxViewPortCommand
        {
            get
            {
                return _addFluxViewPortCommand ?? (_addFluxViewPortCommand = new RelayCommand(ExecuteAddFluxViewPortCommand));
            }
        }

        /// <summary>
        /// Registers an AddFluxViewPortAction for the current stage when one is current.
        /// </summary>
        private void ExecuteAddFluxViewPortCommand()
        {
            logger.Debug("ExecuteAddFluxViewPortCommand");

            Stage stage = ServiceLocator.ApplicationService.CurrentStage;
            if (stage != null)
            {
                CommandManager.RegisterActionRequest(new AddFluxViewPortAction(stage));
            }
        }

        public RelayCommand AddPressureInspectorCommand
        {
            get
            {
                return _addPressureInspectorCommand ?? (_addPressureInspectorCommand = new RelayCommand(ExecuteAddPressureInspectorCommand));
            }
        }

        /// <summary>
        /// Only switches State to PICK_PRESSURE_INSPECTOR. No action is registered here, because
        /// the inspector is placed by the pick that follows.
        /// </summary>
        private void ExecuteAddPressureInspectorCommand()
        {
            logger.Debug("ExecuteAddPressureInspectorCommand");
            ServiceLocator.ApplicationService.State = StateEnum.PICK_PRESSURE_INSPECTOR;
        }

        public RelayCommand AddPipingInspectorCommand
        {
            get
            {
                return _addPipingInspectorCommand ?? (_addPipingInspectorCommand = new RelayCommand(ExecuteAddPipingInspectorCommand));
            }
        }

        /// <summary>
        /// Registers an AddPipingInspectorAction for the current stage when one is current.
        /// </summary>
        private void ExecuteAddPipingInspectorCommand()
        {
            logger.Debug("ExecuteAddPipingInspectorCommand");

            Stage stage = ServiceLocator.ApplicationService.CurrentStage;
            if (stage != null)
            {
                CommandManager.RegisterActionRequest(new AddPipingInspectorAction(stage));
            }
        }

        public RelayCommand ExportSeepageResultsCommand
        {
            get
            {
                return _exportSeepageResultsCommand ?? (_exportSeepageResultsCommand = new RelayCommand(ExecuteExportSeepageResultsCommand));
            }
        }

        /// <summary>
        /// Opens the export dialog only when FiltrationService has seepage output for the current
        /// stage. The output is used only as a presence check and is not passed to the view.
        /// </summary>
        private void ExecuteExportSeepageResultsCommand()
        {
            logger.Debug("ExecuteExportSeepageResultsCommand");

            Stage stage = ServiceLocator.ApplicationService.CurrentStage;
            if (stage != null)
            {
                seep.Output seepOutput = ServiceLocator.FiltrationService.GetSeepOutput(stage);
                if (seepOutput != null)
                {
                    ExportSeepageResultsView view = new ExportSeepageResultsView();
                    view.ShowDialog();
                }
            }
        }

        #endregion

        #region SlopeStability


        public RelayCommand SlopeStabilityPropertiesCommand
        {
            get
            {
                return _slopeStabilityPropertiesCommand ?? (_slopeStabilityPropertiesCommand = new RelayCommand(ExecuteSlopeStabilityPropertiesCommand));
            }
        }

        /// <summary>
        /// Opens the slope stability property dialog with a null argument and calls Destroy once
        /// the modal dialog has closed.
        /// </summary>
        private void ExecuteSlopeStabilityPropertiesCommand()
        {
            SlopeStabilityAnalysisPropertyView view = new SlopeStabilityAnalysisPropertyView(null);
            view.ShowDialog();
            view.Destroy();
        }

        public RelayCommand SlopeStabilityShowConditionsCommand
        {
            get
            {
                return _slopeStabilityShowConditionsCommand ?? (_slopeStabilityShowConditionsCommand = new RelayCommand(ExecuteSlopeStabilityShowConditionsCommand));
            }
        }

        /// <summary>
        /// Flips the show-conditions toggle and mirrors it into ApplicationService. Unlike the
        /// boundary conditions toggle, there is no try/catch around .Value here.
        /// </summary>
        private void ExecuteSlopeStabilityShowConditionsCommand()
        {

            View.SlopeStabilityShowConditions.IsChecked = !View.SlopeStabilityShowConditions.IsChecked;
            ServiceLocator.ApplicationService.ShowSlopeStabilityConditions = View.SlopeStabilityShowConditions.IsChecked.Value;

        }

        public RelayCommand SlopeStabilityRunAnalysisCommand
        {
            get
            {
                return _slopeStabilityRunAnalysisCommand ?? (_slopeStabilityRunAnalysisCommand = new RelayCommand(ExecuteSlopeStabilityRunAnalysisCommand));
            }
        }

        /// <summary>
        /// Runs slope stability on the current Stage. Each gate shows an error box and stops the
        /// run when it fails, in this order: properties exist, license, filtration module,
        /// filtration results, VSP coefficients, admissibility. Only then is RunAnalysis called.
        /// </summary>
        private void ExecuteSlopeStabilityRunAnalysisCommand()
        {
            logger.Debug("Start Analisi Vsp");
            string caption="";
            // Without the analysis properties there is nothing to activate or run, so the method
            // returns at once.
            if (Stage.SlopeStabilityAnalysisProperty == null)
            {
                caption= SystemErrorsRes.SlopeStabilityAnalysisError_Caption;
                MessageBox.Show(SystemErrorsRes.SlopeStabilityAnalysisError_Message_Not_initialized, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            ServiceLocator.UsbKeyLicenseService.enableVSPcheck();
            // Module 13 or the JustVSP flag enables the analysis. Otherwise Active is set to false
            // and the license error is shown; the method does not return there, but the Active
            // check below then skips the rest.
            if (ServiceLocator.UsbKeyLicenseService.CheckModule(13) || ServiceLocator.ApplicationService.JustVSP)
            {
                Stage.SlopeStabilityAnalysisProperty.Active = true;
            }
            else
            {
                Stage.SlopeStabilityAnalysisProperty.Active = false;
                caption = SystemErrorsRes.SlopeStabilityAnalysisError_Caption;
                MessageBox.Show(SystemErrorsRes.SlopeStabilityAnalysisLicenseError_Message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            if (Stage.SlopeStabilityAnalysisProperty != null && Stage.SlopeStabilityAnalysisProperty.Active)
            {
                Project project = ServiceLocator.MainModelService.GetProject();
                // When the water uses filtration analysis, module 10 is also required; without it
                // the run stops before any filtration is computed.
                if (Stage.Water.UseFiltrationAnalysis && !ServiceLocator.UsbKeyLicenseService.CheckModule(10))
                {
                    caption = SystemErrorsRes.SlopeStabilityAnalysisError_Caption;
                    MessageBox.Show(SystemErrorsRes.FiltrationAnalysisNotAllowed, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                
                
                // Filtration is rerun only when the stage lacks valid results, so a later run
                // reuses existing results.
                if (!ServiceLocator.FiltrationService.AreValidAnalysisResultsPresent(Stage))
                    ServiceLocator.FiltrationService.RunAnalysisOnSelectedStage(ServiceLocator.MainModelService.GetProject(), Stage, true);

                DesignAssumption assumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
                // A null assumption skips the VSP check and is still passed on to the
                // admissibility check and the analysis.
                if (assumption != null)
                {
                    double vspStatic = DesignAssumptionUtils.GetDesignAssumptionVSPStatic(assumption);
                    double vspSeismic = DesignAssumptionUtils.GetDesignAssumptionVSPSeismic(assumption);

                    // The run stops only when both coefficients are zero or negative. For example,
                    // static 0 and seismic 0.1 passes, while 0 and 0 stops.
                    if (vspStatic <= 0 && vspSeismic <= 0)
                    {
                        caption = SystemErrorsRes.SlopeStabilityAnalysisError_Caption;
                        MessageBox.Show(MenuRes.DesignAssumptionNoVsp, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                }
                // An empty string means admissible; any other text is the reason shown to the user
                // in the else branch.
                string message = ServiceLocator.SlopeStabilityService.CheckIfSlopeStabilityIsAdmittable(ServiceLocator.MainModelService.GetProject(), Stage, assumption);

                if (message == "")
                {
                    // Elements that the analysis will not consider only produce a warning with
                    // their count; the analysis still runs after the box is closed.
                    if (ServiceLocator.SlopeStabilityService.NotConsideredElementsNumber(Stage) > 0)
                    {
                        caption = SystemErrorsRes.SlopeStabilityAnalysisError_Caption;
                        MessageBox.Show(SystemErrorsRes.SlopeStabilityAnalysisWarning_SEL + " (" + ServiceLocator.SlopeStabilityService.NotConsideredElementsNumber(Stage).ToString() + ")", caption, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    ServiceLocator.SlopeStabilityService.RunAnalysis(ServiceLocator.MainModelService.GetProject(), Stage, assumption, true);

                }
                else
                {
                    logger.Error("Slope Stability not admittable");
                    caption = SystemErrorsRes.SlopeStabilityAnalysisError_Caption;
                    // The service's specific reason comes first, followed by the generic slope
                    // stability error text.
                    MessageBox.Show(message + " \n" + SystemErrorsRes.SlopeStabilityAnalysisError_Message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

        }
        public RelayCommand SlopeStabilityRunAnalysisAllCommand
        {
            get
            {
                return _slopeStabilityRunAnalysisAllCommand ?? (_slopeStabilityRunAnalysisAllCommand = new RelayCommand(ExecuteSlopeStabilityRunAnalysisAllCommand));
            }
        }

        /// <summary>
        /// Opens the dialog that runs the slope stability analysis over all stages; no checks are
        /// made here before it opens.
        /// </summary>
        private void ExecuteSlopeStabilityRunAnalysisAllCommand()
        {
            logger.Debug("AnalisysVspAll");
            RunAllVspAnalysisView view = new RunAllVspAnalysisView();
            view.ShowDialog();
        }

        public RelayCommand SlopeStabilityShowCriticalSurfaceResultsCommand
        {
            get { return _slopeStabilityShowCriticalSurfaceResultsCommand ?? (_slopeStabilityShowCriticalSurfaceResultsCommand = new RelayCommand(ExecuteSlopeStabilityShowCriticalSurfaceCommand)); }
        }

        /// <summary>
        /// Flips the critical surface toggle and mirrors it into ApplicationService.
        /// </summary>
        private void ExecuteSlopeStabilityShowCriticalSurfaceCommand()
        {
            View.SlopeStabilityShowCriticalSurface.IsChecked = !View.SlopeStabilityShowCriticalSurface.IsChecked;
            ServiceLocator.ApplicationService.ShowResultSlopeStabilityCriticalSurface =
                View.SlopeStabilityShowCriticalSurface.IsChecked.Value;
            if (View.SlopeStabilityShowCriticalSurface.IsChecked.Value)
            {
                // When the surface is shown, SetToggleCriticalSurfaceButton sets up the result
                // navigation, and the method returns before the reset below.
                SetToggleCriticalSurfaceButton();
                return;
            }

            // When the surface is hidden, the next, previous and report flags are all cleared so
            // no stale navigation state remains.
            SlopeStabilityNextFSPresent = false;
            SlopeStabilityPreviousFSPresent = false;
            SlopeStabilitySetReport = false;
        }
        #endregion
    }
}
