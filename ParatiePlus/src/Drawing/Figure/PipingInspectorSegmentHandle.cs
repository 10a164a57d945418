/*
 * Segment handle for the piping inspector box: each constructor forwards its geometry unchanged to
 * BaseSegmentHandle, then stores the given view port and a clone of it taken at construction.
 */
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using log4net;
using ParatiePlusModel.Model;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParatiePlus.Drawing.Figure
{
    public class PipingInspectorSegmentHandle : BaseSegmentHandle
    {
        public PipingInspectorSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PointXZ centerP, double? widthS, double? heightS, ViewPortTO viewPortTO
        ) :
            base(geometryInfo, canvas, overlayedInfoCanvas, centerP, widthS, heightS)
        {
            ViewPortTO = viewPortTO;
            // The copy keeps the starting extent. Both tooltip overrides are empty, so this handle
            // shows no tooltip box.
            OriginalViewPortTO = ViewPortTO.Clone(viewPortTO);
        }
        /// <summary>
        /// Rectangle-based variant: the base handle is placed from a physical rect, optional screen
        /// offsets and optional fixed screen sizes, while the view port bookkeeping matches the
        /// point-based constructor.
        /// </summary>
        public PipingInspectorSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PhysicalRect rect, double? deltaXScreen, double? deltaYScreen, double? fixedWidthScreen, double? fixedHeightScreen, ViewPortTO viewPortTO) : 
            base(geometryInfo, canvas, overlayedInfoCanvas, rect, deltaXScreen, deltaYScreen, fixedWidthScreen, fixedHeightScreen)
        {
            ViewPortTO = viewPortTO;
            OriginalViewPortTO = ViewPortTO.Clone(viewPortTO);
        }


        public ViewPortTO ViewPortTO { get; set; }
        public ViewPortTO OriginalViewPortTO { get; set; }

        /// <summary>
        /// Overriding without calling base skips the base class's own tooltip creation step for
        /// this handle.
        /// </summary>
        protected override void CreateToolTipBox()
        {
            
        }
        protected override void UpdateToolTipBox()
        {
        }

    }
}
