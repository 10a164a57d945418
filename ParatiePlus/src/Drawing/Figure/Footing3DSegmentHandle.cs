/*
 * A segment handle for a 3D footing, built either from a physical centre point with an optional
 * screen size, or from a physical rectangle with optional screen offsets and fixed sizes. Both
 * constructors pass the geometry to BaseSegmentHandle, keep the live Footing3DTO, and keep the
 * result of Footing3DTO.Clone as OriginalFooting3DTO. The handle shows a Footing3DToolTip that
 * receives the original values once, when it is created, and the current transfer object on each
 * update.
 */
using log4net;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using System.Windows;

namespace ParatiePlus.Drawing.Figure
{
    public class Footing3DSegmentHandle : BaseSegmentHandle
    {
        public Footing3DTO Footing3DTO;
        public Footing3DTO OriginalFooting3DTO;

        public Footing3DSegmentHandle(GeometryInfo geometryInfo, System.Windows.Controls.Canvas canvas, System.Windows.Controls.Canvas overlayedInfoCanvas, PointXZ centerP,
                            double? widthS, double? heightS, Footing3DTO footing3DTO)
                            : base(geometryInfo, canvas, overlayedInfoCanvas, centerP, widthS, heightS)
        {
            Footing3DTO = footing3DTO;
            // The clone is taken once, at construction, so the tool tip's original values describe
            // the footing as it was when the handle appeared.
            OriginalFooting3DTO = Footing3DTO.Clone(footing3DTO);
        }

        public Footing3DSegmentHandle(GeometryInfo geometryInfo, System.Windows.Controls.Canvas canvas, System.Windows.Controls.Canvas overlayedInfoCanvas, PhysicalRect rect,
                                        double? deltaXScreen, double? deltaYScreen, double? fixedWidthScreen, double? fixedHeightScreen, Footing3DTO footing3DTO) 
                                        : base(geometryInfo, canvas, overlayedInfoCanvas, rect, deltaXScreen, deltaYScreen, fixedWidthScreen, fixedHeightScreen)
        {
            Footing3DTO = footing3DTO;
            OriginalFooting3DTO = Footing3DTO.Clone(footing3DTO);
        }

        protected override void CreateToolTipBox()
        {
            // ToolTipBox is assigned before the base call, so the base implementation works on
            // this tool tip type.
            ToolTipBox = new Footing3DToolTip();
            base.CreateToolTipBox();
            (ToolTipBox as Footing3DToolTip).Title = "Footing 3D";
            (ToolTipBox as Footing3DToolTip).OriginalFooting3DTO = OriginalFooting3DTO;
        }

        protected override void UpdateToolTipBox()
        {
            // When Footing3DTO is null, the tool tip keeps its last values instead of being
            // cleared.
            if (Footing3DTO != null)
                (ToolTipBox as Footing3DToolTip).Footing3DTO = Footing3DTO;
        }
    }
}
