/*
 * A segment handle for a soil layer, with two constructors matching the base class: one takes a
 * centre point and an optional screen size, the other a physical rectangle with screen offsets and
 * fixed sizes. Both store the layer's transfer object and a SoilLayerTO.Clone copy, and the
 * tooltip hooks are left empty.
 */
using System.Windows;
using System.Windows.Controls;
using ParatiePlusModel.Model;
using ParatiePlus.TransferObject;
using ParatiePlus.Drawing.Util;

namespace ParatiePlus.Drawing.Figure
{
    public class SoilLayerSegmentHandle : BaseSegmentHandle
    {
        public SoilLayerTO SoilLayerTO;
        public SoilLayerTO OriginalSoilLayerTO;

        public SoilLayerSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas,
                         PointXZ centerP, double? widthS, double? heightS, SoilLayerTO soilLayerTO)
            : base(geometryInfo, canvas, overlayedInfoCanvas, centerP, widthS, heightS)
        {
            this.SoilLayerTO = soilLayerTO;
            this.OriginalSoilLayerTO = SoilLayerTO.Clone(soilLayerTO);
        }

        public SoilLayerSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas
            , PhysicalRect rect, double? deltaXScreen, double? deltaYScreen, double? fixedWidthScreen, double? fixedHeightScreen, SoilLayerTO soilLayerTO)
            : base(geometryInfo, canvas, overlayedInfoCanvas, rect, deltaXScreen, deltaYScreen, fixedWidthScreen, fixedHeightScreen)
        {

            this.SoilLayerTO = soilLayerTO;
            this.OriginalSoilLayerTO = SoilLayerTO.Clone(soilLayerTO);
        }



        #region font

        /// <summary>
        /// Empty overrides, so no tooltip box is created or updated for this handle.
        /// </summary>
        protected override void CreateToolTipBox() { }
        protected override void UpdateToolTipBox() { }

        #endregion font
    }
}
