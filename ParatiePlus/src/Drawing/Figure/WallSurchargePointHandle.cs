/*
 * Drag handle at a point of a wall surcharge. It keeps the live WallSurchargeTO being edited next
 * to a clone made when the handle is built, and passes both to a WallSurchargeToolTip.
 */
using log4net;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParatiePlus.Drawing.Figure
{
    public class WallSurchargePointHandle : BasePointHandle
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(WallSurchargePointHandle));

        public WallSurchargeTO WallSurchargeTO;
        /// <summary>
        /// Clone made in the constructor; it supplies the tooltip title and the tooltip's
        /// OriginalWallSurchargeTO.
        /// </summary>
        public WallSurchargeTO OriginalWallSurchargeTO;

        public WallSurchargePointHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas,
            bool isFreePoint, PointXZ centerP, WallSurchargeTO wallSurchargeTO)
            : base(geometryInfo, canvas, overlayedInfoCanvas, isFreePoint, centerP)
        {
            WallSurchargeTO = wallSurchargeTO;
            OriginalWallSurchargeTO = TransferObject.WallSurchargeTO.Clone(wallSurchargeTO);
        }

        protected override void CreateToolTipBox()
        {
            // Created before base.CreateToolTipBox() runs; the casts below rely on ToolTipBox
            // being a WallSurchargeToolTip.
            ToolTipBox = new WallSurchargeToolTip();
            base.CreateToolTipBox();

            (ToolTipBox as WallSurchargeToolTip).Title = "WallSurcharge <" + OriginalWallSurchargeTO.Name + ">";
            (ToolTipBox as WallSurchargeToolTip).OriginalWallSurchargeTO = OriginalWallSurchargeTO;
        }

        protected override void UpdateToolTipBox()
        {
            // With no live transfer object, the tooltip keeps the data it last received.
            if (WallSurchargeTO != null)
            {
                (ToolTipBox as WallSurchargeToolTip).WallSurchargeTO = WallSurchargeTO;
            }
        }

    }
}
