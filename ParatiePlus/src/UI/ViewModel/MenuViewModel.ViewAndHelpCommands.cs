/*
 * Implements the ribbon menu's view, drawing, detail, help and results commands for the menu view
 * model, mostly by forwarding to services reached through ServiceLocator. Each command is a
 * RelayCommand created on first access through ??= and cached in its backing field, so bindings
 * always get the same instance. Display toggles flip a ribbon checkbox and copy its new state into
 * ApplicationService. Drawing commands switch ApplicationService.State into a draw mode. The
 * results properties keep incremental results and envelope results from being on together, and
 * they broadcast RESULT_RELOADED through WeakReferenceMessenger when the project already has
 * results.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Win32;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using ParatieAnalysis.Utils;
using ParatiePlus.Command;
using ParatiePlus.Drawing.View;
using ParatiePlus.Event;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Printing;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace ParatiePlus.UI.ViewModel
{
    public partial class MenuViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Captures the stage currently shown by MainViewModel as a JPEG, stores it through
        /// ImageService, and opens the screenshot gallery on the stored image.
        /// </summary>
        private void ExecuteReportScreenshotCommand()
        {
            StageView stageView = ServiceLocator.Provider.GetRequiredService<MainViewModel>().GetCurrentStageView();
            // With no stage view there is nothing to capture, so the command does nothing: no
            // image is stored and no dialog opens.
            if (stageView == null)
            {
                return;
            }

            byte[] image = ServiceLocator.GraphicService.GetJpgImage(stageView, 1, 90, false);
            // The value returned by AddImage, not the raw bytes, is what the gallery dialog
            // receives.
            ScreenshotGalleryView screenshotGalleryView = new ScreenshotGalleryView(ServiceLocator.ImageService.AddImage(image));
            // ShowDialog is modal, so the menu command does not return until the gallery is
            // closed.
            screenshotGalleryView.ShowDialog();
        }

        #region DISPLAY COMMAND

        public RelayCommand ShowGridCommand => _showGridCommand ??= new RelayCommand(ExecuteShowGridCommand);

        /// <summary>
        /// Every toggle in this region follows the same two steps: invert the ribbon checkbox, then
        /// copy the result into the matching ApplicationService flag, so the service ends up
        /// matching the checkbox. IsChecked is a nullable bool and .Value throws when it is null,
        /// so each checkbox must hold true or false, never the indeterminate state.
        /// </summary>
        private void ExecuteShowGridCommand()
        {
            // The checkbox is inverted here because the command, not the control's own click
            // handling, decides the new state. For example, a checked grid box becomes false and
            // ShowGrid is then set to false.
            View.ShowGrid.IsChecked = !View.ShowGrid.IsChecked.Value;
            ServiceLocator.ApplicationService.ShowGrid = View.ShowGrid.IsChecked.Value;
        }

        public RelayCommand AlwaysFitToViewCommand => _alwaysFitToViewCommand ??= new RelayCommand(ExecuteAlwaysFitToViewCommand);

        private void ExecuteAlwaysFitToViewCommand()
        {
            View.AlwaysFitToView.IsChecked = !View.AlwaysFitToView.IsChecked.Value;
            ServiceLocator.ApplicationService.AlwaysFitToView = View.AlwaysFitToView.IsChecked.Value;
        }

        public RelayCommand PinGraphsScaleCommand => _pinGraphsScaleCommand ??= new RelayCommand(ExecutePinGraphsScaleCommand);

        private void ExecutePinGraphsScaleCommand()
        {
            View.PinGraphsScale.IsChecked = !View.PinGraphsScale.IsChecked.Value;
            ServiceLocator.ApplicationService.PinGraphsScale = View.PinGraphsScale.IsChecked.Value;
        }

        public RelayCommand ShowPointCommand => _showPointCommand ??= new RelayCommand(ExecuteShowPointCommand);

        private void ExecuteShowPointCommand()
        {
            View.ShowPoint.IsChecked = !View.ShowPoint.IsChecked.Value;
            ServiceLocator.ApplicationService.ShowPoint = View.ShowPoint.IsChecked.Value;
        }

        public RelayCommand ShowSnapPointCommand => _showSnapPointCommand ??= new RelayCommand(ExecuteShowSnapPointCommand);

        private void ExecuteShowSnapPointCommand()
        {
            View.ShowSnapPoint.IsChecked = !View.ShowSnapPoint.IsChecked.Value;
            ServiceLocator.ApplicationService.ShowSnapPoint = View.ShowSnapPoint.IsChecked.Value;
        }

        public RelayCommand ShowZoom1_1Command => _showZoom1_1Command ??= new RelayCommand(ExecuteShowZoom1_1Command);

        private void ExecuteShowZoom1_1Command()
        {
            View.Zoom1_1.IsChecked = !View.Zoom1_1.IsChecked.Value;
            ServiceLocator.ApplicationService.ShowZoom1_1 = View.Zoom1_1.IsChecked.Value;
        }

        public RelayCommand HideExtraInfoCommand => _hideExtraInfoCommand ??= new RelayCommand(ExecuteHideExtraInfoCommand);

        private void ExecuteHideExtraInfoCommand()
        {
            View.ExtraInfo.IsChecked = !View.ExtraInfo.IsChecked.Value;
            ServiceLocator.ApplicationService.HideExtraInfo = View.ExtraInfo.IsChecked.Value;
        }

        public RelayCommand ResetViewCommand => _resetViewCommand ??= new RelayCommand(ExecuteResetViewCommand);

        /// <summary>
        /// Unlike the toggles above, these two reset commands change no checkbox themselves. They
        /// only call ApplicationService.
        /// </summary>
        private void ExecuteResetViewCommand()
        {
            ServiceLocator.ApplicationService.ResetView();
        }

        public RelayCommand ResetViewInfoCommand => _resetViewInfoCommand ??= new RelayCommand(ExecuteResetViewInfoCommand);

        private void ExecuteResetViewInfoCommand()
        {
            // The only argument here is the literal true. Its meaning is defined by ResetViewInfo,
            // not by this call.
            ServiceLocator.ApplicationService.ResetViewInfo(true);
        }

        #endregion

        #region DIMENSION COMMAND


        public RelayCommand CreateHorizontalMeasureCommand => _createHorizontalMeasureCommand ??= new RelayCommand(ExecuteCreateHorizontalMeasureCommand);

        /// <summary>
        /// Puts the application into horizontal-measure drawing mode. The button is left checked
        /// and disabled, so it cannot be clicked again while the mode is active.
        /// </summary>
        private void ExecuteCreateHorizontalMeasureCommand()
        {
            logger.Debug("ExecuteCreateHorizontalMeasureCommand");
            View.DrawHorizontalMeasureButton.IsChecked = true;
            View.DrawHorizontalMeasureButton.IsEnabled = false;
            // The State value chosen here selects which of the three draw modes (horizontal,
            // vertical or free measure) is active.
            ServiceLocator.ApplicationService.State = StateEnum.DRAW_HORIZONTAL_MEASURE;
        }

        public RelayCommand CreateVerticalMeasureCommand => _createVerticalMeasureCommand ??= new RelayCommand(ExecuteCreateVerticalMeasureCommand);

        private void ExecuteCreateVerticalMeasureCommand()
        {
            logger.Debug("ExecuteCreateVerticalMeasureCommand");
            View.DrawVerticalMeasureButton.IsChecked = true;
            View.DrawVerticalMeasureButton.IsEnabled = false;
            ServiceLocator.ApplicationService.State = StateEnum.DRAW_VERTICAL_MEASURE;
        }

        public RelayCommand CreateMeasureCommand => _createMeasureCommand ??= new RelayCommand(ExecuteCreateMeasureCommand);

        /// <summary>
        /// Same pattern as the horizontal and vertical commands, but enters the general
        /// DRAW_MEASURE state.
        /// </summary>
        private void ExecuteCreateMeasureCommand()
        {
            logger.Debug("ExecuteCreateMeasureCommand");
            View.DrawMeasureButton.IsChecked = true;
            View.DrawMeasureButton.IsEnabled = false;
            ServiceLocator.ApplicationService.State = StateEnum.DRAW_MEASURE;
        }

        #endregion

        #region ANNOTATION COMMAND

        public RelayCommand CreateLeaderCommand => _createLeaderCommand ??= new RelayCommand(ExecuteCreateLeaderCommand);

        /// <summary>
        /// Enters leader drawing mode, using the same check-and-disable pattern as the measure
        /// buttons.
        /// </summary>
        private void ExecuteCreateLeaderCommand()
        {
            logger.Debug("ExecuteCreateLeaderCommand");
            View.DrawLeaderButton.IsChecked = true;
            View.DrawLeaderButton.IsEnabled = false;
            ServiceLocator.ApplicationService.State = StateEnum.DRAW_LEADER;
        }

        #endregion

        #region DETAILS COMMAND

        public RelayCommand AddDetailsCommand =>
            _addDetailsCommand ??= new RelayCommand(ExecuteAddDetailsCommand);

        /// <summary>
        /// The plain details command calls the shared overload with justcage false.
        /// </summary>
        private void ExecuteAddDetailsCommand()
        {
            logger.Debug("ExecuteAddDetailsCommand");
            ExecuteAddDetailsCommand(false);
        }
        public RelayCommand AddCageDetailsCommand =>
            _addCageDetailsCommand ??= new RelayCommand(ExecuteAddCageDetailsCommand);

        /// <summary>
        /// The cage command calls the same overload with justcage true, so the two commands differ
        /// only in that flag.
        /// </summary>
        private void ExecuteAddCageDetailsCommand()
        {
            logger.Debug("ExecuteAddCageDetailsCommand");
            ExecuteAddDetailsCommand(true);
        }
        /// <summary>
        /// Adds no details directly. Instead it registers an AddDetailsAction for the current stage
        /// with ParatiePlus.Command.CommandManager, which carries out the work. The name is fully
        /// qualified so it is not confused with System.Windows.Input.CommandManager, which is also
        /// imported.
        /// </summary>
        private void ExecuteAddDetailsCommand(bool justcage)
        {
            logger.Debug("ExecuteAddDetailsCommand");

            ParatiePlus.Command.CommandManager.RegisterActionRequest(new AddDetailsAction(ServiceLocator.ApplicationService.CurrentStage, justcage));
        }

        public RelayCommand RemoveDetailsCommand =>
            _removeDetailsCommand ??= new RelayCommand(ExecuteRemoveDetailsCommand);

        /// <summary>
        /// Removes every leader on the current stage that has a Father, after a Yes/No warning.
        /// Answering No cancels with nothing removed. Leaders whose Father is null are kept.
        /// </summary>
        private void ExecuteRemoveDetailsCommand()
        {
            logger.Debug("ExecuteRemoveDetailsCommand");
            string caption = GlobalRes.MessageBox_Warning;
            MessageBoxResult res = MessageBox.Show(GlobalRes.MessageBox_No_Undo, caption, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (res == MessageBoxResult.No)
                return;

            // The stage is read once, so every pass below works on the stage that was current when
            // the user confirmed.
            ParatiePlusModel.Model.ModelObject.Stage stage = ServiceLocator.ApplicationService.CurrentStage;
            bool removedAll = true;
            // Each pass starts a fresh foreach, removes at most one matching leader, and breaks
            // straight away. It never keeps enumerating LeaderList after RemoveLeaderFromStage may
            // have changed it. The loop stops after the first pass that removes nothing. For
            // example, three leaders with a Father take four passes: three removals and one empty
            // pass.
            while (removedAll)
            {
                int removed = 0;

                foreach (var leader in stage.LeaderList)
                {
                    if (leader.Father == null)
                        continue;

                    ServiceLocator.LeaderService.RemoveLeaderFromStage(stage, leader);

                    removed++;
                    break;
                }

                // Despite its name, removedAll is true when this pass removed something, which
                // means another pass is needed.
                removedAll = removed > 0;
            }
        }

        #endregion

        #region TEXTURES COMMAND

        public RelayCommand DisableTexturesCommand => _disableTexturesCommand ??= new RelayCommand(ExecuteDisableTexturesCommand);

        /// <summary>
        /// Display-style toggles with the same flip-then-copy rule as the DISPLAY region, and the
        /// same requirement that IsChecked is not null.
        /// </summary>
        private void ExecuteDisableTexturesCommand()
        {
            View.DisableTextures.IsChecked = !View.DisableTextures.IsChecked.Value;
            ServiceLocator.ApplicationService.DisableTextures = View.DisableTextures.IsChecked.Value;
        }

        public RelayCommand DisableColorsCommand => _disableColorsCommand ??= new RelayCommand(ExecuteDisableColorsCommand);

        private void ExecuteDisableColorsCommand()
        {
            View.DisableColors.IsChecked = !View.DisableColors.IsChecked.Value;
            ServiceLocator.ApplicationService.DisableColors = View.DisableColors.IsChecked.Value;
        }

        #endregion

        #region TOOLS COMMAND

        public RelayCommand ViewHelpCommand => _viewHelpCommand ??= new RelayCommand(ExecuteViewHelpCommand);

        /// <summary>
        /// First asks Help.OpenHelp with a null language. If that throws, it retries once with
        /// "en". Any failure of the retry is swallowed, so the command never surfaces an error.
        /// </summary>
        private void ExecuteViewHelpCommand()
        {
            try
            {
                Help.OpenHelp(null, null);
            }
            catch(Exception)
            {
                try { Help.OpenHelp("en", null); } catch { }               
            }
        }

        public RelayCommand ViewManualsCommand => _viewManualsCommand ??= new RelayCommand(ExecuteViewManualsCommand);
        
        /// <summary>
        /// Opens the manuals folder under CommonApplicationData\&lt;appName&gt;\26\Data\Manuals. On
        /// Windows CommonApplicationData is usually C:\ProgramData, giving for example
        /// C:\ProgramData\ParatiePlus_demo\26\Data\Manuals for a demo process.
        /// </summary>
        private void ExecuteViewManualsCommand()
        {
            string appName = ServiceLocator.ApplicationService.AppName;
            // A process whose name contains "_demo" uses the fixed folder name ParatiePlus_demo
            // instead of ApplicationService.AppName. The same rule is repeated in each folder
            // command below.
            if (Process.GetCurrentProcess().ProcessName.Contains("_demo"))
            {
                appName = "ParatiePlus_demo";
            }
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Path.DirectorySeparatorChar + appName
                                    + Path.DirectorySeparatorChar + "26" + Path.DirectorySeparatorChar + "Data" +
                                    Path.DirectorySeparatorChar + "Manuals";
            
            // When the folder is missing, no process is started and only a warning naming the full
            // path is shown.
            if (Directory.Exists(folderPath))
            {
                // Starting a directory path with UseShellExecute and the open verb makes the shell
                // open it in the file browser. Any exception from the launch is reported with the
                // path and its message instead of propagating.
                try
                {
                    // Open folder in Windows Explorer
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = folderPath,
                        UseShellExecute = true,
                        Verb = "open"
                    });
                }
                catch (Exception ex)
                {
                    MessageBox.Show($"Failed to open manuals folder.\n\nPath: {folderPath}\nError: {ex.Message}", 
                        "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
            {
                MessageBox.Show($"Manuals folder does not exist.\n\nPath: {folderPath}", 
                    "Folder Not Found", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        public RelayCommand ViewCertificatesCommand => _viewCertificatesCommand ??= new RelayCommand(ExecuteViewCertificatesCommand);
        
        /// <summary>
        /// Same path rule and the same open-or-report flow as the manuals command, but for the
        /// Certificates subfolder.
        /// </summary>
        private void ExecuteViewCertificatesCommand()
        {
            string appName = ServiceLocator.ApplicationService.AppName;
            if (Process.GetCurrentProcess().ProcessName.Contains("_demo"))
            {
                appName = "ParatiePlus_demo";
            }

            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Path.DirectorySeparatorChar + appName
                                    + Path.DirectorySeparatorChar + "26" + Path.DirectorySeparatorChar + "Data" +
                                    Path.DirectorySeparatorChar + "Certificates";

            // A missing Certificates folder produces a warning, not an exception.
            if (Directory.Exists(folderPath))
            {
                try
                {
                    // Open folder in Windows Explorer
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = folderPath,
                        UseShellExecute = true,
                        Verb = "open"
                    });
                }
                catch (Exception ex)
                {
                    MessageBox.Show($"Failed to open Certificates folder.\n\nPath: {folderPath}\nError: {ex.Message}", 
                        "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
            {
                MessageBox.Show($"Certificates folder does not exist.\n\nPath: {folderPath}", 
                    "Folder Not Found", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// This property is built from ExecuteOpenExamplesProjectCommand, so invoking it shows a
        /// project open dialog started in the worked examples folder.
        /// </summary>
        public RelayCommand ViewExamplesCommand => _viewExamplesCommand ??= new RelayCommand(ExecuteOpenExamplesProjectCommand);
        
        /// <summary>
        /// Opens the Worked Examples folder in the shell, with the same path rule and error
        /// messages as the manuals and certificates commands.
        /// </summary>
        private void ExecuteViewExamplesCommand()
        {
            string appName = ServiceLocator.ApplicationService.AppName;
            if (Process.GetCurrentProcess().ProcessName.Contains("_demo"))
            {
                appName = "ParatiePlus_demo";
            }
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Path.DirectorySeparatorChar + appName
                                    + Path.DirectorySeparatorChar + "26" + Path.DirectorySeparatorChar + "Data" +
                                    Path.DirectorySeparatorChar + "Worked Examples";

            if (Directory.Exists(folderPath))
            {
                try
                {
                    // Open folder in Windows Explorer
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = folderPath,
                        UseShellExecute = true,
                        Verb = "open"
                    });
                }
                catch (Exception ex)
                {
                    MessageBox.Show($"Failed to open examples folder.\n\nPath: {folderPath}\nError: {ex.Message}", 
                        "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
            {
                MessageBox.Show($"Examples folder does not exist.\n\nPath: {folderPath}", 
                    "Folder Not Found", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Execute command open project in worked examples folder
        /// </summary>
        private void ExecuteOpenExamplesProjectCommand()
        {
            // With unsaved changes the user is asked a Yes/No question, and only a No answer lets
            // the command continue. Any other result returns without opening anything.
            if (ServiceLocator.MainModelService.ModelModified)
            {
                string caption = GlobalRes.OpenProjectNotSaved_Caption;
                MessageBoxResult res = MessageBox.Show(GlobalRes.OpenProjectNotSaved_Message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (res != MessageBoxResult.No)
                    return;
            }

            // Without a license from UsbKeyLicenseService, an error is shown and no dialog opens.
            // This check runs after the unsaved-changes prompt.
            if (!ServiceLocator.UsbKeyLicenseService.IsLicensed())
            {
                string caption = LicenseRes.Application;
                System.Windows.MessageBox.Show(LicenseRes.OperationNotAllowedWithoutLicense, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            var appName = ServiceLocator.ApplicationService.AppName;
            if (Process.GetCurrentProcess().ProcessName.Contains("_demo"))
            {
                appName = "ParatiePlus_demo";
            }

            // Same CommonApplicationData\<appName>\26\Data\Worked Examples path as
            // ExecuteViewExamplesCommand, with the same _demo substitution.
            var projectsPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Path.DirectorySeparatorChar + appName
                                    + Path.DirectorySeparatorChar + "26" + Path.DirectorySeparatorChar + "Data" +
                                    Path.DirectorySeparatorChar + "Worked Examples";

            OpenFileDialog Dialog = new OpenFileDialog();
            Dialog.DefaultExt = ServiceLocator.ApplicationService.ProjectExtension;
            Dialog.Filter = GlobalRes.ProjectOpen_Filter;
            // projectsPath is built from non-empty literal segments, so this first test succeeds
            // and the dialog starts in the worked examples folder.
            if (!String.IsNullOrEmpty(projectsPath))
                Dialog.InitialDirectory = projectsPath;
            else if (ServiceLocator.ApplicationService.Setting.ProjectsFolder != null && projectsPath.Trim() != string.Empty)
            {
                Dialog.InitialDirectory = projectsPath;
            }
            else
            {
                Dialog.InitialDirectory = ServiceLocator.ApplicationService.UserData + "\\Projects";
            }

            // ShowDialog returns a nullable bool, so only an explicit true (a chosen file) loads.
            // Cancel or close leaves the current project untouched.
            if (Dialog.ShowDialog() == true)
            {
                try
                {
                    // The waiting window is opened before the reset and load so it is up during
                    // the long load. The initialization reset and the new PathFileProject are set
                    // before LoadProject reads the file.
                    NewWaitingWindow();
                    ServiceLocator.ApplicationService.ResetInitialization();
                    ServiceLocator.ApplicationService.PathFileProject = Dialog.FileName;
                    ServiceLocator.MainModelService.LoadProject(Dialog.FileName);
                }
                catch (Exception ex)
                {
                    // A failed load is logged with its exception and reported to the user. It does
                    // not propagate, but the reset and the path set above remain in effect.
                    logger.Error("cannot load project ", ex);
                    string caption = SystemErrorsRes.ProjectLoadError_Caption;
                    MessageBox.Show(SystemErrorsRes.ProjectLoadError_Message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                finally
                {
                    // The waiting window is owned by newWindowThread, so it is closed by invoking
                    // Close on modalMessageView's own Dispatcher. Doing this in finally closes it
                    // after both success and failure. If the thread is null or has already ended,
                    // nothing is invoked.
                    if (newWindowThread != null && newWindowThread.IsAlive)
                        modalMessageView.Dispatcher.Invoke(
                            System.Windows.Threading.DispatcherPriority.Normal,
                            new ThreadStart(modalMessageView.Close));
                }
            }
        }

        #endregion

        #region HELP COMMAND

        public RelayCommand ShowKaKpEstimatorCommand => _showKaKpEstimatorCommand ??= new RelayCommand(ExecuteShowKaKpEstimatorCommand);

        /// <summary>
        /// Opens the thrust coefficient window without blocking, first flagging its view model as
        /// called from Help. The cast assumes the view's DataContext is a ThrustCoeffViewModel and
        /// throws if it is anything else.
        /// </summary>
        private void ExecuteShowKaKpEstimatorCommand()
        {
            ThrustCoeffView thrustCoeffView = new ThrustCoeffView();
            ((ThrustCoeffViewModel)thrustCoeffView.DataContext).CallFromHelpYes = true;
            // Show rather than ShowDialog, so the window stays open alongside the main window.
            thrustCoeffView.Show();
        }

        public RelayCommand ShowGeopileEstimatorCommand => _showGeopileEstimatorCommand ??= new RelayCommand(ExecuteShowGeopileEstimatorCommand);

        /// <summary>
        /// Opens the geopile estimator as a non-modal window. Each invocation creates a new
        /// instance.
        /// </summary>
        private void ExecuteShowGeopileEstimatorCommand()
        {
            GeopileEstimatorView geopileEstimatorView = new GeopileEstimatorView();
            geopileEstimatorView.Show();
        }

        #endregion

        public RelayCommand ShowLicenseCommand => _showLicenseCommand ??= new RelayCommand(ExecuteShowLicenseCommand);

        /// <summary>
        /// Delegates to the license service's own license manager UI.
        /// </summary>
        private void ExecuteShowLicenseCommand()
        {
            ServiceLocator.UsbKeyLicenseService.ShowLicenseManager();
        }

        #region Results Command

        /// <summary>
        /// Switches incremental results on or off and keeps the envelope controls consistent with
        /// that choice. Turning it on disables the envelope toggle and explains why in its tooltip.
        /// If results already exist, the setter sends RESULT_RELOADED for the current design
        /// section so views redraw in the new mode.
        /// </summary>
        public bool IncrementalResults
        {
            get
            {
                return _incrementalResults;
            }
            set
            {
                // The new value is pushed to the application service, RememberedResults and
                // IncrementalResultsSettings so all three agree before the results reload below.
                Set(IncrementalResultsPropertyName, ref _incrementalResults, value, false);

                ServiceLocator.ApplicationService.ShowIncrementalResults = value;

                RememberedResults.ShowIncrementalResults = value;

                IncrementalResultsSettings.IncrementalResults = value;

                // The tooltip starts enabled only when incremental results are off. The last
                // branch below can turn it off again.
                IsShowEnvelopesToolTipEnabled = !value;

                // Three cases. On: envelopes are disabled with the incremental warning. Off with
                // at least one design assumption and stage pair: envelopes are re-enabled and the
                // tooltip message is left as it was. Off with a null or empty collection: the
                // not-selected warning is set and the tooltip is disabled. For example, value
                // false with two entries enables the toggle and leaves
                // IsShowEnvelopesToolTipEnabled true.
                if (value)
                {
                    View.IsActiveEnvelopes.IsEnabled = false;
                    EnvelopeDisabledToolTipMessage = MenuRes.warning_IncrementalResultsEnabled;
                }
                else if (!value && ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope != null && ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope.Count != 0)
                {
                    View.IsActiveEnvelopes.IsEnabled = true;
                }
                else if (!value)
                {
                    if (ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope == null || ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope.Count == 0)
                    {
                        EnvelopeDisabledToolTipMessage = MenuRes.warning_NotSelectedStageForEnvelopes;
                        IsShowEnvelopesToolTipEnabled = false;
                    }
                }

                // The reload event is sent only when the project has results. Otherwise only flags
                // and controls change.
                if (ServiceLocator.AnalysisService.ArePresentResultsInProject())
                {
                    AnalysisMessageTO mex = new AnalysisMessageTO();
                    mex.AnalyzedDesignSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
                    logger.Debug("EVENT SND - AnalysisMessageTO - RESULT_RELOADED");
                    // Listeners receive the current design section inside an AnalysisMessageTO,
                    // wrapped in an AnalysisEvent of type RESULT_RELOADED.
                    WeakReferenceMessenger.Default.Send(new AnalysisEvent<AnalysisMessageTO>(AnalysisEventType.RESULT_RELOADED, mex));
                }
            }
        }

        /// <summary>
        /// Keeps the rule that incremental results are available only when envelope results are
        /// off. The getter corrects the field through the setter whenever it matches
        /// ShowResultEnvelope. For example, ShowResultEnvelope true with the field true sets it to
        /// false before returning, so even a read can raise a property change.
        /// </summary>
        public bool IsIncrementalResultsEnabled
        {
            get
            {
                if (_isIncrementalResultsEnabled == ServiceLocator.ApplicationService.ShowResultEnvelope)
                {
                    IsIncrementalResultsEnabled = !ServiceLocator.ApplicationService.ShowResultEnvelope;
                }
                return _isIncrementalResultsEnabled;
            }
            set
            {
                Set(IsIncrementalResultsEnabledPropertyName, ref _isIncrementalResultsEnabled, value, false);
            }
        }

        /// <summary>
        /// Mirrors ApplicationService.ShowResultEnvelope. The getter resyncs through the setter
        /// when the field differs, and the setter sets IsIncrementalResultsEnabled to the opposite
        /// value, so turning envelopes on makes incremental results unavailable.
        /// </summary>
        public bool ShowEnvelopeResults
        {
            get
            {
                if (_showEnvelopeResults != ServiceLocator.ApplicationService.ShowResultEnvelope)
                {
                    ShowEnvelopeResults = ServiceLocator.ApplicationService.ShowResultEnvelope;
                }
                return _showEnvelopeResults;
            }
            set
            {
                Set(ShowEnvelopeResultsPropertyName, ref _showEnvelopeResults, value, false);
                // Setting this every time, not only on change, keeps the two flags opposite even
                // when this value is assigned directly.
                IsIncrementalResultsEnabled = !value;
            }
        }

        /// <summary>
        /// Plain backing-field property. Its value is written by the IncrementalResults setter
        /// according to the incremental and envelope-selection cases.
        /// </summary>
        public bool IsShowEnvelopesToolTipEnabled
        {
            get
            {
                return _isShowEnvelopesToolTipEnabled;
            }
            set
            {
                Set(IsShowEnvelopesToolTipEnabledPropertyName, ref _isShowEnvelopesToolTipEnabled, value, false);
            }
        }

        #endregion
    }
}
