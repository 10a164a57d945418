/*
 * A segment handle for a combined wall element that holds two things: the transfer object being
 * edited, and a clone of it taken at construction. The base handle supplies the geometry. This
 * class supplies a combined-wall tooltip whose title and original data come from the clone, and
 * whose current data is refreshed from the edited transfer object on each update.
 * CalculatePhysicalX gives the handle's horizontal anchor.
 */
using ParatiePlus.Drawing.ContextMenu;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParatiePlus.Drawing.Figure
{
    public class CombinedWallElementSegmentHandle : BaseSegmentHandle
    {
        public CombinedWallElementTO CombinedWallElementTO;
        public CombinedWallElementTO OriginalCombinedWallElementTO;

        /// <summary>
        /// Only the Z of centerP is used; X is recomputed from the transfer object with
        /// CalculatePhysicalX.
        /// </summary>
        public CombinedWallElementSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas,
            PointXZ centerP, double? widthS, double? heightS, CombinedWallElementTO combinedWallElementTO)
            : base(geometryInfo, canvas, overlayedInfoCanvas, 
                  new PointXZ(CalculatePhysicalX(combinedWallElementTO), centerP.Z), 
                  widthS, heightS)
        {
            CombinedWallElementTO = combinedWallElementTO;
            // The clone is taken once, here, so later edits to CombinedWallElementTO leave
            // OriginalCombinedWallElementTO as the reference shown in the tooltip.
            OriginalCombinedWallElementTO = CombinedWallElementTO.Clone(combinedWallElementTO);
        } 
        
        public CombinedWallElementSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas,
            PhysicalRect rect, double? deltaXScreen, double? deltaYScreen, double? fixedWidthScreen, double? fixedHeightScreen, 
            CombinedWallElementTO combinedWallElementTO):base(geometryInfo, canvas, overlayedInfoCanvas, rect, deltaXScreen, deltaYScreen, fixedWidthScreen, fixedHeightScreen)
        {
            CombinedWallElementTO = combinedWallElementTO;
            OriginalCombinedWallElementTO = CombinedWallElementTO.Clone(combinedWallElementTO);
        }

        //*****************************************************
        protected override void CreateToolTipBox()
        {
            // ToolTipBox is assigned before the base call, so that call works on this
            // combined-wall tooltip instance.
            ToolTipBox = new ParatiePlus.Drawing.Component.CombinedWallElementToolTip();
            base.CreateToolTipBox();
            (ToolTipBox as ParatiePlus.Drawing.Component.CombinedWallElementToolTip).Title = "CWall Element <" + OriginalCombinedWallElementTO.Name + ">";
            (ToolTipBox as ParatiePlus.Drawing.Component.CombinedWallElementToolTip).OriginalCombinedWallElementTO = OriginalCombinedWallElementTO;
        }

        //*****************************************************
        protected override void UpdateToolTipBox()
        {
            // Without an original snapshot the tooltip's current data is left unchanged.
            if (OriginalCombinedWallElementTO != null)
            {
                (ToolTipBox as ParatiePlus.Drawing.Component.CombinedWallElementToolTip).CombinedWallElementTO = CombinedWallElementTO;
            }
        }

        //*****************************************************
        #region calculate

        public static PhysicalLength CalculatePhysicalX(CombinedWallElement combinedWallElement)
        {
            // Unlike the figure's method, this adds no section spacing and does not subtract half
            // the width, so the result is the wall line, shifted only when connected to a slave
            // node. For example, wall X 10 and section width 0.8 give 10, or 10.4 or 9.6 when
            // connected, depending on the sign of the exit cosine. A null element or section gives
            // 0.
            if (combinedWallElement != null && combinedWallElement.Section != null)
            {
                double xCenter = combinedWallElement.Wall.X.Value.Value;
                double xDisplacement = 0;
                double widthCenter = ModelAnalyzer.CalculateCombinedWallSectionWidth(combinedWallElement.Section).Value.Value;

                if (combinedWallElement.IsConnectedToSlaveNode)
                {
                    xDisplacement = widthCenter * 0.5;
                    if (combinedWallElement.Wall.ExitCosine.Value.Value < 0)
                    {
                        xDisplacement *= -1;
                    }
                }

                return new PhysicalLength(xCenter + xDisplacement);
            }
            else
            {
                return new PhysicalLength(0.0);
            }
        }

        #endregion
        //*****************************************************
    }
}
