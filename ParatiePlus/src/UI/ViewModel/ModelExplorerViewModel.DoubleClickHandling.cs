/*
 * Responds to a mouse double-click in the model explorer view by working out which tree node was
 * clicked and running the parameterless Execute…Command method matched to that node's item type.
 * DoubleClick marks the event handled and hit-tests the click point against the view's Tree. Only
 * a hit on a TextBlock counts, and the node then comes from the tree's current selection. A switch
 * on the node's item type picks exactly one command, and several root or element kinds share a
 * command. The node itself is never passed to a command, so each command works only from state it
 * reads itself.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Security.Principal;
using ParatiePlus.Drawing.ViewModel;
using ParatiePlus.Drawing.Util;
using ParatiePlus.UI.View;
using System.Windows.Controls;
using Point = System.Windows.Point;
using OxyPlot;

namespace ParatiePlus.UI.ViewModel
{
    public partial class ModelExplorerViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Meant to be wired as a mouse double-click handler. It does nothing beyond logging and
        /// marking the event handled unless the click lands on a TextBlock inside the tree while a
        /// ModelExplorerItemViewModel is selected.
        /// </summary>
        public void DoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Set first, so the event counts as handled on every path, including clicks on empty
            // tree space or on non-text parts. It therefore does not travel further along its
            // route even when no command runs.
            e.Handled = true;

            // The position is taken relative to _view, and the same point is passed to the Tree's
            // hit test below. It is also logged so that misrouted clicks can be traced.
            Point relativeMousePosition = e.GetPosition(_view);
            logger.Debug("mouse double clicked in " + relativeMousePosition);

            // Stays null unless the hit test below succeeds. The null check then turns every other
            // outcome into a silent no-op.
            ModelExplorerItemViewModel node = null;

            // InputHitTest returns the topmost input element at the point, or null when nothing is
            // hit. Only a TextBlock, such as an item's label, passes, so clicks on other visuals
            // leave node null. The node is read from SelectedItem rather than from the TextBlock,
            // so the item acted on is whatever the tree has selected when the double-click
            // arrives. The as cast yields null if the selection is some other type.
            if (_view.Tree.InputHitTest(relativeMousePosition) is TextBlock) { node = _view.Tree.SelectedItem as ModelExplorerItemViewModel; }

            if (node != null)
            {
                // Each case logs the node name and then calls a single command. An item type with
                // no case falls out of the switch and nothing happens apart from the earlier debug
                // log.
                switch (node.Item.Type)
                {
                    case ModelExplorerItemTypeEnum.PROJECT:
                        logger.Debug("double click on design section node " + node.Name);
                        ExecuteProjectPropertyCommand();
                        break;
                    case ModelExplorerItemTypeEnum.DESIGN_SECTION:
                        logger.Debug("double click on design section node " + node.Name);
                        ExecuteDesignSectionPropertyCommand();
                        break;
                    case ModelExplorerItemTypeEnum.STAGE:
                        logger.Debug("double click on design section node " + node.Name);
                        ExecuteSelectStageCommand();
                        break;
                    case ModelExplorerItemTypeEnum.WALL:
                        logger.Debug("double click on design section node " + node.Name);
                        ExecuteWallPropertyCommand();
                        break;
                    // Both element kinds fall through to one label and run the same
                    // structural-element command, so a double-click on either opens the same path.
                    case ModelExplorerItemTypeEnum.STRUCTURAL_ELEMENT:
                    case ModelExplorerItemTypeEnum.GEO_ELEMENT:
                        logger.Debug("double click on design section node " + node.Name);
                        ExecuteStructuralElementPropertyCommand();
                        break;
                    case ModelExplorerItemTypeEnum.LONG_REINF:
                        logger.Debug("double click on design section node " + node.Name);
                        ExecuteLongReinfPropertyCommand();
                        break;
                    case ModelExplorerItemTypeEnum.SPRING_SUPPORT:
                        logger.Debug("double click on design section node " + node.Name);
                        ExecuteSpringSupportPropertyCommand();
                        break;
                    case ModelExplorerItemTypeEnum.FIXED_SUPPORT:
                        logger.Debug("double click on design section node " + node.Name);
                        ExecuteFixedSupportPropertyCommand();
                        break;
                    case ModelExplorerItemTypeEnum.SURFACE_SURCHARGE:
                        logger.Debug("double click on design section node " + node.Name);
                        ExecuteSurfaceSurchargePropertyCommand();
                        break;
                    case ModelExplorerItemTypeEnum.SURCHARGE:
                        logger.Debug("double click on design section node " + node.Name);
                        ExecuteSurchargePropertyCommand();
                        break;
                    case ModelExplorerItemTypeEnum.WALL_SURCHARGE:
                        logger.Debug("double click on design section node " + node.Name);
                        ExecuteWallSurchargePropertyCommand();
                        break;
                    case ModelExplorerItemTypeEnum.WALL_LINE_LOAD:
                        logger.Debug("double click on design section node " + node.Name);
                        ExecuteWallLineLoadPropertyCommand();
                        break;
                    case ModelExplorerItemTypeEnum.SEISM_ROOT:
                        logger.Debug("double click on design section node " + node.Name);
                        ExecuteSeismPropertyCommand();
                        break;
                    case ModelExplorerItemTypeEnum.SLOPE_STABILITY:
                        logger.Debug("double click on slope stability node " + node.Name);
                        ExecuteSlopeStabilityPropertyCommand();
                        break;
                    case ModelExplorerItemTypeEnum.SEEPAGE:
                        logger.Debug("double click on slope stability node " + node.Name);
                        ExecuteSeepagePropertyCommand();
                        break;
                    case ModelExplorerItemTypeEnum.ANALYSIS_PROPERTIES:
                        logger.Debug("double click on Analysis Properties node " + node.Name);
                        ExecuteAnalysisPropertyCommand();
                        break;
                    case ModelExplorerItemTypeEnum.DESIGN_PROPERTIES:
                        logger.Debug("double click on Design Properties node " + node.Name);
                        ExecuteDesignPropertyCommand();
                        break;
                    case ModelExplorerItemTypeEnum.TOP_LINE_PART:
                        logger.Debug("double click on design section node " + node.Name);
                        ExecuteTopLinePartPropertyCommand();
                        break;

                    // WATER_ROOT and WELLPOINT below each map to their own command. Water-related
                    // nodes of any other type have no case here and are ignored.
                    case ModelExplorerItemTypeEnum.WATER_ROOT:
                        logger.Debug("double click on design section node " + node.Name);
                        ExecuteWaterPropertyCommand();
                        break;
                    case ModelExplorerItemTypeEnum.WELLPOINT:
                        logger.Debug("double click on w.p node " + node.Name);
                        ExecuteWellPointPropertyCommand();
                        break;
                    // Root nodes and their children are split here and for soil and stratigraphy
                    // below. The root type runs the list command (…ListPropertyCommand), and the
                    // individual item type runs the single-item command.
                    case ModelExplorerItemTypeEnum.DESIGN_ASSUMPTION_ROOT:
                        logger.Debug("double click on design section node " + node.Name);
                        ExecuteDesignAssumptionListPropertyCommand();
                        break;
                    case ModelExplorerItemTypeEnum.DESIGN_ASSUMPTION:
                        logger.Debug("double click on design section node " + node.Name);
                        ExecuteDesignAssumptionPropertyCommand();
                        break;
                    case ModelExplorerItemTypeEnum.SOIL_ROOT:
                        logger.Debug("double click on design section node " + node.Name);
                        ExecuteSoilListPropertyCommand();
                        break;
                    case ModelExplorerItemTypeEnum.SOIL:
                        logger.Debug("double click on design section node " + node.Name);
                        ExecuteSoilPropertyCommand();
                        break;
                    case ModelExplorerItemTypeEnum.STRATIGRAPHY_ROOT:
                        logger.Debug("double click on design section node " + node.Name);
                        ExecuteStratigraphyListPropertyCommand();
                        break;
                    case ModelExplorerItemTypeEnum.STRATIGRAPHY:
                        logger.Debug("double click on design section node " + node.Name);
                        ExecuteStratigraphyPropertyCommand();
                        break;
                    case ModelExplorerItemTypeEnum.SOIL_LAYER:
                        logger.Debug("double click on design section node " + node.Name);
                        ExecuteSoilLayerPropertyCommand();
                        break;
                    // Unlike the soil and stratigraphy pairs above, the SDD root and a single SDD
                    // share one command. Both reach ExecuteSDDPropertyCommand.
                    case ModelExplorerItemTypeEnum.SDD_ROOT:
                    case ModelExplorerItemTypeEnum.SDD:
                        logger.Debug("double click on design section node " + node.Name);
                        ExecuteSDDPropertyCommand();
                        break;
                    // All five material root kinds (steel, concrete, rebar steel, user, wood) run
                    // the shared materials command. An individual MATERIAL node is handled
                    // separately just below.
                    case ModelExplorerItemTypeEnum.STEEL_ROOT:
                    case ModelExplorerItemTypeEnum.CONCRETE_ROOT:
                    case ModelExplorerItemTypeEnum.STEEL_REBAR_ROOT:
                    case ModelExplorerItemTypeEnum.USER_MATERIAL_ROOT:
                    case ModelExplorerItemTypeEnum.WOOD_ROOT:
                        logger.Debug("double click on design section node " + node.Name);
                        ExecuteMaterialsPropertyCommand();
                        break;
                    case ModelExplorerItemTypeEnum.MATERIAL:
                        logger.Debug("double click on design section node " + node.Name);
                        ExecuteMaterialPropertyCommand();
                        break;
                    // Both section root kinds run the shared sections command. SECTION and
                    // COMBINED_SECTION each have their own case and command after this one.
                    case ModelExplorerItemTypeEnum.GENERAL_SECTION_ROOT:
                    case ModelExplorerItemTypeEnum.TIEBACK_SECTION_ROOT:
                        logger.Debug("double click on design section node " + node.Name);
                        ExecuteSectionsPropertyCommand();
                        break;
                    case ModelExplorerItemTypeEnum.SECTION:
                        logger.Debug("double click on design section node " + node.Name);
                        ExecuteSectionPropertyCommand();
                        break;
                    // A combined section has a case separate from a plain SECTION, so it runs its
                    // own command.
                    case ModelExplorerItemTypeEnum.COMBINED_SECTION:
                        logger.Debug("double click on design section node " + node.Name);
                        ExecuteCombinedSectionPropertyCommand();
                        break;
                }
            }
        }
    }
}
