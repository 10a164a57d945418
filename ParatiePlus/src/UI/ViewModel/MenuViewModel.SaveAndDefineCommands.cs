/*
 * Exposes the view model's commands as RelayCommand properties, each bound to a private Execute
 * method that opens a modal dialog, flips a display option, saves or closes the project, edits the
 * walls, or queues an action object through CommandManager.RegisterActionRequest. All methods read
 * shared state from ServiceLocator services, from the _designSection field and from checkboxes on
 * View. The four save commands end either in MainModelService.SaveProject with the current file
 * path, or in SaveProcedure, which pauses the autosave clock around
 * MainModelService.SaveProcedure. The stage and wall element commands take no parameters; they
 * read ApplicationService.CurrentStage when they run.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using ParatiePlus.Command;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.UI.ViewModel
{
    public partial class MenuViewModel : MvvmlightCompatViewModel
    {
        public RelayCommand CloseProjectCommand
        {
            get
            {
                // The ?? assignment builds the RelayCommand on the first read and stores it in the
                // backing field, so every later read and every binding gets the same instance.
                // Each command property below repeats this pattern.
                return _closeProjectCommand
                    ?? (_closeProjectCommand = new RelayCommand(
                                          ExecuteCloseProjectCommand));
            }
        }

        /// <summary>
        /// Asks for confirmation only when the model is modified and the application is not in demo
        /// mode; in every other case the close proceeds without a prompt.
        /// </summary>
        private void ExecuteCloseProjectCommand()
        {
            // prima chiedo se salvare
            if (ServiceLocator.MainModelService.ModelModified && !ServiceLocator.ApplicationService.Demo)
            {
                string caption = ParatiePlusLocalization.GlobalRes.CloseProjectNotSaved_Caption;
                // Only a No answer lets the close continue. Yes, or any other result, returns at
                // once and leaves the project and its panels as they were.
                if (MessageBox.Show(ParatiePlusLocalization.GlobalRes.CloseProjectNotSaved_Message, caption,
                 MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.No)
                {
                    return;
                }
            }
            // The results, slope stability results, soil summary table and conditions panels are
            // hidden before the model is closed, so none of them stays on screen showing data of
            // the discarded project.
            DontShowResults();
            DontShowSlopeStabilityResults();
            DontShowSoilSummaryTable();
            DontShowConditions();

            // ProjectNotNull is cleared after CloseProject so that bindings depending on an open
            // project update only once the model is actually closed.
            ServiceLocator.MainModelService.CloseProject();
            ProjectNotNull = false;

            //aggiornamento tasti toolbar
            _justVSP = false;
            // The backing fields are written directly and then announced by property name, so the
            // toolbar bindings end with JustVSP false and NOTJustVSP true whatever the previous
            // state was.
            RaisePropertyChanged(JustVSPPropertyName);
            _nOTjustVSP = true;
            RaisePropertyChanged(NOTJustVSPPropertyName);
        }

        // RunTestCommand
        public RelayCommand RunTestCommand
        {
            get
            {
                return _runTestCommand
                    ?? (_runTestCommand = new RelayCommand(
                                          ExecuteRunTestCommand));
            }
        }

        private void ExecuteRunTestCommand()
        {
            // The command only writes a debug log line and has no other effect on the model or the
            // UI.
            logger.Debug("ExecuteRunTestCommand");
        }

        public RelayCommand TokboApiCommand
        {
            get
            {
                return _tokboApiCommand
                    ?? (_tokboApiCommand = new RelayCommand(
                                          ExecuteTokboApiCommand));
            }
        }

        private void ExecuteTokboApiCommand()
        {
            // The TokboAPIkey window opens modally. ShowDialog blocks until the window closes, and
            // its return value is not read.
            TokboAPIkey tokboAPIkey = new TokboAPIkey();
            tokboAPIkey.ShowDialog();
        }

        /// <summary>
        /// Every path that does not overwrite an existing file goes through here. The autosave
        /// clock is stopped first so that no autosave tick fires while
        /// MainModelService.SaveProcedure runs, and StartOrStop afterwards lets the autosave
        /// service decide whether its timer resumes. If the save throws, StartOrStop is not reached
        /// and the clock stays stopped.
        /// </summary>
        private void SaveProcedure(bool saveResults)
        {
            //when SaveProjectCommand is executed, the curve rendering on the main modeler will be interrupted.
            ServiceLocator.AutoSaveService.ClockStop();
            ServiceLocator.MainModelService.SaveProcedure(saveResults);
            ServiceLocator.AutoSaveService.StartOrStop();
        }

        public RelayCommand SaveOnlyWithResultsProjectCommand
        {
            get
            {
                return _saveOnlyWithResultsProjectCommand
                    ?? (_saveOnlyWithResultsProjectCommand = new RelayCommand(
                                          ExecuteSaveOnlyWithResultsProjectCommand));
            }
        }

        /// <summary>
        /// Saving results is refused outright when the model has more than one design section: with
        /// two sections the warning appears and nothing is written, not even the model.
        /// </summary>
        private void ExecuteSaveOnlyWithResultsProjectCommand()
        {
            if (ServiceLocator.MainModelService.GetDesignSections().Count > 1)
            {
                MessageBox.Show(ParatiePlusLocalization.GlobalRes.MessageBox_CannotSaveResultformoreThanOneDs,
                         "Paratie Plus", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // eseguo il salvataggio
            bool saveResults = false;

            // Any one kind of stored output is enough to save with results: analysis results,
            // either of the two verification result kinds, screenshots, or slope stability
            // results. With none present, the user is warned but the save still runs without
            // results.
            if (ServiceLocator.AnalysisService.ArePresentResultsInProject() ||
                ServiceLocator.VerificationService.ArePresentCaverResultsInProject() ||
                ServiceLocator.VerificationService.ArePresentSteelworldResultsInProject() ||
                ServiceLocator.ImageService.AreScreenshotsPresent() ||
                ServiceLocator.SlopeStabilityService.AreResultsPresentInProject())
            {
                saveResults = true;
            }
            else
            {
                // 20250220 on 25003 version we allow saving without results, so we can work off-line and perform analysis somewhere
                saveResults = false;
                MessageBox.Show(ParatiePlusLocalization.SystemErrorsRes.ResultsNotPresentInSaving_Message,
                    ParatiePlusLocalization.SystemErrorsRes.ResultsNotPresentInSaving_Caption,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            // A non-null, non-empty path that points to an existing file is overwritten in place.
            // A project that was never saved, or whose file is no longer on disk, goes through
            // SaveProcedure instead.
            string pathFile = ServiceLocator.ApplicationService.PathFileProject;
            // In this branch SaveProject always receives true, whatever saveResults holds. The
            // flag computed above therefore only reaches the SaveProcedure branch.
            if (pathFile != null && pathFile != string.Empty && File.Exists(pathFile))
            {
                // next line: saveResults removed because it causes crash because it calls  ReadResults()  and ReafComputes() and crashes
                // for schnabel +sassiD  then i modified reaOutput in Graphs so that no exception is thrown, but it could cause upper level
                // errors, it needs to be tested
                ServiceLocator.MainModelService.SaveProject(pathFile, true);
            }
            else
            {
                SaveProcedure(saveResults);
            }
        }

        public RelayCommand SaveOnlyProjectCommand
        {
            get
            {
                return _saveOnlyProjectCommand
                    ?? (_saveOnlyProjectCommand = new RelayCommand(
                                          ExecuteSaveOnlyProjectCommand));
            }
        }

        /// <summary>
        /// Same file check as the command above, but results are never included: an existing file
        /// is overwritten with false, and otherwise SaveProcedure(false) runs. There is no design
        /// section limit here.
        /// </summary>
        private void ExecuteSaveOnlyProjectCommand()
        {
            string pathFile = ServiceLocator.ApplicationService.PathFileProject;
            if (pathFile != null && pathFile != string.Empty && File.Exists(pathFile))
            {
                ServiceLocator.MainModelService.SaveProject(pathFile, false);
            }
            else
            {
                SaveProcedure(false);
            }
        }

        public RelayCommand SaveProjectCommand
        {
            get
            {
                return _saveProjectCommand
                    ?? (_saveProjectCommand = new RelayCommand(
                                          ExecuteSaveProjectCommand));
            }
        }

        private void ExecuteSaveProjectCommand()
        {
            // Always goes through SaveProcedure without results, even when the project already has
            // a file on disk. Unlike the two commands above, it never calls SaveProject directly
            // with the current path.
            SaveProcedure(false);
        }

        public RelayCommand SaveProjectWithResultsCommand
        {
            get
            {
                return _saveProjectWithResultsCommand
                    ?? (_saveProjectWithResultsCommand = new RelayCommand(
                                          ExecuteSaveProjectWithResultsCommand));
            }
        }

        private void ExecuteSaveProjectWithResultsCommand()
        {
            // Same single design section guard as the save-only-with-results command. With more
            // than one section, the project is not saved at all.
            if (ServiceLocator.MainModelService.GetDesignSections().Count > 1)
            {
                MessageBox.Show(ParatiePlusLocalization.GlobalRes.MessageBox_CannotSaveResultformoreThanOneDs,
                         "Paratie Plus", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // eseguo il salvataggio
            bool saveResults = false;

            // Unlike the save-only-with-results check, screenshots are not counted here. A project
            // whose only stored output is screenshots takes the warning branch and is saved with
            // saveResults false.
            if (ServiceLocator.AnalysisService.ArePresentResultsInProject() ||
                ServiceLocator.VerificationService.ArePresentCaverResultsInProject() ||
                ServiceLocator.VerificationService.ArePresentSteelworldResultsInProject() ||
                ServiceLocator.SlopeStabilityService.AreResultsPresentInProject())
            {
                saveResults = true;
            }
            else
            {
                // 20240218: is it possible that project is saved without results stored in it.
                saveResults = false;
                MessageBox.Show(ParatiePlusLocalization.SystemErrorsRes.ResultsNotPresentInSaving_Message,
                    ParatiePlusLocalization.SystemErrorsRes.ResultsNotPresentInSaving_Caption,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            // The save always goes through SaveProcedure, so the autosave clock is paused even
            // when a project file already exists.
            SaveProcedure(saveResults);
        }

        //ShowCreditsCommand

        public RelayCommand ShowCreditsCommand
        {
            get
            {
                return _showCreditsCommand
                    ?? (_showCreditsCommand = new RelayCommand(
                                          ExecuteShowCreditsCommand));
            }
        }

        private void ExecuteShowCreditsCommand()
        {
            // The credits window opens modally, and nothing is read back when it closes.
            CreditsView creditsView = new CreditsView();
            creditsView.ShowDialog();
        }


        public RelayCommand ShowAlwaysGridResultCommand
        {
            get
            {
                return _showAlwaysGridResultCommand
                    ?? (_showAlwaysGridResultCommand = new RelayCommand(
                                          ExecuteShowAlwaysGridResultCommand));
            }
        }

        private void ExecuteShowAlwaysGridResultCommand()
        {
            logger.Debug("ExecuteShowAlwaysGridResultCommand");
            // The checkbox state is flipped first and then copied into ApplicationService, so the
            // stored setting always matches what the menu shows. For example, an unchecked item
            // becomes checked and ShowAlwaysGridResult becomes true.
            View.ShowAlwaysGridResult.IsChecked = !View.ShowAlwaysGridResult.IsChecked.Value;
            ServiceLocator.ApplicationService.ShowAlwaysGridResult = View.ShowAlwaysGridResult.IsChecked.Value;
        }

        public RelayCommand ShowMaxMinOnGraphCommand
        {
            get
            {
                return _showMaxMinOnGraphCommand
                    ?? (_showMaxMinOnGraphCommand = new RelayCommand(
                                          ExecuteShowMaxMinOnGraphCommand));
            }
        }

        private void ExecuteShowMaxMinOnGraphCommand()
        {
            logger.Debug("ExecuteShowMaxMinOnGraphCommand");
            // Same toggle-then-copy order as the grid result option, this time for
            // ShowMaxMinOnResult. The checkbox stays the single source of the new value.
            View.ShowMaxMinOnResult.IsChecked = !View.ShowMaxMinOnResult.IsChecked.Value;
            ServiceLocator.ApplicationService.ShowMaxMinOnResult = View.ShowMaxMinOnResult.IsChecked.Value;
        }

        // ReportCommand
        public RelayCommand ReportCommand
        {
            get
            {
                return _reportCommand
                    ?? (_reportCommand = new RelayCommand(
                                          ExecuteReportCommand));
            }
        }

        private void ExecuteReportCommand()
        {
            logger.Debug("ExecuteReportCommand");

            //5.8: createo una dialog box, dialog modale
            ReportWizardView drw = new ReportWizardView();
            // The report wizard opens as a modal dialog, so the main window is blocked until the
            // wizard closes. Its result is not inspected here.
            drw.ShowDialog();
        }

        public RelayCommand OpenReportFolderCommand
        {
            get
            {
                return _openReportFolderCommand
                    ?? (_openReportFolderCommand = new RelayCommand(
                                          ExecuteOpenReportFolderCommand));
            }
        }

        private void ExecuteOpenReportFolderCommand()
        {
            logger.Debug("ExecuteOpenReportFolderCommand");

            // The folder is built by plain string concatenation, so a UserData value ending in
            // Data yields Data\Projects. A UserData value that already ends with a backslash would
            // produce a doubled separator.
            string folderPath = ServiceLocator.ApplicationService.UserData + @"\Projects";

            // Existence is checked first so that a missing folder gets its own warning naming the
            // path, instead of surfacing as a shell launch error.
            if (Directory.Exists(folderPath))
            {
                try
                {
                    // UseShellExecute true hands the directory path to the Windows shell, which
                    // opens it in Explorer. With false, Process.Start would try to run the
                    // directory as an executable and throw.
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = folderPath,
                        UseShellExecute = true,  // This ensures Windows Explorer is used
                        Verb = "open"
                    });
                }
                catch (Exception ex)
                {
                    // Any exception from the launch is caught and shown with the path and the
                    // exception message. Nothing is rethrown, so the command never propagates a
                    // failure to the UI thread.
                    MessageBox.Show($"Failed to open report folder.\n\nPath: {folderPath}\nError: {ex.Message}",
                                  "Error",
                                  MessageBoxButton.OK,
                                  MessageBoxImage.Error);
                }
            }
            else
            {
                // Only a warning is shown, and the folder is not created, so the command has no
                // effect until something else creates UserData\Projects.
                MessageBox.Show($"Report folder does not exist.\n\nPath: {folderPath}",
                              "Folder Not Found",
                              MessageBoxButton.OK,
                              MessageBoxImage.Warning);
            }
        }

        // SoilPropertyCommand
        public RelayCommand SoilPropertyCommand
        {
            get
            {
                return _soilPropertyCommand
                    ?? (_soilPropertyCommand = new RelayCommand(
                                          ExecuteSoilPropertyCommand));
            }
        }

        private void ExecuteSoilPropertyCommand()
        {
            logger.Debug("ExecuteSoilPropertyCommand");
            //5.8: createo una dialog box, dialog modale
            SoilPropertyView spv = new SoilPropertyView(null, false, false);
            // SoilPropertyView receives a null first argument and two false flags as fixed values.
            // The dialog opens modally, and nothing is read back after it closes.
            spv.ShowDialog();
        }

        // StratigraphyPropertyCommand
        public RelayCommand StratigraphyPropertyCommand
        {
            get
            {
                return _stratigraphyPropertyCommand
                    ?? (_stratigraphyPropertyCommand = new RelayCommand(
                                          ExecuteStratigraphyPropertyCommand));
            }
        }

        private void ExecuteStratigraphyPropertyCommand()
        {
            logger.Debug("ExecuteStratigraphyPropertyCommand");
            //5.8: createo una dialog box, dialog modale
            StratigraphyPropertyView spv = new StratigraphyPropertyView(null, null);
            // StratigraphyPropertyView is constructed with two null arguments and shown modally.
            // Its dialog result is ignored.
            spv.ShowDialog();
        }

        // MaterialPropertyCommand
        public RelayCommand MaterialPropertyCommand
        {
            get
            {
                return _materialPropertyCommand
                    ?? (_materialPropertyCommand = new RelayCommand(
                                          ExecuteMaterialPropertyCommand));
            }
        }

        private void ExecuteMaterialPropertyCommand()
        {
            logger.Debug("ExecuteMaterialPropertyCommand");
            //5.8: usare un solo command
            SteelMaterial steelMaterial = null;
            ConcreteMaterial concreteMaterial = null;
            SteelRebarMaterial steelRebarMaterial = null;
            UserMaterial userMaterial = null;
            WoodMaterial woodMaterial = null;
            // The material view receives -1 and five null material references, one per material
            // type. The typed local variables are passed instead of literal nulls, and nothing
            // from the dialog is read afterwards.
            MaterialPropertyView mpv = new MaterialPropertyView(-1, steelMaterial, concreteMaterial, steelRebarMaterial, userMaterial, woodMaterial);
            mpv.ShowDialog();
        }

        // WallSectionPropertyCommand

        public RelayCommand WallSectionPropertyCommand
        {
            get
            {
                return _wallSectionPropertyCommand
                    ?? (_wallSectionPropertyCommand = new RelayCommand(
                                          ExecuteWallSectionPropertyCommand));
            }
        }

        private void ExecuteWallSectionPropertyCommand()
        {
            WallSectionCatalogView wscv = new WallSectionCatalogView(null);
            wscv.ShowDialog();
            // Destroy is called only after ShowDialog has returned, so the catalog view is torn
            // down once the user has closed it and not while it is still open.
            wscv.Destroy();
        }

        public RelayCommand CombinedWallSectionPropertyCommand
        {
            get
            {
                return _combinedWallSectionPropertyCommand
                    ?? (_combinedWallSectionPropertyCommand = new RelayCommand(
                                          ExecuteCombinedWallSectionPropertyCommand));
            }
        }

        private void ExecuteCombinedWallSectionPropertyCommand()
        {
            CombinedWallSectionCatalogView combinedWallSections = new CombinedWallSectionCatalogView(null);
            combinedWallSections.ShowDialog();
            // Same show-then-Destroy order as the wall section catalog, applied to the combined
            // wall section catalog.
            combinedWallSections.Destroy();
        }

        // TieBackSectionPropertyCommand
        public RelayCommand TieBackSectionPropertyCommand
        {
            get
            {
                return _tieBackSectionPropertyCommand
                    ?? (_tieBackSectionPropertyCommand = new RelayCommand(
                                          ExecuteTieBackSectionPropertyCommand));
            }
        }

        private void ExecuteTieBackSectionPropertyCommand()
        {
            logger.Debug("ExecuteTieBackSectionPropertyCommand");
            //5.8: createo una dialog box, dialog modale
            TieBackSectionCatalogView tbscv = new TieBackSectionCatalogView();
            //passiamo il metodo del viewmodel e non usiamo il messenger (utilizzato invece nel catalogo interno)
            ServiceLocator.Provider.GetRequiredService<TieBackSectionCatalogViewModel>().SetView(tbscv, null);
            // SetView must run before ShowDialog, because ShowDialog blocks. The view model taken
            // from the dependency injection provider is therefore wired to this fresh view before
            // the window appears; called afterwards, it would only run once the dialog had closed.
            tbscv.ShowDialog();
        }

        // WalerSectionPropertyCommand
        public RelayCommand WalerSectionPropertyCommand
        {
            get
            {
                return _walerSectionPropertyCommand
                    ?? (_walerSectionPropertyCommand = new RelayCommand(
                                          ExecuteWalerSectionPropertyCommand));
            }
        }

        private void ExecuteWalerSectionPropertyCommand()
        {
            logger.Debug("ExecuteWalerSectionPropertyCommand");
            WalerSectionCatalogView wscv = new WalerSectionCatalogView();
            // The waler catalog follows the same order as the tie-back catalog: it fetches the
            // view model from the provider and calls SetView with the new view, null and the flags
            // false and true, then shows the dialog.
            ServiceLocator.Provider.GetRequiredService<WalerSectionCatalogViewModel>().SetView(wscv, null, false, true);
            wscv.ShowDialog();
        }

        // AnnularRingSectionPropertyCommand
        public RelayCommand AnnularRingSectionPropertyCommand
        {
            get
            {
                return _annularRingSectionPropertyCommand
                    ?? (_annularRingSectionPropertyCommand = new RelayCommand(
                                          ExecuteAnnularRingSectionPropertyCommand));
            }
        }

        private void ExecuteAnnularRingSectionPropertyCommand()
        {
            logger.Debug("ExecuteAnnularRingSectionPropertyCommand");
            //5.8: createo una dialog box, dialog modale
            AnnularRingSectionCatalogView arscv = new AnnularRingSectionCatalogView();
            //viene chiamato il comando direttamente e non con messenger interno
            ServiceLocator.Provider.GetRequiredService<AnnularRingSectionCatalogViewModel>().SetView(arscv, null);
            // As with the tie-back catalog, the view model is connected to the view before the
            // modal ShowDialog call blocks.
            arscv.ShowDialog();
        }

        // DesignSectionPropertyCommand
        public RelayCommand DesignSectionPropertyCommand
        {
            get
            {
                return _designSectionPropertyCommand
                    ?? (_designSectionPropertyCommand = new RelayCommand(
                                          ExecuteDesignSectionPropertyCommand));
            }
        }

        private void ExecuteDesignSectionPropertyCommand()
        {
            DesignSectionPropertyView dspv = new DesignSectionPropertyView(null);
            // The nullable dialog result is captured only so it can be logged. Destroy then runs
            // after the window has closed, whatever the result.
            bool? ret = dspv.ShowDialog();
            logger.Debug("ExecuteCancelCommand " + dspv + " ret:" + ret.ToString());
            dspv.Destroy();
        }

        // ToggleLeftWallCommand
        public RelayCommand ToggleLeftWallCommand
        {
            get
            {
                return _toggleLeftWallCommand
                    ?? (_toggleLeftWallCommand = new RelayCommand(
                                          ExecuteToggleLeftWallCommand));
            }
        }

        private void ExecuteToggleLeftWallCommand()
        {
            // With no current design section, the command does nothing, and there is no message.
            if (_designSection != null)
            {
                if (_designSection.WallLeft.IsEnabled)
                {
                    // An enabled left wall is disabled only when CanDisableWall allows it.
                    // Otherwise nothing changes and the user gets no feedback.
                    if (ServiceLocator.MainModelService.CanDisableWall(_designSection.WallLeft))
                    {
                        ServiceLocator.MainModelService.DisableWall(_designSection.WallLeft);
                    }
                }
                else
                {
                    //Enable Wall
                    if (_designSection.WallLeft.X >= _designSection.WallRight.X)
                    {
                        // This covers a left wall sitting at or to the right of the right wall,
                        // for example left X 6 and right X 4. Its position is reset before it is
                        // enabled. With left X 2 and right X 8, no reset happens.
                        ServiceLocator.MainModelService.ResetWallLeftPosition(_designSection);
                    }
                    ServiceLocator.MainModelService.EnableWall(_designSection.WallLeft);
                }
                //gestione visibilita button Slope Stability su ribbon, visto che i muri possono essere abilitati-disabilitati
                SetAnalysisProblemTypes();
            }
        }

        // ToggleRightWallCommand
        public RelayCommand ToggleRightWallCommand
        {
            get
            {
                return _toggleRightWallCommand
                    ?? (_toggleRightWallCommand = new RelayCommand(
                                          ExecuteToggleRightWallCommand));
            }
        }

        private void ExecuteToggleRightWallCommand()
        {
            if (_designSection != null)
            {
                // There are three cases. An enabled right wall is disabled if CanDisableWall
                // allows it. An existing disabled one is enabled. A missing one is created.
                if (_designSection.WallRight != null && _designSection.WallRight.IsEnabled)
                {
                    if (ServiceLocator.MainModelService.CanDisableWall(_designSection.WallRight))
                    {
                        ServiceLocator.MainModelService.DisableWall(_designSection.WallRight);
                    }
                }
                else if (_designSection.WallRight != null)
                {
                    ServiceLocator.MainModelService.EnableWall(_designSection.WallRight);
                }
                else
                {
                    // When the design section has no right wall at all, AddSecondWall creates one
                    // instead of toggling. The slope stability button state is then recomputed, as
                    // in the other two cases.
                    ServiceLocator.MainModelService.AddSecondWall(_designSection);
                }
                //gestione visibilita button Slope Stability su ribbon
                SetAnalysisProblemTypes();
            }
        }

        // Stage
        // AddStageCommand
        public RelayCommand AddStageCommand
        {
            get
            {
                return _addStageCommand
                    ?? (_addStageCommand = new RelayCommand(
                                          ExecuteAddStageCommand));
            }
        }

        private void ExecuteAddStageCommand()
        {
            // Builds an AddStageAction from the design section that owns the current stage and
            // queues it through CommandManager. The stage list is not changed directly here.
            logger.Debug("ExecuteAddStageCommand");
            //5.8: lo stage non deve essere più passato come parametro al command, ma viene recuperato all'interno
            CommandManager.RegisterActionRequest(new ParatiePlus.Command.AddStageAction(ServiceLocator.ApplicationService.CurrentStage.Parent));
        }

        // InsertStageCommand
        public RelayCommand InsertStageCommand
        {
            get
            {
                return _InsertStageCommand
                    ?? (_InsertStageCommand = new RelayCommand(
                                          ExecuteInsertStageCommand));
            }
        }

        private void ExecuteInsertStageCommand()
        {
            logger.Debug("ExecuteInsertStageCommand");
            //5.8: lo stage non deve essere più passato come parametro al command, ma viene recuperato all'interno
            Stage stage = ServiceLocator.ApplicationService.CurrentStage;
            DesignSection ds = stage.Parent;
            // The new stage goes just after the current one: a current stage at index 2 gives
            // index 3. A stage missing from the list would give IndexOf -1 and so index 0.
            int index = stage.Parent.StageList.IndexOf(stage) + 1;
            //20220331 il name ed il changeNextStagesName vengono valorizzati in AddStageAction.createUnique a seconda dell'index selezionato
            CommandManager.RegisterActionRequest(new ParatiePlus.Command.AddStageAction(ds, index, null, true));
        }

        // RenameStageCommand
        public RelayCommand RenameStageCommand
        {
            get
            {
                return _RenameStageCommand
                    ?? (_RenameStageCommand = new RelayCommand(
                                          ExecuteRenameStageCommand));
            }
        }

        private void ExecuteRenameStageCommand()
        {
            logger.Debug("ExecuteRenameStageCommand");

            Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
            string oldName = currentStage.Name;
            RenameWindow rw = new RenameWindow();
            rw.WindowText = oldName;
            // ShowDialog returns a nullable bool. Only an explicit true continues; false or null
            // ends the command with the name unchanged.
            bool? result = rw.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // CheckStageNameChange decides whether the typed name is acceptable for this
                // stage. When it refuses, the already-in-use error is shown and no action is
                // queued.
                if (ServiceLocator.MainModelService.CheckStageNameChange(currentStage, rw.WindowText))
                {
                    logger.Debug("renaming stageB " + oldName + " to " + rw.WindowText);
                    // The rename is queued as a RenameStageAction rather than assigned to
                    // currentStage.Name, so the change passes through CommandManager like the
                    // other stage edits.
                    CommandManager.RegisterActionRequest(new ParatiePlus.Command.RenameStageAction(currentStage, rw.WindowText));

                }
                else
                {
                    string caption = ParatiePlusLocalization.SystemErrorsRes.StageNameAlreadyInUse_Caption;
                    MessageBox.Show(ParatiePlusLocalization.SystemErrorsRes.StageNameAlreadyInUse_Message, caption,
                                MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        // RenameAllStageCommand
        public RelayCommand RenameAllStageCommand
        {
            get
            {
                return _RenameAllStageCommand
                    ?? (_RenameAllStageCommand = new RelayCommand(
                                          ExecuteRenameAllStageCommand));
            }
        }

        private void ExecuteRenameAllStageCommand()
        {
            logger.Debug("ExecuteRenameAllStageCommand");
            // Queues a RenameAllStageAction for the whole design section of the current stage. No
            // dialog or name check runs here.
            CommandManager.RegisterActionRequest(new ParatiePlus.Command.RenameAllStageAction(ServiceLocator.ApplicationService.CurrentStage.Parent));
        }

        // DeleteStageCommand
        public RelayCommand DeleteStageCommand
        {
            get
            {
                return _DeleteStageCommand
                    ?? (_DeleteStageCommand = new RelayCommand(
                                          ExecuteDeleteStageCommand));
            }
        }

        private void ExecuteDeleteStageCommand()
        {
            logger.Debug("ExecuteDeleteStageCommand");

            Stage stageToDelete = ServiceLocator.ApplicationService.CurrentStage;
            SeismicOptions so = stageToDelete.Parent.SeismicOptions;
            bool updateSeismicWall = true;
            // updateSeismicWall is false only when the design section's seismic options point at
            // the stage being deleted. For example, options with StageId 4 and deleting stage 4
            // pass false to DeleteStageAction.
            if (so.StageId == stageToDelete.Id)
            {
                updateSeismicWall = false;
            }
            CommandManager.RegisterActionRequest(new ParatiePlus.Command.DeleteStageAction(stageToDelete, updateSeismicWall));
        }

        // AddWallElementCommand
        public RelayCommand AddWallElementCommand
        {
            get
            {
                return _addWallElementCommand
                    ?? (_addWallElementCommand = new RelayCommand(
                                          ExecuteAddWallElementCommand));
            }
        }

        private void ExecuteAddWallElementCommand()
        {
            logger.Debug("ExecuteAddWallElementCommand");
            Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
            // SelectCorrectWall is called before any check. Its result is only tested in the
            // second guard below.
            Wall currentWall = SelectCorrectWall(currentStage);

            if (ServiceLocator.WallElementService.GetWallSections().Count > 0)
            {
                if (currentStage != null && currentStage.Parent != null && currentWall != null)
                {
                    CommandManager.RegisterActionRequest(new ParatiePlus.Command.AddWallElementAction(currentWall, currentStage, null));
                }
                else
                {
                    string caption = ParatiePlusLocalization.SystemErrorsRes.Warning;
                    MessageBox.Show(ParatiePlusLocalization.SystemErrorsRes.SelectWall, caption,
                                MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
            {
                string caption = ParatiePlusLocalization.SystemErrorsRes.Warning;
                MessageBox.Show(ParatiePlusLocalization.SystemErrorsRes.NoSectionsAvailable, caption,
                            MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        // AddCombinedWallElementCommand
        public RelayCommand AddCombinedWallElementCommand
        {
            get
            {
                return _addCombinedWallElementCommand
                    ?? (_addCombinedWallElementCommand = new RelayCommand(
                                          ExecuteAddCombinedWallElementCommand));
            }
        }

        private void ExecuteAddCombinedWallElementCommand()
        {
            logger.Debug("ExecuteAddCombinedWallElementCommand");
            Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
            Wall currentWall = SelectCorrectWall(currentStage);

            // Same two-guard order as adding a plain wall element, but the section count comes
            // from the combined wall section service.
            if (ServiceLocator.CombinedWallElementService.GetCombinedWallSections().Count > 0)
            {
                if (currentStage != null && currentStage.Parent != null && currentWall != null)
                {
                    CommandManager.RegisterActionRequest(new ParatiePlus.Command.AddCombinedWallElementAction(currentWall, currentStage, null));
                }
                else
                {
                    string caption = ParatiePlusLocalization.SystemErrorsRes.Warning;
                    MessageBox.Show(ParatiePlusLocalization.SystemErrorsRes.SelectWall, caption,
                                MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
            {
                string caption = ParatiePlusLocalization.SystemErrorsRes.Warning;
                MessageBox.Show(ParatiePlusLocalization.SystemErrorsRes.NoSectionsAvailable, caption,
                            MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        // AddLongitReinfGroupCommand
        public RelayCommand AddLongitReinfGroupCommand
        {
            get
            {
                return _addLongitReinfGroupCommand
                    ?? (_addLongitReinfGroupCommand = new RelayCommand(
                                          ExecuteAddLongitReinfGroupCommand));
            }
        }

        private void ExecuteAddLongitReinfGroupCommand()
        {
            Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
            // The selected element may be a plain or a combined wall element. The checks below
            // decide whether a longitudinal reinforcement group may be added to it.
            BaseWallElement currentWallElement = SelectCorrectWallElement(currentStage);

            // When the version check with argument 20 fails, a combined element is treated as no
            // selection. The command then ends in the SelectWall message.
            if (currentWallElement is CombinedWallElement && !ServiceLocator.ApplicationService.EnableForVersion(20))
            {
                currentWallElement = null;
            }

            if (currentStage != null && currentStage.Parent != null && currentWallElement != null)
            {
                // A sheet pile section, or any section with a steel type other than None, is
                // refused with the steel shape message before the overlap check runs.
                if (currentWallElement.GetSection().SectionType == WallSectionTypeEnum.SHEETPILES ||
                        currentWallElement.GetSection().SteelSectionType != SteelSectionTypeEnum.None)
                {
                    string caption = ParatiePlusLocalization.SystemErrorsRes.Warning;
                    MessageBox.Show(ParatiePlusLocalization.WallSectionsCatalogRes.Message_CannotAddReinfCage_steelShape, caption,
                            MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                bool validated;
                double adist; //distance between concrete i.e. spacing
                double cov;//distance from wall earth side and concrete surface
                double diam;//diameter of concrete
                validated = true;
                // Only combined elements get the overlap check. Any other element reaches the
                // action with validated still true.
                if (currentWallElement is CombinedWallElement)
                {
                    CombinedWallSection cws = currentWallElement.GetSection() as CombinedWallSection;
                    adist = cws.ConcreteSpacing;
                    cov = cws.ConcreteDistance;
                    diam = cws.ConcreteDiameter;
                    // For offset piles, the clearance is the diagonal from cover and half the
                    // spacing. With cover 0.05 and spacing 0.2, cov2 = sqrt(0.0025 + 0.01) ≈
                    // 0.112, which passes for diameter 0.1. Without the offset, cov2 = 0.05 fails
                    // for that diameter.
                    double cov2 = cws.Offsetted ? Math.Sqrt(Math.Pow(cov, 2) + Math.Pow(adist / 2, 2)) : cov;
                    validated = cov2 >= diam;
                }

                if (validated)
                {
                    // Once validated, the reinforcement is added by queuing an
                    // AddLongitudinalReinforcementAction for the element rather than by changing
                    // the section directly.
                    CommandManager.RegisterActionRequest(new ParatiePlus.Command.AddLongitudinalReinforcementAction(currentWallElement));
                }
                else
                {
                    // The overlap message is shown when the computed clearance is smaller than the
                    // diameter. Nothing is queued, and the section stays as it was.
                    MessageBox.Show(ParatiePlusLocalization.WallSectionsCatalogRes.Message_CannotAddReinfCage_overlapping, ParatiePlusLocalization.SystemErrorsRes.Warning,
                            MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
            {
                string caption = ParatiePlusLocalization.SystemErrorsRes.Warning;
                MessageBox.Show(ParatiePlusLocalization.SystemErrorsRes.SelectWall, caption,
                            MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
