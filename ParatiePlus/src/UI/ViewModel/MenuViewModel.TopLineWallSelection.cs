/*
 * Handles menu edits of the top line, the excavation type and clay behaviour, and picks which
 * wall, wall element or geopile a stage operation should act on. Each of the three top line
 * editors shifts one part of TopLineTO up or down and checks the active surface surcharges of the
 * current stage against the moved points. On a conflict it warns and resets the matching text box;
 * otherwise it registers a ModifyTopLinePartTOAction with CommandManager. The excavation type and
 * clay behaviour actions are registered only when the chosen value differs from the stored one.
 * When a stage holds several candidates, the selectors fall back on
 * ServiceLocator.ApplicationService.CurrentSelection. A static helper starts a thread that shows a
 * modal waiting window, and a ManualResetEventSlim makes the caller wait until that window object
 * exists.
 */
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.Analysis;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using ParatiePlusModelChecker;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.RightsManagement;
using System.Threading;
using System.Windows;

namespace ParatiePlus.UI.ViewModel
{
    public partial class MenuViewModel : MvvmlightCompatViewModel
    {

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(MenuViewModel));




        /// <summary>
        /// Moves the whole LEFT part up or down so that its last point lands at newValue. Nothing
        /// happens when TopLineTO, newValue or its Value is null, or when no LEFT part exists. Only
        /// the first LEFT part found is handled, since both outcomes return.
        /// </summary>
        public void ModifyTopLinePartLeft(PhysicalLength newValue)
        {
            if (TopLineTO != null && newValue != null)
            {
                if (newValue.Value != null)
                {
                    foreach (var toppartlinetopo in TopLineTO.TopLinePartTOs)

                    {
                        if (toppartlinetopo.TopLinePartType == TopLinePartTypeEnum.LEFT)
                        {
                            // The last point is the reference, so the part keeps its shape and
                            // every point moves by the same offset. Example: Z values -1, -2 with
                            // newValue = -3 give slope = -2 - (-3) = 1, and subtracting it yields
                            // -2, -3.
                            var tolFinalpartLeft = toppartlinetopo.PointTOs[toppartlinetopo.PointTOs.Count - 1].Z.Value;
                            double slope = (double)tolFinalpartLeft - (double)newValue.Value; //negative slope 

                            foreach (PointXZ point in toppartlinetopo.PointTOs)
                            {
                                point.Z.Value -= slope;
                            }

                            // Only surcharges active in the current stage are checked against the
                            // moved points.
                            List<SurfaceSurcharge> surfaceSurcharges = ServiceLocator.SurfaceSurchargeService.GetAllActiveSurfaceSurchargesByStage(ServiceLocator.ApplicationService.CurrentStage);
                            if (ModelAnalyzer.CheckLoadOnTopLinePart(toppartlinetopo.PointTOs, surfaceSurcharges))
                            {
                                MessageBox.Show(SurchargesPropertyRes.WhenLoweredSurfaceMessagge, SurchargesPropertyRes.Warning, MessageBoxButton.OK, MessageBoxImage.Warning);

                                // On a conflict the text box is reset to the Z of the left part's
                                // wall attached point, and no action is registered.
                                View.toplinepartleftTxt.PhysicalBase = TopLineTO.WallAttachedPointTopLinePartLeft.Z;
                                return;
                            }

                            // The change is committed through CommandManager as a
                            // ModifyTopLinePartTOAction on the moved part.
                            CommandManager.RegisterActionRequest(new ModifyTopLinePartTOAction(toppartlinetopo));
                            return;

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as ModifyTopLinePartLeft, applied to the MIDDLE part and keyed on its last
        /// point. A rejected change resets the centre text box instead.
        /// </summary>
        public void ModifyTopLinePartCenter(PhysicalLength newValue)
        {
            if (TopLineTO != null && newValue != null)
            {
                if (newValue.Value != null)
                {
                    foreach (var toppartlinetopo in TopLineTO.TopLinePartTOs)
                    {

                        if (toppartlinetopo.TopLinePartType == TopLinePartTypeEnum.MIDDLE)
                        {
                            var tolFinalpartLeft = toppartlinetopo.PointTOs[toppartlinetopo.PointTOs.Count - 1].Z.Value;
                            double slope = (double)tolFinalpartLeft - (double)newValue.Value;

                            foreach (PointXZ point in toppartlinetopo.PointTOs)
                            {
                                point.Z.Value -= slope;
                            }

                            List<SurfaceSurcharge> surfaceSurcharges = ServiceLocator.SurfaceSurchargeService.GetAllActiveSurfaceSurchargesByStage(ServiceLocator.ApplicationService.CurrentStage);
                            if (ModelAnalyzer.CheckLoadOnTopLinePart(toppartlinetopo.PointTOs, surfaceSurcharges))
                            {
                                MessageBox.Show(SurchargesPropertyRes.WhenLoweredSurfaceMessagge, SurchargesPropertyRes.Warning, MessageBoxButton.OK, MessageBoxImage.Warning);

                                View.toplinepartcenterTxt.PhysicalBase = TopLineTO.WallAttachedPointTopLinePartCenter.Z;
                                return;
                            }

                            CommandManager.RegisterActionRequest(new ModifyTopLinePartTOAction(toppartlinetopo));
                            return;

                        }
                    }
                }
            }

        }

        /// <summary>
        /// Same steps for the RIGHT part, but the reference is the first point, so newValue sets
        /// the Z of the part's starting point. Example: first Z = 0 and newValue = 1.5 give slope =
        /// -1.5, which raises every point by 1.5.
        /// </summary>
        public void ModifyTopLinePartRight(PhysicalLength newValue)
        {
            if (TopLineTO != null && newValue != null)
            {
                if (newValue.Value != null)
                {
                    foreach (var toppartlinetopo in TopLineTO.TopLinePartTOs)
                    {

                        if (toppartlinetopo.TopLinePartType == TopLinePartTypeEnum.RIGHT)
                        {
                            var tolFinalpartLeft = toppartlinetopo.PointTOs[0].Z.Value;
                            double slope = (double)tolFinalpartLeft - (double)newValue.Value;

                            foreach (PointXZ point in toppartlinetopo.PointTOs)
                            {
                                point.Z.Value -= slope;
                            }

                            List<SurfaceSurcharge> surfaceSurcharges = ServiceLocator.SurfaceSurchargeService.GetAllActiveSurfaceSurchargesByStage(ServiceLocator.ApplicationService.CurrentStage);
                            if (ModelAnalyzer.CheckLoadOnTopLinePart(toppartlinetopo.PointTOs, surfaceSurcharges))
                            {
                                MessageBox.Show(SurchargesPropertyRes.WhenLoweredSurfaceMessagge, SurchargesPropertyRes.Warning, MessageBoxButton.OK, MessageBoxImage.Warning);

                                View.toplinepartrightTxt.PhysicalBase = TopLineTO.WallAttachedPointTopLinePartRight.Z;

                                // Before returning, each active surcharge whose EndX is zero has
                                // both ends moved one metre towards negative X. The metre is
                                // converted from M_KN_S_K into the project's unit system. For
                                // example, in metres StartX -4 and EndX 0 become -5 and -1.
                                foreach (var item in surfaceSurcharges)
                                {
                                    if ((double)item.EndX == 0)
                                    {
                                        var project = ServiceLocator.MainModelService.GetProject();

                                        item.StartX.Value = item.StartX.Value - UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value;
                                        item.EndX.Value = item.EndX.Value - UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value;
                                    }
                                }
                                return;
                            }

                            CommandManager.RegisterActionRequest(new ModifyTopLinePartTOAction(toppartlinetopo));
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// used to whether to show 5 or 7 choices in the left hand menu "Create choices"
        /// </summary>
        private void SetTwoWalls()
        {

            // TwoWalls is left unchanged when DesignSection is null. Otherwise it is true only if
            // both walls exist and both are enabled.
            if (DesignSection != null)
            {
                if (DesignSection.WallLeft == null || DesignSection.WallRight == null)
                {
                    TwoWalls = false;
                }
                else
                {
                    if (DesignSection.WallLeft != null && !DesignSection.WallLeft.IsEnabled)
                    {
                        TwoWalls = false;
                    }
                    else if (DesignSection.WallRight != null && !DesignSection.WallRight.IsEnabled)
                    {
                        TwoWalls = false;
                    }
                    else
                    {
                        TwoWalls = true;
                    }
                }
            }

        }


        private void ModifyExcavationType(ProblemTypeEnum problemType)
        {
            ProblemTypeEnum vecchio = ServiceLocator.MainModelService.GetExcavationType(_designSection);
            // Compares with the excavation type stored for _designSection, so re-selecting the
            // current type registers no action.
            if (vecchio != problemType)
            {
                CommandManager.RegisterActionRequest(new ModifyExcavationTypeAction(_designSection, problemType));
            }
        }


        /// <summary>
        /// Public entry point that forwards to the private ModifyClayBehaviorType.
        /// </summary>
        public void ModifyClayBehaviorTypeP(SoilClayBehaviourEnum clayBehaviorType)
        {
            ModifyClayBehaviorType(clayBehaviorType);
        }

        private void ModifyClayBehaviorType(SoilClayBehaviourEnum clayBehaviorType)
        {
            // The current value is the clay behaviour that SoilAnalyzer reports for the whole of
            // _stage. The action is registered only when the choice differs from it.
            SoilClayBehaviourEnum currentClayBehavior = SoilAnalyzer.GetAllClayBehaviorInStage(_stage);

            if (clayBehaviorType != currentClayBehavior)
            {
                CommandManager.RegisterActionRequest(new ModifyAllClayBehaviorAction(_stage, clayBehaviorType));
            }

        }




        /// <summary>
        /// Ritorna il muro corretto da usarsi in una fase.
        /// E' utile per le situazioni in cui partecipano 2 muri, in cui bisogna fare delle scelte.
        /// </summary>
        /// <returns></returns>
        public static Wall SelectCorrectWall(Stage stage)
        {
            // With one wall in the stage, that wall is returned directly. With two or more, the
            // current selection decides. A selected Wall whose Id matches the first wall gives
            // walls[0], and any other selected Wall gives walls[1], so entries past the second are
            // never returned. No walls, a null list, or a selection that is not a Wall all give
            // null.
            Wall wall;
            List<Wall> walls = ServiceLocator.MainModelService.GetAllWallsByStage(stage);
            if (walls != null && walls.Count > 0)
            {
                if (walls.Count == 1)
                {
                    wall = walls[0];
                }
                else
                {
                    if (ServiceLocator.ApplicationService.CurrentSelection != null && ServiceLocator.ApplicationService.CurrentSelection.ModelObject is Wall)
                    {
                        if (ServiceLocator.ApplicationService.CurrentSelection.ModelObject.Id == walls[0].Id)
                        {
                            wall = walls[0];
                        }
                        else
                        {
                            wall = walls[1];
                        }

                    }
                    else
                    {
                        wall = null;
                    }
                }
            }
            else
            {
                wall = null;
            }
            return wall;
        }


        /// <summary>
        /// Ritorna la WallElement / le WallElement corretta da usarsi in una fase.
        /// </summary>
        /// <returns></returns>
        public static BaseWallElement SelectCorrectWallElement(Stage stage)
        {
            BaseWallElement wallElement = null;
            List<WallElement> wallElements = ServiceLocator.WallElementService.GetAllWallElementsByStage(stage);
            List<CombinedWallElement> combinedWallElements = ServiceLocator.CombinedWallElementService.GetAllCombinedWallElementsByStage(stage);

            // A single WallElement is taken directly only when the combined list is null, not
            // merely empty. Likewise, a single CombinedWallElement is taken only when the
            // WallElement list is null. Every other mix is resolved from the current selection.
            if (wallElements != null && wallElements.Count == 1 && combinedWallElements == null)
            {
                wallElement = wallElements[0];
            }
            else if (wallElements == null && combinedWallElements != null && combinedWallElements.Count == 1)
            {
                wallElement = combinedWallElements[0];
            }
            else
            {
                if (ServiceLocator.ApplicationService.CurrentSelection != null)
                {
                    if (ServiceLocator.ApplicationService.CurrentSelection.ModelObject is WallElement)
                    {
                        // Returns the element whose Id equals the selected object's Id. If none
                        // matches, the result stays null; with duplicate Ids the last match wins.
                        foreach (WallElement we in wallElements)
                        {
                            if (we.Id == ServiceLocator.ApplicationService.CurrentSelection.ModelObject.Id)
                            {
                                wallElement = we;
                            }
                        }
                    }
                    else if (ServiceLocator.ApplicationService.CurrentSelection.ModelObject is CombinedWallElement)
                    {
                        // Same Id lookup, over the combined elements.
                        foreach (CombinedWallElement cwe in combinedWallElements)
                        {
                            if (cwe.Id == ServiceLocator.ApplicationService.CurrentSelection.ModelObject.Id)
                            {
                                wallElement = cwe;
                            }
                        }

                    }

                }
            }
            return wallElement;
        }

        /// <summary>
        /// Unlike the wall selectors, this never picks a geopile automatically, even when the stage
        /// has just one. The result is non-null only when the current selection is a Geopile whose
        /// Id is in the stage's list.
        /// </summary>
        public static Geopile SelectCorrectGeopileElement(Stage stage)
        {
            Geopile geopile = null;
            List<Geopile> geopiles = ServiceLocator.GeopileService.GetAllGeopilesByStage(stage);

            if (geopiles != null && geopiles.Count > 0)
            {

                if (ServiceLocator.ApplicationService.CurrentSelection != null)
                {
                    if (ServiceLocator.ApplicationService.CurrentSelection.ModelObject is Geopile)
                    {
                        foreach (Geopile gp in geopiles)
                        {
                            if (gp.Id == ServiceLocator.ApplicationService.CurrentSelection.ModelObject.Id)
                            {
                                geopile = gp;
                            }
                        }
                    }
                }
            }
            return geopile;
        }

        private static void NewWaitingWindow()
        {
            logger.Debug("NewWaitingWindow");

            //create a new thread
            newWindowThread = new Thread(ThreadStartingPoint);

            // WPF windows need a single-threaded apartment. The background flag keeps this thread
            // from holding the process open.
            newWindowThread.SetApartmentState(ApartmentState.STA);
            newWindowThread.IsBackground = true;
            // Reset comes before Start so that a signal left from an earlier call cannot release
            // the Wait below before the new window exists. Wait then blocks the caller until
            // ThreadStartingPoint has created modalMessageView.
            modalMessageViewCreated.Reset();
            newWindowThread.Start();
            modalMessageViewCreated.Wait();
        }

        /// <summary>
        /// Signalled by ThreadStartingPoint once the waiting window object has been created.
        /// NewWaitingWindow resets it before each new thread starts.
        /// </summary>
        private static readonly ManualResetEventSlim modalMessageViewCreated = new ManualResetEventSlim(false);

        private static void ThreadStartingPoint()
        {
            logger.Debug("NewWaitingWindow");
            modalMessageView = new ParatiePlus.UI.View.ModalMessageView();
            modalMessageView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // The signal is sent before ShowDialog, because ShowDialog blocks this thread until
            // the dialog closes.
            modalMessageViewCreated.Set();
            modalMessageView.ShowDialog();
            // After the dialog closes, Dispatcher.Run keeps this thread processing its dispatcher
            // queue until that dispatcher is shut down.
            System.Windows.Threading.Dispatcher.Run();
        }

        internal bool ClayBehaviorComboSelectionChangeValid(SoilClayBehaviourEnum selectedItem)
        {
            // DRAINED is refused when the current design section's analysis is limited to total
            // stress paths. Every other choice is accepted, and so is DRAINED when that flag is
            // off.
            if (selectedItem == SoilClayBehaviourEnum.DRAINED && ServiceLocator.MainModelService.GetCurrentDesignSection().AnalysisProperty.TotalStressPathOnly)
            {
                return false;
            }

            return true;
          
        }
    }
}
