using ParatiePlus.Command;
using ParatiePlus.Event;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.Settings;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.Drawing.ViewModel
{
    public partial class StageViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Setting changes redraw only the current stage, and only on MODIFY.
        /// </summary>
        private void SettingEventHandler(object recipient, Event<Setting> e)
        {
            //First check if the current stage is this viewModel's stage.
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage) && e.Type == EventType.MODIFY)
            {
                logger.Debug("EVENT RCV - Setting - MODIFY");
                // A setting can be modified while no project is open. The redraw is skipped in
                // that case, because there is no model to draw.
                if (ServiceLocator.MainModelService.GetProject() != null)//this time it's all right, a project has been opened
                    InitView(false);
            }
        }

        /// <summary>
        /// This handler has no recipient parameter, unlike the others. It redraws on MODIFY only;
        /// ADD and DELETE of stratigraphy are ignored.
        /// </summary>
        private void StratigraphyEventHandler(Event<List<Stratigraphy>> e)
        {
            // The current stage is logged before the check, so a skipped redraw can be traced to a
            // stage mismatch.
            logger.Debug(">>>>>>>>>>>>>>>>>>> ServiceLocator.ApplicationService.CurrentStage: " + ServiceLocator.ApplicationService.CurrentStage);
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage) && e.Type == EventType.MODIFY)
            {
                logger.Debug("EVENT RCV - List<Stratigraphy> - MODIFY");
                //Stratigraphy can be modified indirectly by changing soil so I have to check if my stage is the current
                InitView(false);
            }
        }

        /// <summary>
        /// Only MODIFY of the soil list redraws. Adding or deleting soils does not trigger a redraw
        /// here.
        /// </summary>
        private void SoilEventHandler(object reciepient, Event<List<Soil>> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage) && e.Type == EventType.MODIFY)
            {
                logger.Debug("EVENT RCV - List<Soil> - MODIFY");
                InitView(false);
            }
        }

        /// <summary>
        /// Add, modify and delete of a wall element all redraw the current stage. The log text says
        /// MODIFY for all three.
        /// </summary>
        private void WallElementHandler(object recipient, Event<WallElement> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                switch (e.Type)
                {
                    case EventType.ADD:
                    case EventType.MODIFY:
                    case EventType.DELETE:
                        {
                            // The message reads MODIFY even for ADD and DELETE.
                            logger.Debug("EVENT RCV - WallElement - MODIFY");
                            InitView(false);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// This handles combined wall element changes for the current stage only. Each of add,
        /// modify and delete may switch off ZDofActive before the redraw.
        /// </summary>
        private void CombinedWallElementHandler(object recipient, Event<CombinedWallElement> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                switch (e.Type)
                {
                    case EventType.ADD:
                    case EventType.MODIFY:
                    case EventType.DELETE:
                        {
                            // The message reads MODIFY even for ADD and DELETE.
                            logger.Debug("EVENT RCV - CombinedWallElement - MODIFY");
                            // Combined wall elements and the ZDofActive option are kept exclusive:
                            // while the design section has at least one combined wall element,
                            // ZDofActive is forced off before the redraw, so the drawing reflects
                            // the changed option. This step only ever turns the option off; when
                            // the count drops to zero, the handler leaves the option as it is.
                            DesignSection designSection = _stage.Parent;
                            // The count is taken after the add, modify or delete has been applied.
                            // So deleting the last combined element gives 0, and the option is
                            // left untouched.
                            if (ServiceLocator.CombinedWallElementService.GetAllCombinedWallElementsByDesignSection(designSection).Count > 0)
                                designSection.AnalysisProperty.ZDofActive = false;
                            InitView(false);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Only ADD and MODIFY of a wall redraw. A DELETE event falls through the switch without a
        /// redraw.
        /// </summary>
        private void WallHandler(object recipient, Event<Wall> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                switch (e.Type)
                {
                    case EventType.ADD:
                        {
                            logger.Debug("EVENT RCV - Wall - ADD");
                            InitView(false);
                            break;
                        }
                    case EventType.MODIFY:
                        {
                            logger.Debug("EVENT RCV - Wall - MODIFY");
                            InitView(false);
                            break;
                        }
                }
            }
        }


        /// <summary>
        /// Shear reinforcement redraws the current stage on add, modify and delete alike. The cases
        /// differ only in the log text.
        /// </summary>
        private void ShearReinforcementHandler(object recipient, Event<ShearReinforcement> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                switch (e.Type)
                {
                    case EventType.ADD:
                        {
                            logger.Debug("EVENT RCV - ShearReinforcement - ADD");
                            InitView(false);
                            break;
                        }
                    case EventType.MODIFY:
                        {
                            logger.Debug("EVENT RCV - ShearReinforcement - MODIFY");
                            InitView(false);
                            break;
                        }
                    case EventType.DELETE:
                        {
                            logger.Debug("EVENT RCV - ShearReinforcement - DELETE");
                            InitView(false);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Rebar redraws only on ADD and DELETE. A MODIFY event is ignored.
        /// </summary>
        private void RebarHandler(object recipient, Event<Rebar> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                switch (e.Type)
                {
                    case EventType.ADD:
                        {
                            logger.Debug("EVENT RCV - Rebar - ADD");
                            InitView(false);
                            break;
                        }
                    case EventType.DELETE:
                        {
                            logger.Debug("EVENT RCV - Rebar - DELETE");
                            InitView(false);
                            break;
                        }
                }
            }
        }
        
        /// <summary>
        /// Longitudinal reinforcement redraws on add, modify and delete. The cases differ only in
        /// the log text.
        /// </summary>
        private void LongitudinalReinforcementHandler(object recipient, Event<LongitudinalReinforcement> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                switch (e.Type)
                {
                    case EventType.ADD:
                        {
                            logger.Debug("EVENT RCV - LongitudinalReinforcement - ADD");
                            InitView(false);
                            break;
                        }
                    case EventType.MODIFY:
                        {
                            logger.Debug("EVENT RCV - LongitudinalReinforcement - MODIFY");
                            InitView(false);
                            break;
                        }
                    case EventType.DELETE:
                        {
                            logger.Debug("EVENT RCV - LongitudinalReinforcement - DELETE");
                            InitView(false);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Water changes go through UpdateAfterWaterOperation instead of InitView, and only on
        /// MODIFY.
        /// </summary>
        private void WaterHandler(object recipient, Event<Water> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage) && e.Type == EventType.MODIFY)
            {
                logger.Debug("EVENT RCV - Water - MODIFY");
                // This follows the same update path as well point changes.
                UpdateAfterWaterOperation();
            }
        }
        
        /// <summary>
        /// Every well point change, whether add, modify or delete, goes through the water update
        /// path instead of a plain redraw.
        /// </summary>
        private void WellPointHandler(object recipient, Event<WellPoint> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                switch (e.Type)
                {   
                    case EventType.MODIFY:
                        {
                            logger.Debug("EVENT RCV - WellPoint - MODIFY");
                            UpdateAfterWaterOperation();
                            break;
                        }
                    case EventType.ADD:
                        {
                            logger.Debug("EVENT RCV - WellPoint - ADD");
                            UpdateAfterWaterOperation();
                            break;
                        }
                    case EventType.DELETE:
                        {
                            logger.Debug("EVENT RCV - WellPoint - DELETE");
                            UpdateAfterWaterOperation();
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Viewport changes redraw the current stage on add, modify and delete. The cases differ
        /// only in the log text.
        /// </summary>
        private void ViewPortHandler(object recipient, Event<ViewPort> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                switch (e.Type)
                {
                    case EventType.MODIFY:
                        {
                            logger.Debug("EVENT RCV - ViewPort - MODIFY");
                            InitView(false);
                            break;
                        }
                    case EventType.ADD:
                        {
                            logger.Debug("EVENT RCV - ViewPort - ADD");
                            InitView(false);
                            break;
                        }
                    case EventType.DELETE:
                        {
                            logger.Debug("EVENT RCV - ViewPort - DELETE");
                            InitView(false);
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// Measure changes redraw the current stage on add, modify and delete. The cases differ
        /// only in the log text.
        /// </summary>
        private void MeasureHandler(object recipient, Event<Measure> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                switch (e.Type)
                {
                    case EventType.MODIFY:
                        {
                            logger.Debug("EVENT RCV - Measure - MODIFY");
                            InitView(false);
                            break;
                        }
                    case EventType.ADD:
                        {
                            logger.Debug("EVENT RCV - Measure - ADD");
                            InitView(false);
                            break;
                        }
                    case EventType.DELETE:
                        {
                            logger.Debug("EVENT RCV - Measure - DELETE");
                            InitView(false);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Leader changes redraw the current stage on add, modify and delete. The cases differ only
        /// in the log text.
        /// </summary>
        private void LeaderHandler(object recipient, Event<Leader> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                switch (e.Type)
                {
                    case EventType.MODIFY:
                        {
                            logger.Debug("EVENT RCV - Leader - MODIFY");
                            InitView(false);
                            break;
                        }
                    case EventType.ADD:
                        {
                            logger.Debug("EVENT RCV - Leader - ADD");
                            InitView(false);
                            break;
                        }
                    case EventType.DELETE:
                        {
                            logger.Debug("EVENT RCV - Leader - DELETE");
                            InitView(false);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Surcharge changes use UpdateAfterSurchargeOperation instead of InitView, for all three
        /// event types.
        /// </summary>
        private void SurchargesHandler(object recipient, Event<Surcharges> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                switch (e.Type)
                {
                    case EventType.ADD:
                        {
                            logger.Debug("EVENT RCV - Surcharges - ADD");
                            UpdateAfterSurchargeOperation();
                            break;
                        }
                    
                    case EventType.MODIFY:
                        {
                            logger.Debug("EVENT RCV - Surcharges - MODIFY");
                            UpdateAfterSurchargeOperation();
                            break;
                        }
                    case EventType.DELETE:
                        {
                            logger.Debug("EVENT RCV - Surcharges - DELETE");
                            UpdateAfterSurchargeOperation();
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// A water line part is only modified, never added or deleted here. Its changes use their
        /// own update path.
        /// </summary>
        private void WaterLinePartHandler(object recipient, Event<WaterLinePart> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage) && e.Type == EventType.MODIFY)
            {
                logger.Debug("EVENT RCV - WaterLinePart - MODIFY");
                UpdateAfterWaterLineModification();
            }
        }
        
        /// <summary>
        /// A top line part is handled on MODIFY only, through its own update path instead of
        /// InitView.
        /// </summary>
        private void TopLinePartHandler(object recipient, Event<TopLinePart> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage) && e.Type == EventType.MODIFY)
            {
                logger.Debug("EVENT RCV - TopLinePart - MODIFY");
                UpdateAfterTopLineModification();
            }
        }

        /// <summary>
        /// Tieback add, modify and delete all lead to the same redraw of the current stage.
        /// </summary>
        private void TieBackHandler(object recipient, Event<TieBack> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                switch (e.Type)
                {
                    case EventType.MODIFY:
                    case EventType.ADD:
                    case EventType.DELETE:
                        {
                            logger.Debug("EVENT RCV - TieBack - MODIFY ADD or DELETE");
                            InitView(false);
                            break;
                        }

                }
            }
        }

        /// <summary>
        /// Geogrid add, modify and delete all lead to the same redraw of the current stage.
        /// </summary>
        private void GeogridHandler(object recipient, Event<Geogrid> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                switch (e.Type)
                {
                    case EventType.MODIFY:
                    case EventType.ADD:
                    case EventType.DELETE:
                        {
                            logger.Debug("EVENT RCV - Geogrid - MODIFY ADD or DELETE");
                            InitView(false);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Geopile add, modify and delete all lead to the same redraw of the current stage.
        /// </summary>
        private void GeopileHandler(object recipient, Event<Geopile> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                switch (e.Type)
                {
                    case EventType.MODIFY:
                    case EventType.ADD:
                    case EventType.DELETE:
                        {
                            logger.Debug("EVENT RCV - Geopile - MODIFY ADD or DELETE");
                            InitView(false);
                            break;
                        }

                }
            }
        }

        /// <summary>
        /// Strut add, modify and delete all lead to the same redraw of the current stage.
        /// </summary>
        private void StrutHandler(object recipient, Event<Strut> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                switch (e.Type)
                {
                    case EventType.MODIFY:
                    case EventType.ADD:
                    case EventType.DELETE:
                        {
                            logger.Debug("EVENT RCV - Strut - MODIFY ADD or DELETE");
                            InitView(false);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Slab add, modify and delete all lead to the same redraw of the current stage.
        /// </summary>
        private void SlabHandler(object recipient, Event<Slab> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                switch (e.Type)
                {
                    case EventType.MODIFY:
                    case EventType.ADD:
                    case EventType.DELETE:
                        {
                            logger.Debug("EVENT RCV - Slab - MODIFY ADD or DELETE");
                            InitView(false);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Waler add, modify and delete all lead to the same redraw of the current stage.
        /// </summary>
        private void WalerHandler(object recipient, Event<Waler> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                switch (e.Type)
                {
                    case EventType.ADD:
                    case EventType.MODIFY:
                    case EventType.DELETE:
                        {
                            logger.Debug("EVENT RCV - Waler - ADD, MODIFY or DELETE");
                            InitView(false);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// This handler has no current-stage check, so a change to the waler section list redraws
        /// every stage view model, not just the current one.
        /// </summary>
        private void WalerSectionListHandler(object recipient, Event<List<WalerSection>> e)
        {
            switch (e.Type)
            {
                case EventType.ADD:
                case EventType.MODIFY:
                case EventType.DELETE:
                    {
                        logger.Debug("EVENT RCV - WalerSection - ADD, MODIFY or DELETE");
                        InitView(false);
                        break;
                    }
            }
        }

        /// <summary>
        /// Unlike the list handler above, a single waler section change redraws only the current
        /// stage.
        /// </summary>
        private void WalerSectionHandler(object recipient, Event<WalerSection> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                switch (e.Type)
                {
                    case EventType.ADD:
                    case EventType.MODIFY:
                    case EventType.DELETE:
                        {
                            logger.Debug("EVENT RCV - WalerSection - ADD, MODIFY or DELETE");
                            // This second message reads MODIFY whatever the event type was.
                            logger.Debug("EVENT RCV - WalerSection - MODIFY");
                            InitView(false);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Raker add, modify and delete all lead to the same redraw of the current stage.
        /// </summary>
        private void RakerHandler(object recipient, Event<Raker> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                switch (e.Type)
                {
                    case EventType.MODIFY:
                    case EventType.ADD:
                    case EventType.DELETE:
                        {
                            logger.Debug("EVENT RCV - Raker - MODIFY ADD or DELETE");
                            InitView(false);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Spring add, modify and delete all lead to the same redraw of the current stage.
        /// </summary>
        private void SpringHandler(object recipient, Event<Spring> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                switch (e.Type)
                {
                    case EventType.MODIFY:
                    case EventType.ADD:
                    case EventType.DELETE:
                        {
                            logger.Debug("EVENT RCV - Spring - MODIFY ADD or DELETE");
                            InitView(false);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Annular ring add, modify and delete all lead to the same redraw of the current stage.
        /// </summary>
        private void AnnularRingHandler(object recipient, Event<AnnularRing> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                switch (e.Type)
                {
                    case EventType.MODIFY:
                    case EventType.ADD:
                    case EventType.DELETE:
                        {
                            logger.Debug("EVENT RCV - AnnularRing - MODIFY ADD or DELETE");
                            InitView(false);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Fixed support add, modify and delete all lead to the same redraw of the current stage.
        /// </summary>
        private void FixedSupportHandler(object recipient, Event<FixedSupport> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                switch (e.Type)
                {
                    case EventType.MODIFY:
                    case EventType.ADD:
                    case EventType.DELETE:
                        {
                            logger.Debug("EVENT RCV - FixedSupport - MODIFY ADD or DELETE");
                            InitView(false);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Slip restraint add, modify and delete all lead to the same redraw of the current stage.
        /// </summary>
        private void SlipRestraintHandler(object recipient, Event<SlipRestraint> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                switch (e.Type)
                {
                    case EventType.MODIFY:
                    case EventType.ADD:
                    case EventType.DELETE:
                        {
                            logger.Debug("EVENT RCV - SlipRestraint - MODIFY ADD or DELETE");
                            InitView(false);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Stage active flag add, modify and delete all lead to the same redraw of the current
        /// stage.
        /// </summary>
        private void StageActiveFlagHandler(object recipient, Event<StageActiveFlag> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                switch (e.Type)
                {
                    case EventType.MODIFY:
                    case EventType.ADD:
                    case EventType.DELETE:
                        {
                            logger.Debug("EVENT RCV - StageActiveFlag - MODIFY ADD or DELETE");
                            InitView(false);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// There is no current-stage check here either, so every stage view redraws when the
        /// critical surface filters are modified. ADD and DELETE are ignored.
        /// </summary>
        private void CriticalSurfaceFiltersHandler(object recipient, Event<CriticalSurfaceFilters> e)
        {
            if (e.Type == EventType.MODIFY)
            {
                logger.Debug("EVENT RCV - CriticalSurfaceFilters - MODIFY");
                InitView(false);
            }
        }

        /// <summary>
        /// Surface surcharges redraw through InitView, unlike the Surcharges handler, which uses
        /// its own update path.
        /// </summary>
        private void SurfaceSurchargeHandler(object recipient, Event<SurfaceSurcharge> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                switch (e.Type)
                {
                    case EventType.MODIFY:
                    case EventType.ADD:
                    case EventType.DELETE:
                        {
                            logger.Debug("EVENT RCV - SurfaceSurcharge - MODIFY ADD or DELETE");
                            InitView(false);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Wall surcharge add, modify and delete all lead to the same redraw of the current stage.
        /// </summary>
        private void WallSurchargeHandler(object recipient, Event<WallSurcharge> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                switch (e.Type)
                {
                    case EventType.MODIFY:
                    case EventType.ADD:
                    case EventType.DELETE:
                        {
                            logger.Debug("EVENT RCV - WallSurcharge - MODIFY ADD or DELETE");
                            InitView(false);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Wall line load add, modify and delete all lead to the same redraw of the current stage.
        /// </summary>
        private void WallLineLoadHandler(object recipient, Event<WallLineLoad> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                switch (e.Type)
                {
                    case EventType.MODIFY:
                    case EventType.ADD:
                    case EventType.DELETE:
                        {
                            logger.Debug("EVENT RCV - WallLineLoad - MODIFY ADD or DELETE");
                            InitView(false);
                            break;
                        }

                }
            }
        }

        /// <summary>
        /// Footing add, modify and delete all lead to the same redraw of the current stage.
        /// </summary>
        private void Footing3DEventHandler(object recipient, Event<Footing3D> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                switch (e.Type)
                {
                    case EventType.MODIFY:
                    case EventType.ADD:
                    case EventType.DELETE:
                        {
                            logger.Debug("EVENT RCV - Footing3D - MODIFY ADD or DELETE");
                            InitView(false);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Building add, modify and delete all lead to the same redraw of the current stage.
        /// </summary>
        private void Building3DEventHandler(object recipient, Event<Building3D> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                switch (e.Type)
                {
                    case EventType.MODIFY:
                    case EventType.ADD:
                    case EventType.DELETE:
                        {
                            logger.Debug("EVENT RCV - Building3D - MODIFY ADD or DELETE");
                            InitView(false);
                            break;
                        }
                }
            }
        }

        private void AnalysisEventHandler(object recipient, AnalysisEvent<AnalysisMessageTO> e)
        {
            // The stage is compared with == here and in the handlers below, but with Equals in the
            // handlers above. Keep this in mind before changing how stages are compared.
            if (ServiceLocator.ApplicationService.CurrentStage == _stage)
            {
                // Only the result events redraw. START, FINISH, ABORT and INVALIDATED are handled
                // by the enable switch below.
                if (e.Type == AnalysisEventType.RESULT_READ)
                {
                    logger.Debug("EVENT RCV - AnalysisMessageTO - RESULT_READ");
                    InitView(false);
                }
                else if (e.Type == AnalysisEventType.NOT_INVALIDATED)
                {
                    logger.Debug("EVENT RCV - AnalysisMessageTO - NOT_INVALIDATED");
                    InitView(false);
                }
                else if (e.Type == AnalysisEventType.RESULT_RELOADED_READ)
                {
                    logger.Debug("EVENT RCV - AnalysisMessageTO - RESULT_RELOADED_READ");
                    InitView(false);
                }
            }
            // This switch sits outside the current-stage check, so every stage view model is
            // disabled when an analysis starts and re-enabled when it ends. Only the redraw above
            // is limited to the current stage.
            switch (e.Type)
            {
                case AnalysisEventType.START:
                    EnableView(false);
                    break;
                // INVALIDATED re-enables the view as well as FINISH and ABORT. A view disabled by
                // START is therefore unlocked by whichever of these three arrives first.
                case AnalysisEventType.INVALIDATED:
                case AnalysisEventType.FINISH:
                case AnalysisEventType.ABORT:
                    EnableView(true);
                    break;
            }
        }

        /// <summary>
        /// Verification events are handled for every stage view, not only the current one. START
        /// disables the view, and any of the three ending events re-enables it.
        /// </summary>
        private void VerificationEventHandler(object recipient, VerificationEvent<VerificationMessageTO> e)
        {
            switch (e.Type)
            {
                case VerificationEventType.FINISH:
                case VerificationEventType.FINISH_WITH_ERRORS:
                case VerificationEventType.ABORT:
                    EnableView(true);
                    break;
                case VerificationEventType.START:
                    EnableView(false);
                    break;
                // RESULT_READ redraws every stage view, because no current-stage test guards it.
                case VerificationEventType.RESULT_READ:
                    InitView(false);
                    break;
                default:
                    break;
            }
        }
        
        /// <summary>
        /// This is an overload of AnalysisEventHandler, told apart from the one above only by its
        /// FiltrationMessageTO payload. It never enables or disables the view; it only redraws the
        /// current stage on INVALIDATED or FINISH.
        /// </summary>
        private void AnalysisEventHandler(object recipient, AnalysisEvent<FiltrationMessageTO> e)
        {
            if (ServiceLocator.ApplicationService.CurrentStage == _stage)
            {
                if (e.Type == AnalysisEventType.INVALIDATED)
                {
                    logger.Debug("EVENT RCV - FiltrationMessageTO - INVALIDATED");
                    InitView(false);
                }
                else if (e.Type == AnalysisEventType.FINISH)
                {
                    logger.Debug("EVENT RCV - FiltrationMessageTO - FINISH");
                    InitView(false);
                }
            }
        }

        /// <summary>
        /// Only INVALIDATED is acted on here. Other slope stability event types do not redraw this
        /// view.
        /// </summary>
        private void SlopeStabilityAnalysisEventHandler(object recipient, SlopeStabilityAnalysisEvent<SlopeStabilityAnalysisMessageTO> e)
        {
            if (ServiceLocator.ApplicationService.CurrentStage == _stage)
            {
                if (e.Type == SlopeStabilityAnalysisEventType.INVALIDATED)
                {
                    logger.Debug("EVENT RCV - SlopeStabilityAnalysisMessageTO - INVALIDATED");
                    InitView(false);
                }
            }
        }

        /// <summary>
        /// General section list changes redraw the current stage on add, modify and delete.
        /// </summary>
        private void GeneralSectionHandler(object recipient, Event<List<GeneralSection>> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (ServiceLocator.ApplicationService.CurrentStage == _stage)
            {
                switch (e.Type)
                {
                    case EventType.MODIFY:
                    case EventType.ADD:
                    case EventType.DELETE:
                        {
                            logger.Debug("EVENT RCV - List<GeneralSection> - MODIFY ADD or DELETE");
                            InitView(false);
                            break;
                        }

                }
            }
        }

        /// <summary>
        /// Besides MODIFY, SET_CURRENT also redraws, because switching the current design
        /// assumption changes what the stage shows.
        /// </summary>
        private void DesignAssumptionEventHandler(object recipient, Event<DesignAssumption> e)
        {
            //First check if the current stage is this viewModel's stage
            //If my stage is not the current it doesn't have to redraw itself, so I check if I'm the current stage
            if (ServiceLocator.ApplicationService.CurrentStage == _stage)
            {
                switch (e.Type)
                {
                    case EventType.MODIFY:
                    case EventType.SET_CURRENT:
                        {
                            logger.Debug("EVENT RCV - DesignAssumption - MODIFY or SET_CURRENT");
                            InitView(false);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// This is a lazily created RememberResults that is shared through ApplicationService.
        /// Every stage view model reads and writes the same instance.
        /// </summary>
        public RememberResults RememberedResults
        {
            get
            {
                // If the value is null, for example after the setter was given null, a new empty
                // instance is created and stored on the next read, so the getter never returns
                // null.
                if (ServiceLocator.ApplicationService.MenuRememberResults == null)
                    ServiceLocator.ApplicationService.MenuRememberResults = new RememberResults();
                return ServiceLocator.ApplicationService.MenuRememberResults;
            }
            // The setter replaces the shared instance for all stage view models, not just this
            // one.
            set { ServiceLocator.ApplicationService.MenuRememberResults = value; }
        }

        /// <summary>
        /// Analysis property changes redraw the current stage on MODIFY only.
        /// </summary>
        private void AnalysisPropertyEventHandler(object recipient, Event<AnalysisProperty> e)
        {
            if (ServiceLocator.ApplicationService.CurrentStage == _stage && e.Type == EventType.MODIFY)
            {
                logger.Debug("EVENT RCV - AnalysisProperty - MODIFY");
                InitView(false);
            }
        }

        /// <summary>
        /// Analysis stratigraphy changes redraw the current stage on MODIFY only.
        /// </summary>
        private void AnalysisStratigraphyEventHandler(object recipient, Event<AnalysisStratigraphy> e)
        {
            if (ServiceLocator.ApplicationService.CurrentStage == _stage && e.Type == EventType.MODIFY)
            {
                logger.Debug("EVENT RCV - AnalysisStratigraphy - MODIFY");
                InitView(false);
            }
        }

        /// <summary>
        /// The event carries data for all stages, but only the view of the current stage redraws,
        /// and only on MODIFY.
        /// </summary>
        private void SlopeStageDependentDataEventHandler(object recipient, Event<Dictionary<Stage, SlopeStageDependentData>> e)
        {
            if (ServiceLocator.ApplicationService.CurrentStage == _stage && e.Type == EventType.MODIFY)
            {
                logger.Debug("EVENT RCV - Dictionary<Stage, SlopeStageDependentData> - MODIFY");
                InitView(false);
            }
        }

        /// <summary>
        /// Seismic option changes redraw the current stage on MODIFY only.
        /// </summary>
        private void SeismicOptionsEventHandler(object recipient, Event<SeismicOptions> e)
        {
            if (ServiceLocator.ApplicationService.CurrentStage == _stage && e.Type == EventType.MODIFY)
            {
                logger.Debug("EVENT RCV - SeismicOptions - MODIFY");
                InitView(false);
            }
        }
    }
}
