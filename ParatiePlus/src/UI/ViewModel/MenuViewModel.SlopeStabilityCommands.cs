/*
 * Menu commands for slope-stability results, analysis files, display toggles, property dialogs and
 * screenshots, as part of the menu view model. Each public command property creates its
 * RelayCommand on first read and keeps it in a backing field. Its private handler either opens a
 * window or writes a display flag on the application service. Most toggle handlers first flip the
 * matching menu checkbox on the View and then copy its new state into that flag, so the menu and
 * the service agree. Results and Paratie files are always looked up for the current stage and
 * design assumption held by the application service.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using System.Windows;

namespace ParatiePlus.UI.ViewModel
{
    public partial class MenuViewModel : MvvmlightCompatViewModel
    {
        #region COMMAND

        /// <summary>
        /// Read by menu bindings; the ?? assignment means the same command instance is returned on
        /// every later read.
        /// </summary>
        public RelayCommand SlopeStabilitySetCurrentForReportCommand
        {
            get { return _slopeStabilitySetCurrentForReportCommand ?? (_slopeStabilitySetCurrentForReportCommand = new RelayCommand(ExecuteSlopeStabilitySetCurrentForReportCommand)); }
        }
        /// <summary>
        /// Marks the factor-of-safety result now being viewed as the user's chosen one and asks the
        /// views to redraw the critical surface.
        /// </summary>
        private void ExecuteSlopeStabilitySetCurrentForReportCommand()
        {
            // The counter is read before the result list so that it refers to the entry the user
            // is currently looking at.
            var fsCounter = ServiceLocator.SlopeStabilityService.GetCurrentFSCounter();
            var stage = ServiceLocator.ApplicationService.CurrentStage;
            var da = ServiceLocator.ApplicationService.CurrentDesignAssumption;
            var allFs = ServiceLocator.SlopeStabilityService.GetResults(stage, da);

            // With no results, the selection and the flag are left untouched, but the redraw
            // request below is still sent.
            if (allFs != null && allFs.Count > 0)
            {
                // The counter picks which entry of allFs becomes the user selection.
                ServiceLocator.SlopeStabilityService.SetUserSelectionToThis(allFs, fsCounter);

                ServiceLocator.ApplicationService.ShowResultSlopeStabilityCriticalSurface = true;
            }

            // Sent on every call, whether or not a selection was made, as a MODIFY event through
            // the default weak-reference messenger.
            UserRequestTO reqView = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_CRITICAL_SURFACE);
            logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_SLOPE_STABILITY_CRITICAL_SURFACE_SET_IMAGE) - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event.Event<UserRequestTO>(EventType.MODIFY, reqView));
        }

        public RelayCommand SlopeStabilityShowNextCriticalSurfaceResultsCommand
        {
            get { return _slopeStabilityShowNextCriticalSurfaceResultsCommand ?? (_slopeStabilityShowNextCriticalSurfaceResultsCommand = new RelayCommand(ExecuteSlopeStabilityShowNextCriticalSurfaceCommand)); }
        }
        /// <summary>
        /// Only sets the service flag to true; no counter or selection is changed here.
        /// </summary>
        private void ExecuteSlopeStabilityShowNextCriticalSurfaceCommand()
        {
            ServiceLocator.ApplicationService.ShowResultSlopeStabilityNextCriticalSurface = true;
        }


        public RelayCommand SlopeStabilityShowPreviousCriticalSurfaceResultsCommand
        {
            get { return _slopeStabilityShowPreviousCriticalSurfaceResultsCommand ?? (_slopeStabilityShowPreviousCriticalSurfaceResultsCommand = new RelayCommand(ExecuteSlopeStabilityShowPreviousCriticalSurfaceCommand)); }
        }
        /// <summary>
        /// Mirrors the next-surface command: it only sets the previous-surface flag to true.
        /// </summary>
        private void ExecuteSlopeStabilityShowPreviousCriticalSurfaceCommand()
        {
            ServiceLocator.ApplicationService.ShowResultSlopeStabilityPreviousCriticalSurface = true;
        }

        public RelayCommand SlopeStabilityShowCriticalSurfacesSummaryCommand
        {
            get { return _slopeStabilityShowCriticalSurfacesSummaryCommand ?? (_slopeStabilityShowCriticalSurfacesSummaryCommand = new RelayCommand(ExecuteSlopeStabilityShowCriticalSurfacesSummaryCommand)); }
        }
        /// <summary>
        /// Opens a non-modal summary of every critical surface for the current stage and design
        /// assumption.
        /// </summary>
        private void ExecuteSlopeStabilityShowCriticalSurfacesSummaryCommand()
        {
            var stage = ServiceLocator.ApplicationService.CurrentStage;
            var da = ServiceLocator.ApplicationService.CurrentDesignAssumption;
            var allFs = ServiceLocator.SlopeStabilityService.GetResults(stage, da);
            // An empty or missing result list opens nothing, and any summary window already open
            // stays as it is.
            if (allFs != null && allFs.Count > 0)
            {
                // Show window
                if (SlopeStabilityCriticalSurfacesSummaryView != null)
                {
                    // Keeps at most one summary window open by closing the previous one before
                    // building a new one.
                    SlopeStabilityCriticalSurfacesSummaryView.Close();
                }

                // The window receives the result list as it is at this moment, so it will not show
                // results computed later until the command runs again.
                SlopeStabilityCriticalSurfacesSummaryView = new SlopeStabilityCriticalSurfacesSummaryView(allFs);
                // Topmost together with the main window as Owner keeps the summary above the main
                // window while it stays non-modal, because Show does not block.
                SlopeStabilityCriticalSurfacesSummaryView.Topmost = true;
                SlopeStabilityCriticalSurfacesSummaryView.Owner = Application.Current.MainWindow;
                SlopeStabilityCriticalSurfacesSummaryView.Show();
            }
        }


        public RelayCommand SlopeStabilityShowFiltersCommand
        {
            get { return _slopeStabilityShowFiltersCommand ?? (_slopeStabilityShowFiltersCommand = new RelayCommand(ExecuteSlopeStabilityShowFiltersCommand)); }
        }
        /// <summary>
        /// Opens the critical-surface filters as a modal dialog, passing null to its constructor.
        /// </summary>
        private void ExecuteSlopeStabilityShowFiltersCommand()
        {
            logger.Debug("SlopeStabilityShowFilters");

            // Filter critical surfaces
            SlopeStabilityResultsFiltersView slopeStabilityResultsFiltersView = new SlopeStabilityResultsFiltersView(null);
            // ShowDialog blocks here until the user closes the filters window.
            slopeStabilityResultsFiltersView.ShowDialog();
        }


        public RelayCommand SlopeStabilityShowCriticalSurfacesCommand
        {
            get { return _slopeStabilityShowCriticalSurfacesCommand ?? (_slopeStabilityShowCriticalSurfacesCommand = new RelayCommand(ExecuteSlopeStabilityShowCriticalSurfacesCommand)); }
        }
        /// <summary>
        /// Same toggle pattern as the commands below: the checkbox on the View is flipped by hand,
        /// then its new value is pushed to the matching service flag.
        /// </summary>
        private void ExecuteSlopeStabilityShowCriticalSurfacesCommand()
        {
            // Patch to match View-ViewModel binding
            View.SlopeStabilityShowCriticalSurfaces.IsChecked = !(View.SlopeStabilityShowCriticalSurfaces.IsChecked);

            // The flag is read back from the checkbox rather than computed separately, so the two
            // cannot disagree after this line.
            ServiceLocator.ApplicationService.ShowResultSlopeStabilityCriticalSurfaces = (bool)View.SlopeStabilityShowCriticalSurfaces.IsChecked;
        }


        public RelayCommand SlopeStabilityShowFoSContourCommand
        {
            get { return _slopeStabilityShowFoSContourCommand ?? (_slopeStabilityShowFoSContourCommand = new RelayCommand(ExecuteSlopeStabilityShowFoSContourCommand)); }
        }
        /// <summary>
        /// Toggles the factor-of-safety contour display; for example, an unchecked item becomes
        /// checked and the contour flag becomes true.
        /// </summary>
        private void ExecuteSlopeStabilityShowFoSContourCommand()
        {
            // Patch to match View-ViewModel binding
            View.SlopeStabilityShowFoSContour.IsChecked = !(View.SlopeStabilityShowFoSContour.IsChecked);

            ServiceLocator.ApplicationService.ShowResultSlopeStabilityFoSContour = (bool)View.SlopeStabilityShowFoSContour.IsChecked;
        }


        public RelayCommand SlopeStabilityShowSliceEiForcesCommand
        {
            get { return _slopeStabilityShowSliceEiForcesCommand ?? (_slopeStabilityShowSliceEiForcesCommand = new RelayCommand(ExecuteSlopeStabilityShowSliceEiForcesCommand)); }
        }
        /// <summary>
        /// Toggles the display of the Ei slice forces.
        /// </summary>
        private void ExecuteSlopeStabilityShowSliceEiForcesCommand()
        {
            // Patch to match View-ViewModel binding
            View.SlopeStabilityShowSliceEiForces.IsChecked = !(View.SlopeStabilityShowSliceEiForces.IsChecked);

            ServiceLocator.ApplicationService.ShowResultSlopeStabilitySliceEiForces = (bool)View.SlopeStabilityShowSliceEiForces.IsChecked;
        }

        public RelayCommand SlopeStabilityShowSliceXiForcesCommand
        {
            get { return _slopeStabilityShowSliceXiForcesCommand ?? (_slopeStabilityShowSliceXiForcesCommand = new RelayCommand(ExecuteSlopeStabilityShowSliceXiForcesCommand)); }
        }
        /// <summary>
        /// Toggles the display of the Xi slice forces.
        /// </summary>
        private void ExecuteSlopeStabilityShowSliceXiForcesCommand()
        {
            // Patch to match View-ViewModel binding
            View.SlopeStabilityShowSliceXiForces.IsChecked = !(View.SlopeStabilityShowSliceXiForces.IsChecked);

            ServiceLocator.ApplicationService.ShowResultSlopeStabilitySliceXiForces = (bool)View.SlopeStabilityShowSliceXiForces.IsChecked;
        }


        public RelayCommand SlopeStabilityShowSliceNpForcesCommand
        {
            get { return _slopeStabilityShowSliceNpForcesCommand ?? (_slopeStabilityShowSliceNpForcesCommand = new RelayCommand(ExecuteSlopeStabilityShowSliceNpForcesCommand)); }
        }
        /// <summary>
        /// Toggles the display of the Np slice forces.
        /// </summary>
        private void ExecuteSlopeStabilityShowSliceNpForcesCommand()
        {
            // Patch to match View-ViewModel binding
            View.SlopeStabilityShowSliceNpForces.IsChecked = !(View.SlopeStabilityShowSliceNpForces.IsChecked);

            ServiceLocator.ApplicationService.ShowResultSlopeStabilitySliceNpForces = (bool)View.SlopeStabilityShowSliceNpForces.IsChecked;
        }


        public RelayCommand SlopeStabilityShowSliceSmForcesCommand
        {
            get { return _slopeStabilityShowSliceSmForcesCommand ?? (_slopeStabilityShowSliceSmForcesCommand = new RelayCommand(ExecuteSlopeStabilityShowSliceSmForcesCommand)); }
        }
        /// <summary>
        /// Toggles the display of the Sm slice forces.
        /// </summary>
        private void ExecuteSlopeStabilityShowSliceSmForcesCommand()
        {
            // Patch to match View-ViewModel binding
            View.SlopeStabilityShowSliceSmForces.IsChecked = !(View.SlopeStabilityShowSliceSmForces.IsChecked);

            ServiceLocator.ApplicationService.ShowResultSlopeStabilitySliceSmForces = (bool)View.SlopeStabilityShowSliceSmForces.IsChecked;
        }


        public RelayCommand SlopeStabilityShowGeoElementResultsCommand
        {
            get { return _slopeStabilityShowGeoElementResultsCommand ?? (_slopeStabilityShowGeoElementResultsCommand = new RelayCommand(ExecuteSlopeStabilityShowGeoElementResultsCommand)); }
        }
        /// <summary>
        /// Flips the geo-element flag, opens the results window on its geo-element tab, then flips
        /// the flag back once that modal window closes.
        /// </summary>
        private void ExecuteSlopeStabilityShowGeoElementResultsCommand()
        {
            //Patch to match View-ViewModel binding
            View.SlopeStabilityShowGeoElementResults.IsChecked = !(View.SlopeStabilityShowGeoElementResults.IsChecked);

            ServiceLocator.ApplicationService.ShowResultSlopeStabilityGeoElementResults = (bool)View.SlopeStabilityShowGeoElementResults.IsChecked;

            // Takes the factor-of-safety result currently shown for the active stage and design
            // assumption.
            var fs = ServiceLocator.SlopeStabilityService.GetCurrentFS(
                    ServiceLocator.ApplicationService.CurrentStage,
                    ServiceLocator.ApplicationService.CurrentDesignAssumption
                    );
            // If there is no current result, no window opens and the checkbox and flag keep the
            // flipped value set above.
            if (fs != null)
            {
                var view = new SlopeStabilityResultsView(fs);
                // Walks the tabs in their declared order and selects the first whose header,
                // lowercased, contains "geogri"; if none matches, the default tab stays selected.
                foreach (System.Windows.Controls.TabItem t in view.TabControl_SlopeResults.Items)
                {
                    var header = t.Header.ToString();
                    if (header.ToLower().Contains("geogri"))
                    {
                        view.TabControl_SlopeResults.SelectedItem = t;
                        break;
                    }
                }

                // Show window
                view.ShowDialog();

                // Patch to match View-ViewModel binding to mirror view status
                View.SlopeStabilityShowGeoElementResults.IsChecked = !(View.SlopeStabilityShowGeoElementResults.IsChecked);

                // The second flip returns the checkbox and flag to their values from before the
                // command ran, so the geo-element display lasts only while the dialog is open.
                ServiceLocator.ApplicationService.ShowResultSlopeStabilityGeoElementResults = (bool)View.SlopeStabilityShowGeoElementResults.IsChecked;
            }
        }

        public RelayCommand SoilSummaryTableShowCommand
        {
            get { return _soilSummaryTableShowCommand ?? (_soilSummaryTableShowCommand = new RelayCommand(ExecuteSoilSummaryTableShowCommand)); }
        }
        /// <summary>
        /// Toggles the soil summary table using the same checkbox-then-flag order.
        /// </summary>
        private void ExecuteSoilSummaryTableShowCommand()
        {
            //Patch to match View-ViewModel binding
            View.SoilSummaryTable.IsChecked = !(View.SoilSummaryTable.IsChecked);

            ServiceLocator.ApplicationService.ShowSoilSummaryTable = (bool)View.SoilSummaryTable.IsChecked;
        }


        public RelayCommand AnalysisPropertiesCommand
        {
            get { return _analysisPropertiesCommand ?? (_analysisPropertiesCommand = new RelayCommand(ExecuteAnalysisPropertiesCommand)); }
        }
        /// <summary>
        /// Shows the analysis property dialog modally, then calls Destroy on it once the dialog has
        /// closed.
        /// </summary>
        private void ExecuteAnalysisPropertiesCommand()
        {
            var designAnalysisView = new AnalysisPropertyView();
            designAnalysisView.ShowDialog();

            // Runs only after ShowDialog returns, so the window is never destroyed while the user
            // is still working in it.
            designAnalysisView.Destroy();
        }


        public RelayCommand DesignAssumptionCommand
        {
            get { return _designAssumption ?? (_designAssumption = new RelayCommand(ExecuteDesignAssumptionCommand)); }
        }
        /// <summary>
        /// Opens the design assumption dialog modally, passing null to its constructor.
        /// </summary>
        private void ExecuteDesignAssumptionCommand()
        {
            var designAssumptionView = new DesignAssumptionView(null);
            try
            {
                // If ShowDialog throws, the exception is swallowed and the window is brought to
                // the front with Activate instead.
                designAssumptionView.ShowDialog();
            }
            catch (System.Exception)
            {
                designAssumptionView.Activate();
            }
        }


        public RelayCommand OpenParatieInputCommand
        {
            get { return _openParatieInputCommand ?? (_openParatieInputCommand = new RelayCommand(ExecuteOpenParatieInputCommand)); }
        }
        /// <summary>
        /// Opens the Paratie input file for the current stage's parent and design assumption in an
        /// external text reader.
        /// </summary>
        private void ExecuteOpenParatieInputCommand()
        {
            var ds = ServiceLocator.ApplicationService.CurrentStage.Parent;
            var da = ServiceLocator.ApplicationService.CurrentDesignAssumption;
            var fileName = ServiceLocator.AnalysisService.GetParatieInputFile(ds, da);
            // A null file name means there is no input file to open, and nothing happens.
            if (fileName != null)
                ServiceLocator.ApplicationService.OpenExternalTextFileReader(fileName);
        }


        public RelayCommand OpenParatieOutputCommand
        {
            get { return _openParatieOutputCommand ?? (_openParatieOutputCommand = new RelayCommand(ExecuteOpenParatieOutputCommand)); }
        }
        /// <summary>
        /// Derives the output file from the input file's path and opens it only if it exists on
        /// disk.
        /// </summary>
        private void ExecuteOpenParatieOutputCommand()
        {
            var ds = ServiceLocator.ApplicationService.CurrentStage.Parent;
            var da = ServiceLocator.ApplicationService.CurrentDesignAssumption;
            var fileName = ServiceLocator.AnalysisService.GetParatieInputFile(ds, da);
            if (fileName != null)
            {
                var folder = new System.IO.FileInfo(fileName).Directory.FullName;
                var rootFileName = System.IO.Path.GetFileNameWithoutExtension(fileName);
                // The output file sits in the same folder as the input file and has the same base
                // name; for example, stage1.in becomes stage1.out.
                var outputFile = System.IO.Path.Combine(folder, rootFileName + ".out");
                // If the output file is missing, the command does nothing and shows no message.
                if (System.IO.File.Exists(outputFile))
                {
                    ServiceLocator.ApplicationService.OpenExternalTextFileReader(outputFile);
                }
            }
        }


        public RelayCommand OpenParatieFolderCommand
        {
            get { return _openParatieFolderCommand ?? (_openParatieFolderCommand = new RelayCommand(ExecuteOpenParatieFolderCommand)); }
        }
        /// <summary>
        /// Opens the folder that holds the Paratie input file in the system shell, and reports any
        /// failure in a message box.
        /// </summary>
        private void ExecuteOpenParatieFolderCommand()
        {
            var ds = ServiceLocator.ApplicationService.CurrentStage.Parent;
            var da = ServiceLocator.ApplicationService.CurrentDesignAssumption;
            var fileName = ServiceLocator.AnalysisService.GetParatieInputFile(ds, da);

            // Unlike the two commands above, this one also skips an empty or whitespace-only name,
            // not just null.
            if (!string.IsNullOrWhiteSpace(fileName))
            {
                var folder = new System.IO.FileInfo(fileName).Directory.FullName;

                if (System.IO.Directory.Exists(folder))
                {
                    try
                    {
                        // UseShellExecute with the open verb hands the folder path to the shell,
                        // which opens it in the file browser.
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                        {
                            FileName = folder,
                            UseShellExecute = true,
                            Verb = "open"
                        });
                    }
                    catch (System.Exception ex)
                    {
                        // Any exception from starting the shell is turned into an error dialog
                        // that shows the path and the message, so it does not propagate.
                        MessageBox.Show(
                            "Failed to open Paratie folder.\n\n" +
                            "Path: " + folder + "\n" +
                            "Error: " + ex.Message,
                            "Error",
                            MessageBoxButton.OK,
                            MessageBoxImage.Error);
                    }
                }
                else
                {
                    // A folder missing on disk gets a warning dialog instead of an attempt to open
                    // it.
                    MessageBox.Show(
                        "Paratie folder does not exist.\n\n" +
                        "Path: " + folder,
                        "Folder Not Found",
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                }
            }
        }

        /// <summary>
        /// Returns true only when the stage's parent and the design assumption are both set, an
        /// input file name exists, and its folder exists on disk; otherwise it returns false.
        /// </summary>
        private bool checkParatieAnalysisFolderExistance()
        {
            var ds = ServiceLocator.ApplicationService.CurrentStage.Parent;
            var da = ServiceLocator.ApplicationService.CurrentDesignAssumption;
            // Both values are checked before the service is asked for a file name.
            if (ds != null && da != null)
            {
                var fileName = ServiceLocator.AnalysisService.GetParatieInputFile(ds, da);
                if (fileName != null)
                {
                    var folder = new System.IO.FileInfo(fileName).Directory.FullName;
                    if (System.IO.Directory.Exists(folder))
                    {
                        return true;
                    }
                }
            }

            return false;
        }



        public RelayCommand ShowAnalysisStratigraphyCommand
        {
            get { return _showAnalysisStratigraphyCommand ?? (_showAnalysisStratigraphyCommand = new RelayCommand(ExecuteShowAnalysisStratigraphyCommand)); }
        }
        /// <summary>
        /// Toggles the analysis stratigraphy overlay; the current state is read through
        /// IsChecked.Value before it is negated.
        /// </summary>
        private void ExecuteShowAnalysisStratigraphyCommand()
        {
            // Patch to match View-ViewModel binding
            View.ShowAnalysisStratigraphy.IsChecked = !(View.ShowAnalysisStratigraphy.IsChecked.Value);

            ServiceLocator.ApplicationService.ShowAnalysisStratigraphy = (bool)View.ShowAnalysisStratigraphy.IsChecked;
        }

        public RelayCommand ShowAnalysisTopLineForKaCommand
        {
            get { return _showAnalysisTopLineForKaCommand ?? (_showAnalysisTopLineForKaCommand = new RelayCommand(ExecuteShowAnalysisTopLineForKaCommand)); }
        }
        /// <summary>
        /// Toggles the top line used for Ka, following the same pattern as the stratigraphy toggle.
        /// </summary>
        private void ExecuteShowAnalysisTopLineForKaCommand()
        {
            // Patch to match View-ViewModel binding
            View.ShowAnalysisTopLineForKa.IsChecked = !(View.ShowAnalysisTopLineForKa.IsChecked.Value);

            ServiceLocator.ApplicationService.ShowAnalysisTopLineForKa = (bool)View.ShowAnalysisTopLineForKa.IsChecked;
        }

        public RelayCommand ShowAnalysisTopLineForKpCommand
        {
            get { return _showAnalysisTopLineForKpCommand ?? (_showAnalysisTopLineForKpCommand = new RelayCommand(ExecuteShowAnalysisTopLineForKpCommand)); }
        }
        /// <summary>
        /// Toggles the top line used for Kp, following the same pattern as the stratigraphy toggle.
        /// </summary>
        private void ExecuteShowAnalysisTopLineForKpCommand()
        {
            // Patch to match View-ViewModel binding
            View.ShowAnalysisTopLineForKp.IsChecked = !(View.ShowAnalysisTopLineForKp.IsChecked.Value);

            ServiceLocator.ApplicationService.ShowAnalysisTopLineForKp = (bool)View.ShowAnalysisTopLineForKp.IsChecked;
        }

        public RelayCommand DesignPropertiesCommand
        {
            get { return _designPropertiesCommand ?? (_designPropertiesCommand = new RelayCommand(ExecuteDesignPropertiesCommand)); }
        }
        /// <summary>
        /// Shows the design property dialog modally, then calls Destroy on it once the dialog has
        /// closed, the same as the analysis property command.
        /// </summary>
        private void ExecuteDesignPropertiesCommand()
        {
            var designAnalysisView = new DesignPropertyView();
            designAnalysisView.ShowDialog();

            designAnalysisView.Destroy();
        }


        public RelayCommand FitToViewCommand
        {
            get { return _fitToViewCommand ?? (_fitToViewCommand = new RelayCommand(ExecuteFitToViewCommand)); }
        }
        /// <summary>
        /// Delegates to the application service to fit the drawing to the view.
        /// </summary>
        private void ExecuteFitToViewCommand()
        {
            ServiceLocator.ApplicationService.FitToView();
        }


        public RelayCommand SettingsCommand
        {
            get { return _settingsCommand ?? (_settingsCommand = new RelayCommand(ExecuteSettingsCommand)); }
        }
        /// <summary>
        /// Shows the settings window modally and does nothing further after it closes.
        /// </summary>
        private void ExecuteSettingsCommand()
        {
            var settingView = new SettingView();
            settingView.ShowDialog();
        }

        public RelayCommand TakeScreenshotCommand
        {
            get { return _takeScreenshotCommand ?? (_takeScreenshotCommand = new RelayCommand(ExecuteTakeScreenshotCommand)); }
        }

        public RelayCommand PrintScreenshotCommand
        {
            get { return _printScreenshotCommand ?? (_printScreenshotCommand = new RelayCommand(ExecutePrintScreenshotCommand)); }
        }

        public RelayCommand ReportScreenshotCommand
        {
            get { return _reportScreenshotCommand ?? (_reportScreenshotCommand = new RelayCommand(ExecuteReportScreenshotCommand)); }
        }


        /// <summary>
        /// Takes a screenshot through the application service.
        /// </summary>
        private void ExecuteTakeScreenshotCommand()
        {
            ServiceLocator.ApplicationService.TakeScreenshot();
        }

        /// <summary>
        /// Prints a screenshot through the application service.
        /// </summary>
        private void ExecutePrintScreenshotCommand()
        {
            ServiceLocator.ApplicationService.PrintScreenshot();
        }

        #endregion



    }
}
