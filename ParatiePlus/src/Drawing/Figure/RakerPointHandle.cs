/*
 * Provides a point drag handle for editing a raker. It holds the live RakerTO being edited and a
 * clone taken when the handle is built. The tooltip is titled with the original raker's name and
 * is given the original copy once and the live copy on each update, so it can show both.
 */
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Windows;
using System.Windows.Controls;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlusModel.Model.PhysicalQuantities;
using log4net;

namespace ParatiePlus.Drawing.Figure
{
    public class RakerPointHandle : BasePointHandle
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(RakerPointHandle));

        public RakerTO RakerTO;
        public RakerTO OriginalRakerTO;

        public RakerPointHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, bool isFreePoint, PointXZ centerP, RakerTO rakerTO) : base(geometryInfo, canvas, overlayedInfoCanvas, isFreePoint, centerP)
        {
            RakerTO = rakerTO;
            // The snapshot is cloned once at construction. Later changes to RakerTO leave it
            // unchanged.
            OriginalRakerTO = RakerTO.Clone(rakerTO);
        }

        protected override void CreateToolTipBox()
        {
            // ToolTipBox is assigned before the base call, so the base class and the casts below
            // work on a RakerToolTip.
            ToolTipBox = new RakerToolTip();
            base.CreateToolTipBox();
            (ToolTipBox as RakerToolTip).Title = "Raker <" + OriginalRakerTO.Name + ">";
            (ToolTipBox as RakerToolTip).OriginalRakerTO = OriginalRakerTO;

        }

        protected override void UpdateToolTipBox()
        {
            // The tooltip keeps its last live copy when RakerTO is null.
            if (RakerTO != null)
            {
                (ToolTipBox as RakerToolTip).RakerTO = RakerTO;
            }
        }
    }
}
