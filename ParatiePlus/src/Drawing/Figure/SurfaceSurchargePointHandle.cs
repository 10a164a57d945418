/*
 * Point handle for a surface surcharge that carries the surcharge's transfer object for its tool
 * tip. The constructor stores the object passed in and keeps the result of
 * SurfaceSurchargeTO.Clone as the original. The tool tip receives that original once, on creation,
 * and each UpdateToolTipBox then hands it the current object.
 */
using log4net;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.Figure
{
    public class SurfaceSurchargePointHandle : BasePointHandle
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SurfaceSurchargePointHandle));

        public SurfaceSurchargeTO SurfaceSurchargeTO;
        public SurfaceSurchargeTO OriginalSurfaceSurchargeTO;

        public SurfaceSurchargePointHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, bool isFreePoint, PointXZ centerP, SurfaceSurchargeTO surfaceSurchargeTO)
            : base(geometryInfo, canvas, overlayedInfoCanvas, isFreePoint, centerP)
        {
            SurfaceSurchargeTO = surfaceSurchargeTO;

            OriginalSurfaceSurchargeTO = SurfaceSurchargeTO.Clone(surfaceSurchargeTO);
        }
        /// <summary>
        /// The SurfaceSurchargeToolTip is assigned before the base call. UpdateToolTipBox casts to
        /// that type, so it relies on this method having run first.
        /// </summary>
        protected override void CreateToolTipBox()
        {
            ToolTipBox = new SurfaceSurchargeToolTip();
            base.CreateToolTipBox();

            ((SurfaceSurchargeToolTip)ToolTipBox).Title = "SurfaceSurcharge";

            ((SurfaceSurchargeToolTip)ToolTipBox).OriginalSurfaceSurchargeTO = OriginalSurfaceSurchargeTO;
        }
        protected override void UpdateToolTipBox()
        {
            if (SurfaceSurchargeTO != null)
            {
                ((SurfaceSurchargeToolTip)ToolTipBox).SurfaceSurchargeTO = SurfaceSurchargeTO;
            }
        }
    }
}
