/*
 * Drag handle for a spring point that keeps two copies of the spring: the live SpringTO, which is
 * edited while the handle is in use, and a clone taken when the handle is created. The tooltip
 * gets its title and the original copy once at creation, and receives the live copy on each
 * update.
 */
using log4net;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.Figure
{
    public class SpringPointHandle : BasePointHandle
    {
        private static readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public SpringTO SpringTO;
        /// <summary>
        /// Snapshot taken in the constructor, so the tooltip can compare it with the live values.
        /// </summary>
        public SpringTO OriginalSpringTO;

        public SpringPointHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, bool isFreePoint,
            PointXZ centerP, SpringTO springTO) : base(geometryInfo, canvas, overlayedInfoCanvas, isFreePoint, centerP)
        {
            this.SpringTO = springTO;
            this.OriginalSpringTO = SpringTO.Clone(springTO);
        }

        protected override void CreateToolTipBox()
        {
            // The SpringToolTip is created first, and the base setup then runs on it; the title
            // and the original snapshot are set after the base call returns.
            ToolTipBox = new SpringToolTip();

            base.CreateToolTipBox();
            (ToolTipBox as SpringToolTip).Title = "Spring <" + OriginalSpringTO.Name + ">";
            (ToolTipBox as SpringToolTip).OriginalSpringTO = OriginalSpringTO;
        }

        /// <summary>
        /// Only the live copy is pushed on update, and only when it is not null; the original stays
        /// as it was set at creation.
        /// </summary>
        protected override void UpdateToolTipBox()
        {
            if (SpringTO != null)
            {
                (ToolTipBox as SpringToolTip).SpringTO = SpringTO;
            }
        }
    }
}
