/*
 * Point handle for a geogrid that carries two transfer objects for its tooltip: the one passed in,
 * and the result of GeogridTO.Clone taken when the handle is built. The tooltip gets its title and
 * OriginalGeogridTO from the clone once at creation, while UpdateToolTipBox hands it the live
 * GeogridTO on each update.
 */
using log4net;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParatiePlus.Drawing.Figure
{
    /// <summary>
    /// Geogrid节点替代类
    /// </summary>
    public class GeogridPointHandle : BasePointHandle
    {
        public GeogridTO GeogridTO;

        public GeogridTO OriginalGeogridTO;

        /// <summary>
        /// Geogrid端点的数据
        /// </summary>
        /// <param name="geometryInfo"></param>
        /// <param name="canvas"></param>
        /// <param name="isFreePoint"></param>
        /// <param name="centerP"></param>
        public GeogridPointHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, bool isFreePoint, PointXZ centerP, GeogridTO geogridTO) : base(geometryInfo, canvas, overlayedInfoCanvas, isFreePoint, centerP)
        {
            GeogridTO = geogridTO;
            OriginalGeogridTO = GeogridTO.Clone(geogridTO);
        }

        protected override void CreateToolTipBox()
        {
            ToolTipBox = new GeogridToolTip();
            // ToolTipBox is assigned before the base call so the base setup acts on the
            // GeogridToolTip, which the casts below rely on.
            base.CreateToolTipBox();
            (ToolTipBox as GeogridToolTip).Title = "Geogrid <" + OriginalGeogridTO.Name + ">";
            (ToolTipBox as GeogridToolTip).OriginalGeogridTO = OriginalGeogridTO;
        }

        protected override void UpdateToolTipBox()
        {
            // A null GeogridTO leaves the tooltip's current values in place.
            if(GeogridTO != null)
            {
                (ToolTipBox as GeogridToolTip).GeogridTO = GeogridTO;
            }
        }

        private static readonly ILog logger = LogManager.GetLogger(typeof(GeogridPointHandle));
    }
}
