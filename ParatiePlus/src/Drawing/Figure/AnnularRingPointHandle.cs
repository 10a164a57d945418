/*
 * A point handle that carries the annular ring transfer object being edited together with the
 * object AnnularRingTO.Clone returned at construction. Its tooltip shows the constructed object's
 * name in the title and receives both objects.
 */
using log4net;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.Figure
{
    public class AnnularRingPointHandle : BasePointHandle
    {
        public AnnularRingTO AnnularRingTO;
        /// <summary>
        /// Taken once in the constructor and never replaced, so the tooltip title keeps the name
        /// the ring had then.
        /// </summary>
        public AnnularRingTO OriginalAnnularRingTO;

        public AnnularRingPointHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, 
            bool isFreePoint, PointXZ centerP, AnnularRingTO annularRingTO)
            : base(geometryInfo, canvas, overlayedInfoCanvas, isFreePoint, centerP)
        {
            this.AnnularRingTO = annularRingTO;
            this.OriginalAnnularRingTO = AnnularRingTO.Clone(annularRingTO);
        }

        private static readonly ILog logger = LogManager.GetLogger(typeof(AnnularRingPointHandle));

        protected override void CreateToolTipBox()
        {
            // ToolTipBox is set before the base call, and the casts below rely on it being an
            // AnnularRingToolTip.
            this.ToolTipBox = new AnnularRingToolTip();
            base.CreateToolTipBox();
            (this.ToolTipBox as AnnularRingToolTip).Title = "Annular Ring <" + OriginalAnnularRingTO.Name + ">";
            (this.ToolTipBox as AnnularRingToolTip).OriginalAnnularRingTO = OriginalAnnularRingTO;
        }

        protected override void UpdateToolTipBox()
        {
            // With a null AnnularRingTO the tooltip keeps whatever object it was last given.
            if (this.AnnularRingTO != null)
            {
                (this.ToolTipBox as AnnularRingToolTip).AnnularRingTO = AnnularRingTO;
            }
        }
    }
}
