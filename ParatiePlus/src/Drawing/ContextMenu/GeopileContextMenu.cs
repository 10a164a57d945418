/*
 * Builds the right-click menu for a geopile drawing and runs the actions it offers. The
 * constructor creates eight menu items, binds each to a lazily created RelayCommand, and attaches
 * them either to the shape passed in or to the figure's first shape. Each command reads
 * Figure.ModelObject, casts it to Geopile or GeopileTO, and hands the work to ServiceLocator
 * services or to CommandManager as an action request. Enable and disable both go through
 * SetActiveFlag. It edits the stage-dependent data of the geopile, and of any attached tieback,
 * from the current stage onward.
 */
using QuaveVia;
using CommunityToolkit.Mvvm.Input;
using log4net;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Properties;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.ContextMenu
{
    /// <summary>
    /// Contextmenu
    /// </summary>
    public class GeopileContextMenu
    {
        #region variable declaration
        /// <summary>
        /// Backing fields for the command properties below. Each stays null until its property is
        /// first read, then holds the one RelayCommand that the menu item is bound to.
        /// </summary>
        private RelayCommand _removeCommand;
        private RelayCommand _cloneCommand;
        private RelayCommand _addDetailsCommand;
        private RelayCommand _pushIntoSoilCommand;
        private RelayCommand _issueGeoPileDataAlongDepthCommand;
        private RelayCommand _disableCommand;
        private RelayCommand _enableCommand;
        private RelayCommand _addTieBackCommand;

        /// <summary>
        /// Represent the figure that has calls context menu
        /// </summary>
        public GeopileFigure Figure { get; set; }

        #endregion variable declaration



        #region constructor

        /// <summary>
        /// Initialize a new contextmenu
        /// </summary>
        public GeopileContextMenu(GeopileFigure figure) : this(figure, null)
        {
        }

        /// <summary>
        /// Initialize a new contextmenu
        /// </summary>
        public GeopileContextMenu(GeopileFigure figure, Shape shape)
        {

            Figure = figure;
            // Reading each command property here creates and caches its RelayCommand. Items are
            // added later in the order they are built, so that order is the order shown in the
            // menu.
            MenuItem pushIntoSoilMenuItem = new MenuItem();
            pushIntoSoilMenuItem.Command = PushIntoSoilCommand;
            pushIntoSoilMenuItem.Header = GeopilePropertyRes.PushIntoSoil;

            MenuItem showResultsMenuItem = new MenuItem();
            showResultsMenuItem.Command = IssueGeoPileDataAlongDepthCommand;
            showResultsMenuItem.Header = GlobalRes.ShowResults;

            MenuItem addDetailsMenuItem = new MenuItem();
            addDetailsMenuItem.Command = AddDetailsCommand;
            addDetailsMenuItem.Header = GlobalRes.AddDetailsCommand;

            MenuItem removeMenuItem = new MenuItem();
            removeMenuItem.Command = RemoveCommand;
            removeMenuItem.Header = GlobalRes.RemoveCommand;

            MenuItem cloneMenuItem = new MenuItem();
            cloneMenuItem.Command = CloneCommand;
            cloneMenuItem.Header = GlobalRes.Copy;

            MenuItem disableMenuItem = new MenuItem();
            disableMenuItem.Command = DisableCommand;
            disableMenuItem.Header = GlobalRes.DisableNextStages;

            MenuItem enableMenuItem = new MenuItem();
            enableMenuItem.Command = EnableCommand;
            enableMenuItem.Header = GlobalRes.EnableNextStages;

            MenuItem addTieBackMenuItem = new MenuItem();
            addTieBackMenuItem.Command = AddTieBackCommand;
            addTieBackMenuItem.Header = GlobalRes.ButtonAdd + " " + GlobalRes.TiebackElement;
            // With no shape given, the menu goes on ShapeList[0], so the figure must already hold
            // at least one shape. A new ContextMenu replaces any menu the target shape had before.
            if (shape == null)
            {
                Figure.ShapeList[0].ContextMenu = new System.Windows.Controls.ContextMenu();
                Figure.ShapeList[0].ContextMenu.Items.Add(pushIntoSoilMenuItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(showResultsMenuItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(addDetailsMenuItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(removeMenuItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(cloneMenuItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(disableMenuItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(enableMenuItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(addTieBackMenuItem);
            }
            else
            {
                shape.ContextMenu = new System.Windows.Controls.ContextMenu();
                shape.ContextMenu.Items.Add(pushIntoSoilMenuItem);
                shape.ContextMenu.Items.Add(showResultsMenuItem);
                shape.ContextMenu.Items.Add(addDetailsMenuItem);
                shape.ContextMenu.Items.Add(removeMenuItem);
                shape.ContextMenu.Items.Add(cloneMenuItem);
                shape.ContextMenu.Items.Add(disableMenuItem);
                shape.ContextMenu.Items.Add(enableMenuItem);
                shape.ContextMenu.Items.Add(addTieBackMenuItem);
            }
        }

        #endregion constructor



        #region destructor

        ~GeopileContextMenu()
        {

        }

        #endregion destructor



        #region commands
        /// <summary>
        /// Created on first access and reused afterwards; the same pattern applies to every command
        /// property in this class.
        /// </summary>
        public RelayCommand RemoveCommand => _removeCommand ?? (_removeCommand =
            new RelayCommand(ExecuteRemoveCommand));

        /// <summary>
        /// Execute remove
        /// </summary>
        private void ExecuteRemoveCommand()
        {
            // The delete runs only when the model object really is a Geopile and the user answers
            // Yes. A transfer object or a No answer leaves the model unchanged.
            Geopile geopile = Figure.ModelObject as Geopile;
            if (geopile != null && MessageBox.Show(GlobalRes.MessageBox_DeleteElement, GlobalRes.MessageBox_Warning,
                    MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
            {
                // The delete is queued as an action through CommandManager, and the tieback
                // service is then told to detach this geopile.
                CommandManager.RegisterActionRequest(new DeleteBaseStructuralElementAction(geopile));
                ServiceLocator.TieBackService.DetachGeopile(geopile);
            }
        }

        public RelayCommand CloneCommand => _cloneCommand ?? (_cloneCommand =
            new RelayCommand(ExecuteCloneCommand));

        /// <summary>
        /// Execute clone
        /// </summary>
        private void ExecuteCloneCommand()
        {
            Geopile geopile = Figure.ModelObject as Geopile;
            if (geopile != null)
            {
                // The new geopile is added to the stage that is current at click time, with the
                // clicked geopile as its source, not to any stage the source belongs to.
                CommandManager.RegisterActionRequest(new AddGeopileAction(ServiceLocator.ApplicationService.CurrentStage, geopile));
            }
        }

        /// <summary>
        /// RelayCommand Geopile Add Details
        /// </summary>
        public RelayCommand AddDetailsCommand => _addDetailsCommand ?? (_addDetailsCommand =
            new RelayCommand(ExecuteAddDetailsCommand));

        /// <summary>
        /// Execute add details
        /// </summary>
        private void ExecuteAddDetailsCommand()
        {
            // Details can only be added to a real Geopile, so a GeopileTO shown in the figure gets
            // a warning and the method stops.
            if (Figure.ModelObject is GeopileTO)
            {
                System.Windows.MessageBox.Show(GlobalRes.AddDetailsWarning, "Add detail", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }


            // The geopile is passed with true as the second argument of the service call.
            ServiceLocator.GeopileService.AddDetails(Figure.ModelObject as Geopile, true);
        }

        /// <summary>
        /// RelayCommand Geopile Push In Soil
        /// </summary>
        public RelayCommand PushIntoSoilCommand => _pushIntoSoilCommand ?? (_pushIntoSoilCommand =
            new RelayCommand(ExecutePushIntoSoilCommand));

        /// <summary>
        /// Execute RelayCommand PushIntoSoil
        /// </summary>
        private void ExecutePushIntoSoilCommand()
        {
            // The cast yields null when the model object is not a Geopile, and the service
            // receives that null as it is.
            ServiceLocator.GeopileService.PushIntoSoil(Figure.ModelObject as Geopile);
        }

        /// <summary>
        /// RelayCommand Geopile Issue GeoPile Data Along Depth
        /// </summary>
        public RelayCommand IssueGeoPileDataAlongDepthCommand => _issueGeoPileDataAlongDepthCommand ?? (_issueGeoPileDataAlongDepthCommand =
            new RelayCommand(ExecuteIssueGeoPileDataAlongDepthCommand));

        /// <summary>
        /// Execute RelayCommand IssueGeoPileDataAlongDepth
        /// </summary>
        private void ExecuteIssueGeoPileDataAlongDepthCommand()
        {
            // The design section is the parent of the current stage, and is null when no stage is
            // current.
            DesignSection design_section = ServiceLocator.ApplicationService.CurrentStage == null ? null : ServiceLocator.ApplicationService.CurrentStage.Parent;

            Geopile geopile = Figure.ModelObject as Geopile;
            // Top and bottom elevations are unwrapped twice (Value.Value) to get plain doubles.
            double U = geopile.TopElevation.Value.Value;
            double L = geopile.BottomElevation.Value.Value;
            List<PointXZ> isocurve_0 = new List<PointXZ>();
            // Seepage output for the current stage is fetched and passed, with the zero isocurve,
            // to the beta computation below.
            seep.Output output = ServiceLocator.FiltrationService.GetSeepOutput(ServiceLocator.ApplicationService.CurrentStage);
            if (isocurve_0.Count == 0)
                isocurve_0 = ServiceLocator.SlopeStabilityService.getIsocurve0(ServiceLocator.ApplicationService.CurrentStage);
            // Computes active and passive beta at the geopile's X between its bottom and top
            // elevations, using the project, design section, design assumption and current stage.
            Geopile_utils.GetActiveAndPassiveBetaForGivenX(ServiceLocator.MainModelService.GetProject(), design_section, ServiceLocator.ApplicationService.CurrentDesignAssumption, ServiceLocator.ApplicationService.CurrentStage, output, isocurve_0, geopile.X, geopile.BottomElevation, geopile.TopElevation);
            List<SlopeStabilityResults> results = new List<SlopeStabilityResults>();
            // The list created on the line above is replaced by the service result, which may be
            // null or empty when no slope stability results exist.
            results = ServiceLocator.SlopeStabilityService.GetResults(ServiceLocator.ApplicationService.CurrentStage, ServiceLocator.ApplicationService.CurrentDesignAssumption);


            // test records whether a result for this geopile was found and shown. It drives the
            // warning at the end of the method.
            bool test = false;
            Geopile gg = Figure.ModelObject as Geopile;
            if (results != null && results.Count > 0)
            {
                // When the stage has any results, the pile forces are read from the current
                // factor-of-safety result.
                SlopeStabilityResults stability = ServiceLocator.SlopeStabilityService.GetCurrentFS();
                if (stability.GeopileForces.Count > 0)
                {
                    foreach (GeopileResults resW in stability.GeopileForces)
                    {
                        // Geopiles are matched by Id, not by reference. The first match opens its
                        // view, and the loop stops.
                        if (resW.Geopile.Id == gg.Id)
                        {
                            test = true;
                            // The view gets this pile's forces together with the safety factor
                            // value, DIR and the passive-element alpha of that result, and
                            // ShowDialog blocks until it closes.
                            GeopileResultsView flagW = new GeopileResultsView(resW, stability.FS.Value.Value, stability.DIR, stability.Alfa_geo_passive_elements);
                            flagW.ShowDialog();
                            break;
                        }

                    }
                }
            }

            // Reached both when no stability results exist and when none of the results belongs to
            // this geopile.
            if (!test)
            {
                MessageBox.Show("NO RESULTS FOR GEOPILE <" + gg.Name + ">", "GEOPILE", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// RelayCommand Disable in next stages
        /// </summary>
        public RelayCommand DisableCommand => _disableCommand ?? (_disableCommand =
            new RelayCommand(ExecuteDisableCommand));

        /// <summary>
        /// Execute RelayCommand Disable in next stages
        /// </summary>
        private void ExecuteDisableCommand()
        {
            // false switches the geopile off in the current stage and in each later stage.
            SetActiveFlag(false);

        }

        /// <summary>
        /// RelayCommand Enable in next stages
        /// </summary>
        public RelayCommand EnableCommand => _enableCommand ?? (_enableCommand =
            new RelayCommand(ExecuteEnableCommand));

        /// <summary>
        /// Execute RelayCommand Enable in next stages
        /// </summary>
        private void ExecuteEnableCommand()
        {
            SetActiveFlag(true);
        }

        /// <summary>
        /// RelayCommand Add TieBack
        /// </summary>
        public RelayCommand AddTieBackCommand => _addTieBackCommand ?? (_addTieBackCommand =
            new RelayCommand(ExecuteAddTieBackCommand));

        /// <summary>
        /// Activates the mode to add a tieback to this geopile
        /// </summary>
        private void ExecuteAddTieBackCommand()
        {
            // A tieback is requested only for a real Geopile, and only when none is attached yet.
            Geopile geopile = Figure.ModelObject as Geopile;
            if (geopile != null)
            {
                TieBack tieback = ServiceLocator.GeopileService.GetAttachedTieBack(geopile);

                if (tieback == null)
                {
                    Stage activeStage = ServiceLocator.ApplicationService.CurrentStage;
                    // The action is queued for the stage current at click time, and a message then
                    // names the geopile it is added to.
                    CommandManager.RegisterActionRequest(new AddTieBackAction(null, activeStage, Figure.ModelObject as Geopile, null));
                    System.Windows.MessageBox.Show("ADD TO " + geopile.Name, "GEOPILE", MessageBoxButton.OK);
                }
                else
                {
                    // A geopile has at most one tieback through this menu, so a second request
                    // only shows a warning.
                    System.Windows.MessageBox.Show("Another Tieback already attached", ParatiePlusLocalization.GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }
        #endregion COMMANDS


        /// <summary>
        /// Sets the Active flag of the geopile's stage-dependent data to status for the current
        /// stage and every stage after it in the current design section. Any attached tieback then
        /// gets the same flag, and both changes are queued as modify actions.
        /// </summary>
        private void SetActiveFlag(bool status)
        {

            // A GeopileTO model object is used directly; otherwise a transfer object is built from
            // the Geopile. If neither cast succeeds, to stays null and nothing changes.
            GeopileTO to = Figure.ModelObject as GeopileTO;
            if (to == null)
            {
                to = GeopileTO.CreateTO(Figure.ModelObject as Geopile);
            }

            if (to != null)
            {

                Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
                DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();

                StageGeopileDependentDataTO sdTO = StageGeopileDependentDataTO.CreateTO(to);
                GeopileStageDependentData sdata = null;

                // The loop starts at the current stage's index, so earlier stages keep their flag.
                // For example, with four stages and the second one current, stages two to four are
                // changed.
                for (int i = designSection.StageList.IndexOf(currentStage); i < designSection.StageList.Count; i++)
                {
                    // Stages without an entry in the dictionary are skipped.
                    if (sdTO.Data.TryGetValue(designSection.StageList[i], out sdata))
                    {
                        sdata.Active = status;
                    }
                }
                // The edited stage data goes through CommandManager together with the transfer
                // object, not straight into the model.
                CommandManager.RegisterActionRequest(new ModifyGeopileTOAction(to, sdTO));

                // The tieback lookup uses the transfer object. The tieback's flags are set only
                // after the geopile's change has been queued.
                TieBack tb = ServiceLocator.GeopileService.GetAttachedTieBack(to);
                if (tb != null)
                {

                    TieBackTO tbTO = TieBackTO.CreateTO(tb);
                    StageTieBackDependentDataTO tbsdTO = StageTieBackDependentDataTO.CreateTO(tbTO);

                    TieBackStageDependentData tbsdata = null;
                    // Same range as the geopile loop: from the current stage to the last stage of
                    // the design section.
                    for (int i = designSection.StageList.IndexOf(currentStage); i < designSection.StageList.Count; i++)
                    {
                        if (tbsdTO.Data.TryGetValue(designSection.StageList[i], out tbsdata))
                        {
                            // The tieback takes the geopile's current-stage flag, which the loop
                            // above has just set to status. This requires the geopile data to hold
                            // an entry for the current stage.
                            tbsdata.Active = sdTO.Data[currentStage].Active;
                        }
                    }
                    // Queued after the geopile change, so the tieback modification is a separate
                    // action request.
                    CommandManager.RegisterActionRequest(new ModifyTieBackTOAction(tbTO, tbsdTO));
                }
            }
        }

    }
}
