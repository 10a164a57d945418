/*
 * Provides a point handle for a fixed support transfer object, with a tooltip that shows the
 * support's values. The constructor stores the TO and what FixedSupportTO.Clone returns for it.
 * CreateToolTipBox takes the tooltip title from the clone's name and hands the clone to the
 * tooltip. UpdateToolTipBox passes the current TO whenever one is set.
 */
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using System.Net.Mail;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using log4net;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Drawing.Figure
{
    public class FixedSupportPointHandle : BasePointHandle
    {
        static readonly ILog logger = LogManager.GetLogger(typeof(FixedSupportPointHandle));
        public FixedSupportTO FixedSupportTO;
        public FixedSupportTO OriginalFixedSupportTO;
        

        public FixedSupportPointHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, bool isFreePoint, PointXZ centerP, FixedSupportTO fixedSupportTO) : base(geometryInfo, canvas, overlayedInfoCanvas, isFreePoint, centerP)
        {
            this.FixedSupportTO = fixedSupportTO;
            // Cloned once here; the tooltip's title and original values come from this object, not
            // from FixedSupportTO.
            this.OriginalFixedSupportTO = FixedSupportTO.Clone(this.FixedSupportTO);
        }
        protected override void CreateToolTipBox()
        {
            // Assigned before base.CreateToolTipBox so the base set-up works on this
            // FixedSupportToolTip, which the casts below expect.
            this.ToolTipBox = new FixedSupportToolTip();
            base.CreateToolTipBox();
            (this.ToolTipBox as FixedSupportToolTip).Title = "Fixed Support <" + this.OriginalFixedSupportTO.Name + ">";
            (this.ToolTipBox as FixedSupportToolTip).OriginalFixedSupportTO = this.OriginalFixedSupportTO;
        }
        protected override void UpdateToolTipBox()
        {
            // With a null TO the tooltip keeps whatever TO it held before.
            if (this.FixedSupportTO != null)
            {
                (this.ToolTipBox as FixedSupportToolTip).FixedSupportTO = this.FixedSupportTO;
            }
        }
    }
}
