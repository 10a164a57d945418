/*
 * Segment handle for a geogrid with the same tooltip pairing as the point handle: GeogridTO is the
 * instance passed in and OriginalGeogridTO the result of GeogridTO.Clone at construction. Two
 * constructors cover the base class's two layouts, a centre point with optional width and height,
 * or a rectangle with screen offsets and fixed sizes. Both then store the transfer objects the
 * same way, and the tooltip shows the name from the clone while updates pass the live object.
 */
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParatiePlus.Drawing.Figure
{
    /// <summary>
    /// Geogrid替代handle
    /// </summary>
    public class GeogridSegmentHandle : BaseSegmentHandle
    {
        public GeogridTO GeogridTO;

        public GeogridTO OriginalGeogridTO;


        /// <summary>
        /// 包含了参数水平竖直宽度并初始化,这个方法被作为构造函数使用
        /// </summary>
        /// <param name="geometryInfo">包含了画布和模型的数据</param>
        /// <param name="canvas">画布元素</param>
        /// <param name="centerP">P点坐标</param>
        /// <param name="widthS">横向宽度</param>
        /// <param name="heightS">纵向宽度</param>
        public GeogridSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PointXZ centerP, double? widthS, double? heightS, GeogridTO geogridTO)
            : base(geometryInfo, canvas, overlayedInfoCanvas, centerP, widthS, heightS)
        {
            GeogridTO = geogridTO;
            // Clone is called on the passed-in object once, here at construction; the tooltip
            // title is later built from this result.
            OriginalGeogridTO = GeogridTO.Clone(geogridTO);
        }

        /// <summary>
        /// 构造函数，将坐标转成屏幕坐标然后计算屏幕各个图元的坐标
        /// </summary>
        /// <param name="geometryInfo">包含了画布和模型的数据</param>
        /// <param name="canvas">画布元素</param>
        /// <param name="rect">矩形的坐标</param>
        /// <param name="deltaXScreen">矩形的水平偏移量，这个用来计算合适的图标显示位置</param>
        /// <param name="deltaYScreen">矩形的竖直偏移量，这个用来计算合适的图标显示位置</param>
        /// <param name="fixedWidthScreen">倾斜矩形的水平宽度</param>
        /// <param name="fixedHeightScreen">倾斜矩形的竖直宽度</param>
        public GeogridSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PhysicalRect rect, double? deltaXScreen, double? deltaYScreen, double? fixedWidthScreen, double? fixedHeightScreen, GeogridTO geogridTO)
            : base(geometryInfo, canvas, overlayedInfoCanvas, rect, deltaXScreen, deltaYScreen, fixedWidthScreen, fixedHeightScreen)
        {
            // Same storage as the other constructor; only the geometry handed to the base class
            // differs.
            GeogridTO = geogridTO;
            OriginalGeogridTO = GeogridTO.Clone(geogridTO);
        }


        protected override void CreateToolTipBox()
        {
            // Setting ToolTipBox first makes the base setup act on a GeogridToolTip, which the
            // title and original-data lines then cast to.
            ToolTipBox = new GeogridToolTip();
            base.CreateToolTipBox();
            (ToolTipBox as GeogridToolTip).Title = "Geogrid <" + OriginalGeogridTO.Name + ">";
            (ToolTipBox as GeogridToolTip).OriginalGeogridTO = OriginalGeogridTO;
        }

        protected override void UpdateToolTipBox()
        {
            // Skips the update when GeogridTO is null, keeping whatever the tooltip last received.
            if (GeogridTO != null)
            {
                (ToolTipBox as GeogridToolTip).GeogridTO = GeogridTO;
            }
        }
    }
}
