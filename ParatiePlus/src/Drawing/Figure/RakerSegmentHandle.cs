/*
 * Provides a segment drag handle for editing a raker, built either from a centre point with a
 * screen size or from a physical rectangle with screen offsets and fixed sizes. Both constructors
 * store the live RakerTO and clone a snapshot of it. The tooltip has a plain "Raker" title and
 * receives the snapshot once and the live copy on each update.
 */
using ParatiePlus.Drawing.Component;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows;
using System.Windows.Controls;
using ParatiePlus.Drawing;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;

namespace ParatiePlus.Drawing.Figure
{
    public class RakerSegmentHandle : BaseSegmentHandle
    {
        public RakerTO RakerTO;
        public RakerTO OriginalRakerTO;

        public RakerSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PointXZ centerP, double? widthS, double? heightS, RakerTO rakerTO) : base(geometryInfo, canvas, overlayedInfoCanvas, centerP, widthS, heightS)
        {
            RakerTO = rakerTO;
            // The snapshot is cloned once here, so OriginalRakerTO does not follow later edits to
            // RakerTO. The second constructor does the same.
            OriginalRakerTO = RakerTO.Clone(rakerTO);
        }
        public RakerSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PhysicalRect rect, double? deltaXScreen, double? deltaYScreen, double? fixedWidthScreen, double? fixedHeightScreen, RakerTO rakerTO) : base(geometryInfo, canvas, overlayedInfoCanvas, rect, deltaXScreen, deltaYScreen, fixedWidthScreen, fixedHeightScreen)
        {
            RakerTO = rakerTO;
            OriginalRakerTO = RakerTO.Clone(rakerTO);
        }

        protected override void CreateToolTipBox()
        {
            // The tooltip instance must exist before base.CreateToolTipBox and the RakerToolTip
            // casts that follow.
            ToolTipBox = new RakerToolTip();
            base.CreateToolTipBox();
            (ToolTipBox as RakerToolTip).Title = "Raker";
            (ToolTipBox as RakerToolTip).OriginalRakerTO = OriginalRakerTO;
        }

        protected override void UpdateToolTipBox()
        {
            // The tooltip is given the live copy only when one exists. Otherwise it keeps its
            // previous one.
            if (RakerTO != null)
            {
                (ToolTipBox as RakerToolTip).RakerTO = RakerTO;
            }
        }

    }
}
