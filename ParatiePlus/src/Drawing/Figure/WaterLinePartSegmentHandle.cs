/*
 * A segment handle for a water line part. It holds the live transfer object and a clone made when
 * the handle is built. When the tooltip is created it receives the clone, and each update hands it
 * the live object, so it has both the original and the current values.
 */
using log4net;
using System.Windows.Controls;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;

namespace ParatiePlus.Drawing.Figure
{
    public class WaterLinePartSegmentHandle : BaseSegmentHandle
    {
        public WaterLinePartTO WaterLinePartTO;
        public WaterLinePartTO OriginalWaterLinePartTO;

        public WaterLinePartSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PointXZ centerP,
            double? widthS, double? heightS, WaterLinePartTO waterLinePartTO)
            : base(geometryInfo, canvas, overlayedInfoCanvas, centerP, widthS, heightS)
        {
            WaterLinePartTO = waterLinePartTO;
            // The clone is a snapshot taken at construction; edits made later through
            // WaterLinePartTO are meant to leave it as it was.
            OriginalWaterLinePartTO = ParatiePlus.TransferObject.WaterLinePartTO.Clone(waterLinePartTO);
        }

        public WaterLinePartSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PhysicalRect rect,
                double? deltaXScreen, double? deltaYScreen, double? fixedWidthScreen, double? fixedHeightScreen, WaterLinePartTO waterLinePartTO)
            : base(geometryInfo, canvas, overlayedInfoCanvas, rect, deltaXScreen, deltaYScreen, fixedWidthScreen, fixedHeightScreen)
        {
            WaterLinePartTO = waterLinePartTO;
            OriginalWaterLinePartTO = ParatiePlus.TransferObject.WaterLinePartTO.Clone(waterLinePartTO);
        }


        protected override void CreateToolTipBox()
        {
            // Assigned before the base call so the base sets up this WaterLinePartToolTip, then
            // the title and the original are set on it.
            ToolTipBox = new WaterLinePartToolTip();
            base.CreateToolTipBox();

            (ToolTipBox as WaterLinePartToolTip).Title = "WaterLine";
            (ToolTipBox as WaterLinePartToolTip).OriginalWaterLinePartTO = OriginalWaterLinePartTO;
        }

        protected override void UpdateToolTipBox()
        {
            // With no live transfer object the tooltip keeps whatever it last showed.
            if (WaterLinePartTO != null)
            {
                (ToolTipBox as WaterLinePartToolTip).WaterLinePartTO = WaterLinePartTO;
            }
        }

    }
}
