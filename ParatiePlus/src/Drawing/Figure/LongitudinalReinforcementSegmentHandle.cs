/*
 * Ties a segment handle on the drawing canvas to a longitudinal reinforcement transfer object.
 * Each constructor keeps the live object and a clone taken at that moment. The tooltip gets the
 * clone once, when it is created, and gets the live object on every update.
 */
using System.Windows;
using System.Windows.Controls;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;

namespace ParatiePlus.Drawing.Figure
{
    public class LongitudinalReinforcementSegmentHandle : BaseSegmentHandle
    {
        public LongitudinalReinforcementTO LongitudinalReinforcementTO;
        public LongitudinalReinforcementTO OriginalLongitudinalReinforcementTO;

        public LongitudinalReinforcementSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PointXZ centerP, double? widthS, double? heightS, LongitudinalReinforcementTO longitudinalReinforcementTO) : base(geometryInfo, canvas, overlayedInfoCanvas, centerP, widthS, heightS)
        {
            LongitudinalReinforcementTO = longitudinalReinforcementTO;
            // The clone is a snapshot of the object's state at construction. Later edits go to the
            // live field, so this copy keeps the starting values. Both constructors take it the
            // same way.
            OriginalLongitudinalReinforcementTO = ParatiePlus.TransferObject.LongitudinalReinforcementTO.Clone(longitudinalReinforcementTO);
        }

        public LongitudinalReinforcementSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PhysicalRect rect, double? deltaXScreen, double? deltaYScreen, double? fixedWidthScreen, double? fixedHeightScreen, LongitudinalReinforcementTO longitudinalReinforcementTO) : base(geometryInfo, canvas, overlayedInfoCanvas, rect, deltaXScreen, deltaYScreen, fixedWidthScreen, fixedHeightScreen)
        {
            LongitudinalReinforcementTO = longitudinalReinforcementTO;
            OriginalLongitudinalReinforcementTO = ParatiePlus.TransferObject.LongitudinalReinforcementTO.Clone(longitudinalReinforcementTO);
        }

        protected override void CreateToolTipBox()
        {
            // ToolTipBox is assigned before the base call, so whatever the base does with
            // ToolTipBox applies to this LongitudinalReinforcementToolTip. The casts below rely on
            // that type.
            ToolTipBox = new LongitudinalReinforcementToolTip();
            base.CreateToolTipBox();
            ((LongitudinalReinforcementToolTip)ToolTipBox).Title = "LongitudinalReinforcement";
            ((LongitudinalReinforcementToolTip)ToolTipBox).OriginalLongitudinalReinforcementTO = OriginalLongitudinalReinforcementTO;
        }

        protected override void UpdateToolTipBox()
        {
            // The update is guarded by the snapshot, not the live object. With no clone, the
            // tooltip never receives the live transfer object.
            if (OriginalLongitudinalReinforcementTO != null)
            {
                ((LongitudinalReinforcementToolTip)ToolTipBox).LongitudinalReinforcementTO = LongitudinalReinforcementTO;
            }
        }        
    }
}
