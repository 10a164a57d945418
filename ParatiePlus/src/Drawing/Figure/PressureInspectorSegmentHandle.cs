/*
 * Provides a segment-style drag handle tied to a view port transfer object. At construction it
 * keeps a cloned snapshot of the view port next to the live one. Both tooltip hooks are empty, so
 * the handle shows no tooltip.
 */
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
    public class PressureInspectorSegmentHandle : BaseSegmentHandle
    {
        public PressureInspectorSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PointXZ centerP, double? widthS, double? heightS, ViewPortTO viewPortTO) : base(geometryInfo, canvas, overlayedInfoCanvas, centerP, widthS, heightS)
        {
            ViewPortTO = viewPortTO;
            // The clone is taken once, here, so OriginalViewPortTO keeps the state from before any
            // edit, while ViewPortTO may change.
            OriginalViewPortTO = ViewPortTO.Clone(viewPortTO);
        }
        public PressureInspectorSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PhysicalRect rect, double? deltaXScreen, double? deltaYScreen, double? fixedWidthScreen, double? fixedHeightScreen, ViewPortTO viewPortTO) : base(geometryInfo, canvas, overlayedInfoCanvas, rect, deltaXScreen, deltaYScreen, fixedWidthScreen, fixedHeightScreen)
        {
            ViewPortTO = viewPortTO;
            OriginalViewPortTO = ViewPortTO.Clone(viewPortTO);
        }

        public ViewPortTO ViewPortTO { get; set; }
        public ViewPortTO OriginalViewPortTO { get; set; }

        /// <summary>
        /// This empty override stops the base class from creating a tooltip for this handle.
        /// UpdateToolTipBox below is emptied the same way.
        /// </summary>
        protected override void CreateToolTipBox()
        {
        }
        protected override void UpdateToolTipBox()
        {
        }
    }
}
