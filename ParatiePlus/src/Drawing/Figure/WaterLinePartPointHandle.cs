/*
 * A point handle for a water line part. It keeps a new PointXZ built from its starting center in
 * OriginalCenterP, so the position before any move stays at hand, and it uses a
 * WaterLinePartToolTip as its tooltip box.
 */
using log4net;
using ParatiePlus.Drawing.Component;
using System.Windows.Controls;
using System.Reflection;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Util;

namespace ParatiePlus.Drawing.Figure
{
    public class WaterLinePartPointHandle : BasePointHandle
    {
        public PointXZ OriginalCenterP;

        public WaterLinePartPointHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, bool isFreePoint,
            PointXZ centerP)
            : base(geometryInfo, canvas, overlayedInfoCanvas, isFreePoint, centerP)
        {
            // This is built after the base constructor has set CenterP, so it holds the center as
            // it was passed in.
            OriginalCenterP = new PointXZ(CenterP);
        }

        public WaterLinePartPointHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, bool isFreePoint,
            PointXZ centerP, double? radiusS)
            : base(geometryInfo, canvas, overlayedInfoCanvas, isFreePoint, centerP, radiusS)
        {
            OriginalCenterP = new PointXZ(CenterP);
        }

        protected override void CreateToolTipBox()
        {
            // The tooltip instance is assigned before the base call so the base sets up this
            // object, and the title is set after that.
            ToolTipBox = new WaterLinePartToolTip();
            base.CreateToolTipBox();
            (ToolTipBox as WaterLinePartToolTip).Title = TopLinePartFigureRes.ToolTipTitle;
        }

        protected override void UpdateToolTipBox()
        {
            PointXZ point = CenterP;
        }

        #region Fields

        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion
    }
}
