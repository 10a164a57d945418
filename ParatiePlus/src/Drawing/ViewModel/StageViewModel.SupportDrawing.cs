/*
 * Builds the drawing objects for one stage's view: the reinforcement of its wall elements, a
 * labelled background length grid, and its structural elements and loads. Each element-drawing
 * method asks the ActivationService which of the elements are active in _stage. It wraps each
 * element in a drawing object tied to that element type's canvas and sensitive canvas plus the
 * shared edit and overlay canvases, and stores it in a list property that is replaced on each
 * call. ReDrawReinforcement tears down the current reinforcement and leader objects and rebuilds
 * leaders before reinforcements. DrawGrid turns the configured grid spacing into screen distances
 * through _geometryInfo and lays lines outward from the model origin.
 */
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace ParatiePlus.Drawing.ViewModel {
    public partial class StageViewModel : MvvmlightCompatViewModel {
        /// <summary>
        /// Merges the stage's plain and combined wall elements into one BaseWallElement list, and
        /// their active subsets into another, so both kinds are handled in one pass. For each
        /// element that has a reinforcement cage, every visible longitudinal reinforcement gets a
        /// LongitudinalReinforcementDO that also carries its shear reinforcements, the owning
        /// element and that element's active flag. Example: two plain elements and one combined
        /// element give three entries; if only the combined one has a cage with two visible bars,
        /// two drawing objects are built.
        /// </summary>
        public void DrawReinforcements()
        {
            List<WallElement> wall_elements = ParatiePlus.Util.ServiceLocator.WallElementService.GetAllWallElementsByStage(_stage);
            List<WallElement> active_wall_elements = ParatiePlus.Util.ServiceLocator.ActivationService.GetActiveWallElementsByStage(_stage);
            //conto anche i combined wallelement nella procedura del disegno di reinforcement
            List<CombinedWallElement> combined_wall_elements = ParatiePlus.Util.ServiceLocator.CombinedWallElementService.GetAllCombinedWallElementsByStage(_stage);
            List<CombinedWallElement> active_combined_wall_elements = ParatiePlus.Util.ServiceLocator.ActivationService.GetActiveCombinedWallElementsByStage(_stage);
            //creo una lista comune combinando le due liste wall_element e combined_wall_element
            List<BaseWallElement> listaFinaleWl = new List<BaseWallElement>();
            // Each service result may be null and is then skipped, so a stage with only plain or
            // only combined elements still has its reinforcement drawn.
            if (wall_elements != null)
            {
                listaFinaleWl.AddRange(wall_elements);
                wall_elements.Clear();
                wall_elements = null;

            }
            if (combined_wall_elements != null)
            {
                listaFinaleWl.AddRange(combined_wall_elements);
                combined_wall_elements.Clear();
                combined_wall_elements = null;
            }

            //uso invece una lista comune combinando le due liste active_wall_element e active_combined_wall_element
            List<BaseWallElement> activeWallElementList = new List<BaseWallElement>();
            // This list is used only for membership tests below; List.Contains uses the element's
            // default equality, so an element counts as active only when the activation service
            // returns that same object or one equal to it.
            if (active_wall_elements != null)
            {
                activeWallElementList.AddRange(active_wall_elements);
                active_wall_elements.Clear();
                active_wall_elements = null;
            }
            if (active_combined_wall_elements != null)
            {
                activeWallElementList.AddRange(active_combined_wall_elements);
                active_combined_wall_elements.Clear();
                active_combined_wall_elements = null;
            }

            // Returning here happens before the two drawing lists are replaced, so when the stage
            // has no wall elements at all, LongitudinalReinforcementDOList and
            // ReinforcementShearFigureList keep whatever they held before.
            if (listaFinaleWl.Count == 0) return;

            LongitudinalReinforcementDOList = new List<LongitudinalReinforcementDO>();
            ReinforcementShearFigureList = new List<ReinforcementShearFigure>();
            // Indexing by i rather than foreach lets the same element, listaFinaleWl[i], be passed
            // both as the owner and as the key for the active test.
            for (int i = 0; i < listaFinaleWl.Count; i++)
            {
                // The cage is looked up by the wall element's Id; a null result means the element
                // has no cage and contributes nothing.
                ParatiePlusModel.Model.ModelObject.ReinforcementCage rc = ParatiePlus.Util.ServiceLocator.MainModelService.GetReinforcementCageByWallElementId(listaFinaleWl[i].Id);
                if (rc is not null)
                {
                    List<ParatiePlusModel.Model.ModelObject.LongitudinalReinforcement> longRebar_list = rc.LongitudinalReinforcements;
                    if(longRebar_list is not null)
                    {
                        foreach (ParatiePlusModel.Model.ModelObject.LongitudinalReinforcement longRebar in longRebar_list)
                        {
                            // Hidden bars get no drawing object at all, unlike inactive structural
                            // elements elsewhere in this class, which are still drawn with active
                            // set to false.
                            if (longRebar.IsVisible == true)
                            {
                             
                                 //inserisco indirettamente anche il campo lstaFInaleWl.COntains
                                LongitudinalReinforcementDO longitudinalReinforcementDO = new LongitudinalReinforcementDO(_geometryInfo, ReinforcementCanvas, EditCanvas, OverlayedInfoCanvas, 
                                    longRebar, longRebar.ShearReinforcementsList, listaFinaleWl[i], activeWallElementList.Contains(listaFinaleWl[i]));
                                LongitudinalReinforcementDOList.Add(longitudinalReinforcementDO);
                                // Recalculate runs after the object is in the list, once its
                                // canvases, bar, shear list and owner have all been passed to the
                                // constructor.
                                longitudinalReinforcementDO.Recalculate();
                            }
                        }
   
                    }

                }
            }

        }

        /// <summary>
        /// Order matters: the reinforcement canvas is emptied and the old reinforcement objects are
        /// destroyed first. Leaders are then destroyed, rebuilt by DrawLeader and recalculated.
        /// Reinforcements are rebuilt last by DrawReinforcements, which reassigns
        /// LongitudinalReinforcementDOList.
        /// </summary>
        public void ReDrawReinforcement()
        {
            // RemoveRange from index 0 over Count removes every child of ReinforcementCanvas at
            // once; Destroy below is still needed because each object was also handed EditCanvas.
            ReinforcementCanvas.Children.RemoveRange(0, ReinforcementCanvas.Children.Count);
            if (LongitudinalReinforcementDOList != null)
            {
                foreach (LongitudinalReinforcementDO longitudinalReinforcementDO in LongitudinalReinforcementDOList)
                {
                    longitudinalReinforcementDO.Destroy(EditCanvas);
                }
            }
            // Leaders are torn down from LeaderSensitiveCanvas and ExtraInfoCanvas before
            // DrawLeader runs.
            if (LeaderDOList != null)
            {
                foreach (LeaderDO leaderDO in LeaderDOList)
                {
                    leaderDO.Destroy(LeaderSensitiveCanvas, ExtraInfoCanvas);
                }
            }
            DrawLeader();
            // Recalculate is applied to the leader objects in LeaderDOList as it stands after
            // DrawLeader.
            if (LeaderDOList != null)
            {
                foreach (LeaderDO leaderDO in LeaderDOList)
                {
                    leaderDO.Recalculate();
                }
            }
            DrawReinforcements();
        }

        /// <summary>
        /// GridCanvas is always emptied first, so with DrawStageGrid off or a view of zero width or
        /// height the grid simply disappears. The grid fills the view minus a margin on each side.
        /// Example: an 800 by 600 view with margins 20 and 30 gives x from 20 to 780 and z from 30
        /// to 570.
        /// </summary>
        public void DrawGrid() {
            // erase
            GridCanvas.Children.RemoveRange(0, GridCanvas.Children.Count);
            // Unit abbreviation of the current unit system, appended to every grid label.
            string abbreviation = UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            if (_graphicOptions.DrawStageGrid && this.View.ActualHeight != 0 && this.View.ActualWidth != 0) {
                double viewWidth = this.View.ActualWidth;
                double viewHeight = this.View.ActualHeight;

                viewWidth -= 2 * FIT_TO_VIEW_MARGIN_X;
                viewHeight -= 2 * FIT_TO_VIEW_MARGIN_Y;

                double minX = FIT_TO_VIEW_MARGIN_X;
                double maxX = FIT_TO_VIEW_MARGIN_X + viewWidth;
                double minZ = FIT_TO_VIEW_MARGIN_Y;
                double maxZ = FIT_TO_VIEW_MARGIN_Y + viewHeight;

                // Screen positions of the model origin and of the point one grid step away
                // (GridDeltaXP, GridDeltaZP); their difference is the on-screen size of one grid
                // cell.
                Point lengthZeroPoint = _geometryInfo.PointXZPtoPointS(new PointXZ(0.0, 0.0));
                Point lengthUnitPoint = _geometryInfo.PointXZPtoPointS(new PointXZ(
                        ParatiePlus.Util.ServiceLocator.ApplicationService.Setting.ViewSetting.GridDeltaXP,
                        ParatiePlus.Util.ServiceLocator.ApplicationService.Setting.ViewSetting.GridDeltaZP
                ));

                double xWidthUnit = lengthUnitPoint.X - lengthZeroPoint.X;
                // Negated so yZHeightUnit is positive when the grid-step point appears above the
                // origin on screen. Example: origin at (300, 200) and step point at (350, 150)
                // give xWidthUnit 50 and yZHeightUnit 50.
                double yZHeightUnit = -(lengthUnitPoint.Y - lengthZeroPoint.Y);
                int gridIndex = 0;

                // vertical grid line from zero to maxX
                for (double x = lengthZeroPoint.X; x < maxX; x += xWidthUnit) {
                    // Lines to the right of the origin start on the origin itself and are labelled
                    // 0, then GridDeltaXP times 1, 2 and so on, until x reaches maxX.
                    GridCanvas.Children.Add(GridLine.CreateGridLine(x, minZ, x, maxZ, MainCanvas, GridCanvas));
                    Label label_length = new Label();
                    FontManager.ApplyFontForResultsGrid(label_length);
                    label_length.Content = ((ServiceLocator.ApplicationService.Setting.ViewSetting.GridDeltaXP.Value.Value * gridIndex).ToString()) + abbreviation;
                    // Measuring with unlimited space gives the label's natural size, so it can be
                    // centred on its line by shifting left by half its width.
                    label_length.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                    Canvas.SetLeft(label_length, x - label_length.DesiredSize.Width * 0.5);
                    GridCanvas.Children.Add(label_length);
                    gridIndex++;
                }
                // vertical grid line from zero to minX
                gridIndex = 0;
                // Starts one step left of the origin so the origin line is not drawn twice;
                // gridIndex is decremented before labelling, so the first label is minus one step.
                for (double x = lengthZeroPoint.X - xWidthUnit; x > minX; x -= xWidthUnit) {
                    GridCanvas.Children.Add(GridLine.CreateGridLine(x, minZ, x, maxZ, MainCanvas, GridCanvas));
                    gridIndex--;
                    Label label_length = new Label();
                    FontManager.ApplyFontForResultsGrid(label_length);
                    label_length.Content = ((ServiceLocator.ApplicationService.Setting.ViewSetting.GridDeltaXP.Value.Value * gridIndex).ToString()) + abbreviation;
                    label_length.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                    // Only the left position is set for vertical-line labels, so they keep the
                    // canvas's default top and line up along the top edge.
                    Canvas.SetLeft(label_length, x - label_length.DesiredSize.Width * 0.5);
                    GridCanvas.Children.Add(label_length);
                }
                // horizzontal grid line from zero to maxZ
                gridIndex = 0;
                // Lines below the origin on screen start at the origin and are labelled 0, then
                // negative multiples of GridDeltaZP, since gridIndex is decremented after each
                // label.
                for (double y = lengthZeroPoint.Y; y < maxZ; y += yZHeightUnit) {
                    GridCanvas.Children.Add(GridLine.CreateGridLine(minX, y, maxX, y, MainCanvas, GridCanvas));

                    Label label_length = new Label();
                    FontManager.ApplyFontForResultsGrid(label_length);
                    label_length.Content = ((ServiceLocator.ApplicationService.Setting.ViewSetting.GridDeltaZP.Value.Value * gridIndex).ToString()) + abbreviation;
                    label_length.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                    label_length.HorizontalAlignment = HorizontalAlignment.Right;
                    // Only the top position is set for horizontal-line labels, so they stay at the
                    // canvas's left edge, centred vertically on their line.
                    Canvas.SetTop(label_length, y - label_length.DesiredSize.Height * 0.5);
                    GridCanvas.Children.Add(label_length);
                    gridIndex--;
                }

                // horizzontal grid line from zero to minZ
                gridIndex = 0;
                // Starts one step above the origin, with gridIndex incremented before labelling,
                // so labels read one step, two steps and so on going up.
                for (double y = lengthZeroPoint.Y - yZHeightUnit; y > minZ; y -= yZHeightUnit) {
                    GridCanvas.Children.Add(GridLine.CreateGridLine(minX, y, maxX, y, MainCanvas, GridCanvas));
                    gridIndex++;
                    Label label_length = new Label();
                    FontManager.ApplyFontForResultsGrid(label_length);
                    label_length.Content = ((ServiceLocator.ApplicationService.Setting.ViewSetting.GridDeltaZP.Value.Value * gridIndex).ToString()) + abbreviation;
                    label_length.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                    Canvas.SetTop(label_length, y - label_length.DesiredSize.Height * 0.5);
                    GridCanvas.Children.Add(label_length);
                }

                // Axis lines through the origin and the border are added last, after all grid
                // lines, so they come later among GridCanvas's children.
                GridCanvas.Children.Add(GridLine.CreateAxisGridLine(minX, lengthZeroPoint.Y, maxX, lengthZeroPoint.Y, MainCanvas, GridCanvas));
                GridCanvas.Children.Add(GridLine.CreateAxisGridLine(lengthZeroPoint.X, minZ, lengthZeroPoint.X, maxZ, MainCanvas, GridCanvas));
                GridCanvas.Children.Add(GridLine.CreateBorderLine(minX, minZ, maxX, maxZ));          
            }
        }
        /// <summary>
        /// Builds one TieBackDO per tie back, with its active flag. The list is replaced on every
        /// call, so with structural elements hidden or a null input it ends up empty. Inactive tie
        /// backs are still drawn, only flagged as inactive, and no Recalculate is called here.
        /// </summary>
        public void DrawTieBacks(List<TieBack> tieBacks)
        {
            // Active tie backs are fetched before the drawing option is checked, so this query
            // runs even when nothing will be drawn.
            List<TieBack> activeTieBacks = ParatiePlus.Util.ServiceLocator.ActivationService.GetActiveTieBacksByStage(_stage);
            TieBackDOList = new List<TieBackDO>();
            if (_graphicOptions.DrawStructuralElement && tieBacks != null)            
            {
                foreach (TieBack tb in tieBacks)
                {
                    bool active = activeTieBacks.Contains(tb);
                    TieBackDO tieBackDO = new TieBackDO(_geometryInfo, TieBackCanvas, TieBackSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, tb, active);
                    TieBackDOList.Add(tieBackDO);
                }
            }
        }
        /// <summary>
        /// Same pattern as DrawTieBacks for geogrids: list always replaced, nothing added unless
        /// DrawStructuralElement is set and the input is non-null, and every geogrid drawn with its
        /// active flag.
        /// </summary>
        public void DrawGeogrids(List<Geogrid> geogrids)
        {
            List<Geogrid> activeGeogrids = ParatiePlus.Util.ServiceLocator.ActivationService.GetActiveGeogridsByStage(_stage);
            GeogridDOList = new List<GeogridDO>();
            if (_graphicOptions.DrawStructuralElement && geogrids != null)
            {
                foreach (Geogrid geogrid in geogrids)
                {
                    bool active = activeGeogrids.Contains(geogrid);
                    GeogridDO geogridDO = new GeogridDO(_geometryInfo, GeogridCanvas, GeogridSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, geogrid, active);
                    GeogridDOList.Add(geogridDO);
                }
            }
        }
        /// <summary>
        /// Same pattern for geopiles, but GeopileDO is not given ExtraInfoCanvas.
        /// </summary>
        public void DrawGeopiles(List<Geopile> geopiles)
        {
            List<Geopile> activeGeopiles = ParatiePlus.Util.ServiceLocator.ActivationService.GetActiveGeopilesByStage(_stage);
            GeopileDOList = new List<GeopileDO>();
            if (_graphicOptions.DrawStructuralElement && geopiles != null)
            {
                foreach (Geopile geopile in geopiles)
                {
                    bool active = activeGeopiles.Contains(geopile);
                    GeopileDO geopileDO = new GeopileDO(_geometryInfo, GeopileCanvas, GeopileSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, geopile, active);
                    GeopileDOList.Add(geopileDO);
                }
            }
        }
        /// <summary>
        /// Same pattern for struts, drawn on the strut canvases with their active flag.
        /// </summary>
        public void DrawStruts(List<Strut> struts)
        {
            List<Strut> activeStruts = ParatiePlus.Util.ServiceLocator.ActivationService.GetActiveStrutsByStage(_stage);
            StrutDOList = new List<StrutDO>();
            if (_graphicOptions.DrawStructuralElement && struts != null)
            {
                foreach (Strut strut in struts)
                {
                    bool active = activeStruts.Contains(strut);
                    StrutDO strutDO = new StrutDO(_geometryInfo, StrutCanvas, StrutSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, strut, active);
                    StrutDOList.Add(strutDO);
                }
            }
        }
        /// <summary>
        /// Same pattern for slabs, drawn on the slab canvases with their active flag.
        /// </summary>
        public void DrawSlabs(List<Slab> slabs)
        {
            List<Slab> activeSlabs = ParatiePlus.Util.ServiceLocator.ActivationService.GetActiveSlabsByStage(_stage);
            SlabDOList = new List<SlabDO>();
            if (_graphicOptions.DrawStructuralElement && slabs != null)
            {
                foreach (Slab slab in slabs)
                {
                    bool active = activeSlabs.Contains(slab);
                    SlabDO slabDO = new SlabDO(_geometryInfo, SlabCanvas, SlabSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, slab, active);
                    SlabDOList.Add(slabDO);
                }
            }
        }
        /// <summary>
        /// Same pattern for rakers, drawn on the raker canvases with their active flag.
        /// </summary>
        public void DrawRakers(List<Raker> rakers)
        {
            List<Raker> activeRakers = ParatiePlus.Util.ServiceLocator.ActivationService.GetActiveRakersByStage(_stage);
            RakerDOList = new List<RakerDO>();
            if (_graphicOptions.DrawStructuralElement && rakers != null)
            {
                foreach (Raker raker in rakers)
                {
                    bool active = activeRakers.Contains(raker);
                    RakerDO rakerDO = new RakerDO(_geometryInfo, RakerCanvas, RakerSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, raker, active);
                    RakerDOList.Add(rakerDO);
                }
            }
        }

        /// <summary>
        /// Same pattern for springs, drawn on the spring canvases with their active flag.
        /// </summary>
        public void DrawSprings(List<Spring> springs)
        {
            List<Spring> activeSprings = ParatiePlus.Util.ServiceLocator.ActivationService.GetActiveSpringsByStage(_stage);
            SpringDOList = new List<SpringDO>();
            if (_graphicOptions.DrawStructuralElement && springs != null)
            {
                foreach (Spring spring in springs)
                {
                    bool active = activeSprings.Contains(spring);
                    SpringDO springDO = new SpringDO(_geometryInfo, SpringCanvas, SpringSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, spring, active);
                    SpringDOList.Add(springDO);
                }
            }
        }
        /// <summary>
        /// Same pattern for annular rings, with one extra gate: the stage's parent must be
        /// axisymmetric. Otherwise AnnularRingDOList is left empty even when rings exist.
        /// </summary>
        public void DrawAnnularRings(List<AnnularRing> annularRings)
        {
            List<AnnularRing> activeAnnularRings = ParatiePlus.Util.ServiceLocator.ActivationService.GetActiveAnnularRingsByStage(_stage);
            AnnularRingDOList = new List<AnnularRingDO>();
            // Axisymm is read through _stage.Parent, so that parent must be set whenever the other
            // two conditions hold.
            if (_graphicOptions.DrawStructuralElement && annularRings != null && _stage.Parent.Axisymm)
            {
                foreach (AnnularRing annularRing in annularRings)
                {
                    bool active = activeAnnularRings.Contains(annularRing);
                    AnnularRingDO annularRingDO = new AnnularRingDO(_geometryInfo, AnnularRingCanvas, AnnularRingSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, annularRing, active);
                    AnnularRingDOList.Add(annularRingDO);
                }
            }
        }
        /// <summary>
        /// Same pattern for fixed supports, drawn on their canvases with their active flag.
        /// </summary>
        public void DrawFixedSupports(List<FixedSupport> fixedSupports)
        {
            List<FixedSupport> activeFixedSupports = ParatiePlus.Util.ServiceLocator.ActivationService.GetActiveFixedSupportsByStage(_stage);
            FixedSupportDOList = new List<FixedSupportDO>();
            if (_graphicOptions.DrawStructuralElement && fixedSupports != null)
            {
                foreach (FixedSupport fixedSupport in fixedSupports)
                {
                    bool active = activeFixedSupports.Contains(fixedSupport);
                    FixedSupportDO fixedSupportDO = new FixedSupportDO(_geometryInfo, FixedSupportCanvas, FixedSupportSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, fixedSupport, active);
                    FixedSupportDOList.Add(fixedSupportDO);
                }
            }
        }
        /// <summary>
        /// Same pattern for slip restraints, drawn on their canvases with their active flag.
        /// </summary>
        public void DrawSlipRestraints(List<SlipRestraint> slipRestraints)
        {
            List<SlipRestraint> activeSlipRestraints = ParatiePlus.Util.ServiceLocator.ActivationService.GetActiveSlipRestraintsByStage(_stage);
            SlipRestraintDOList = new List<SlipRestraintDO>();
            if (_graphicOptions.DrawStructuralElement && slipRestraints != null)
            {
                foreach (SlipRestraint slipRestraint in slipRestraints)
                {
                    bool active = activeSlipRestraints.Contains(slipRestraint);
                    SlipRestraintDO slipRestraintDO = new SlipRestraintDO(_geometryInfo, SlipRestraintCanvas, SlipRestraintSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, slipRestraint, active);
                    SlipRestraintDOList.Add(slipRestraintDO);
                }
            }
        }
        /// <summary>
        /// Loads are gated by DrawLoads instead of DrawStructuralElement. Unlike the other methods,
        /// only active surface surcharges get a drawing object, so inactive ones are not drawn at
        /// all and the flag passed is always true.
        /// </summary>
        public void DrawSurfaceSurcharges(List<SurfaceSurcharge> surfaceSurcharges)
        {
            List<SurfaceSurcharge> activeSurfaceSurcharges = ParatiePlus.Util.ServiceLocator.ActivationService.GetActiveSurfaceSurchargesByStage(_stage);
            SurfaceSurchargeDOList = new List<SurfaceSurchargeDO>();
            if (_graphicOptions.DrawLoads && surfaceSurcharges != null)
            {
                foreach (SurfaceSurcharge surfaceSurcharge in surfaceSurcharges)
                {
                    bool active = activeSurfaceSurcharges.Contains(surfaceSurcharge);
                    if (active)
                    {
                        SurfaceSurchargeDO surfaceSurchargeDO = new SurfaceSurchargeDO(_geometryInfo, SurfaceSurchargeCanvas, SurfaceSurchargeSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, surfaceSurcharge, active);
                        SurfaceSurchargeDOList.Add(surfaceSurchargeDO);
                    }                  
                }
            }
        }
        /// <summary>
        /// Wall surcharges follow the DrawLoads gate but, unlike surface surcharges, are drawn
        /// whether active or not. Each one also receives _stage.
        /// </summary>
        public void DrawWallSurcharges(List<WallSurcharge> wallSurcharges)
        {
            List<WallSurcharge> activeWallSurcharges = ParatiePlus.Util.ServiceLocator.ActivationService.GetActiveWallSurchargesByStage(_stage);
            WallSurchargeDOList = new List<WallSurchargeDO>();            
            if (_graphicOptions.DrawLoads && wallSurcharges != null)            
            {                
                foreach (WallSurcharge wallSurcharge in wallSurcharges)
                {
                    bool active = activeWallSurcharges.Contains(wallSurcharge);
                    WallSurchargeDO wallSurchargeDO = new WallSurchargeDO(_geometryInfo, WallSurchargeCanvas, WallSurchargeSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, wallSurcharge, active, _stage);
                    WallSurchargeDOList.Add(wallSurchargeDO);
                }
            }
        }
        /// <summary>
        /// Wall line loads behave like wall surcharges: gated by DrawLoads, drawn with their active
        /// flag, and given _stage.
        /// </summary>
        public void DrawWallLineLoads(List<WallLineLoad> wallLineLoads)
        {
            List<WallLineLoad> activeWallLineLoads = ParatiePlus.Util.ServiceLocator.ActivationService.GetActiveWallLineLoadsByStage(_stage);
            WallLineLoadDOList = new List<WallLineLoadDO>();            
            if (_graphicOptions.DrawLoads && wallLineLoads != null)            
            {
                foreach (WallLineLoad wallLineLoad in wallLineLoads)
                {
                    bool active = activeWallLineLoads.Contains(wallLineLoad);
                    WallLineLoadDO wallLineLoadDO = new WallLineLoadDO(_geometryInfo, WallLineLoadCanvas, WallLineLoadSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, wallLineLoad, active, _stage);
                    WallLineLoadDOList.Add(wallLineLoadDO);
                }
            }
        }
        /// <summary>
        /// 3D footings are not gated by any graphic option; only a null input leaves
        /// Footing3DDOList empty. Footing3DDO gets no ExtraInfoCanvas.
        /// </summary>
        public void DrawFootings3D(List<Footing3D> footings3D)
        {
            List<Footing3D> activeFooting3D = ParatiePlus.Util.ServiceLocator.ActivationService.GetActiveFooting3DByStage(_stage);
            Footing3DDOList = new List<Footing3DDO>();
            if (footings3D != null)
            {
                foreach (Footing3D footing3D in footings3D)
                {
                    bool active = activeFooting3D.Contains(footing3D);
                    Footing3DDO footing3DDO = new Footing3DDO(_geometryInfo, Footing3DCanvas, Footing3DSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, footing3D, active);
                    Footing3DDOList.Add(footing3DDO);
                }
            }
        }
        /// <summary>
        /// 3D buildings follow the same ungated pattern as 3D footings, with the active flag taken
        /// from the activation service and no ExtraInfoCanvas.
        /// </summary>
        public void DrawBuildings3D(List<Building3D> buildings3D)
        {
            List<Building3D> activeBuilding3D = ParatiePlus.Util.ServiceLocator.ActivationService.GetActiveBuilding3DByStage(_stage);
            Building3DDOList = new List<Building3DDO>();
            if (buildings3D != null)
            {
                foreach (Building3D building3D in buildings3D)
                {
                    bool active = activeBuilding3D.Contains(building3D);
                    Building3DDO building3DDO = new Building3DDO(_geometryInfo, Building3DCanvas, Building3DSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, building3D, active);
                    Building3DDOList.Add(building3DDO);
                }
            }
        }
    }
}
