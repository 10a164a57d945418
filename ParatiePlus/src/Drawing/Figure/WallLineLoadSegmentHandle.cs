/*
 * Holds a wall line load's live transfer object and a clone taken when the handle is built.
 * CreateToolTipBox gives the tooltip the clone's name as its title and the clone itself, and
 * UpdateToolTipBox hands it the live object.
 */
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.Figure
{
    /// <summary>
    /// Segment handle of a wall line load, moved up and down to change its elevation; written like
    /// WallSurchargeSegmentHandle.
    /// </summary>
    public class WallLineLoadSegmentHandle : BaseSegmentHandle
    {
        public WallLineLoadTO WallLineLoadTO;
        /// <summary>
        /// Cloned once in the constructor; the tooltip's title and original values are read from
        /// this copy.
        /// </summary>
        public WallLineLoadTO OriginalWallLineLoadTO;

        public WallLineLoadSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas,
            PointXZ centerP, double? widthS, double? heightS, WallLineLoadTO wallLineLoadTO)
            : base(geometryInfo, canvas, overlayedInfoCanvas, centerP, widthS, heightS)
        {
            WallLineLoadTO = wallLineLoadTO;
            OriginalWallLineLoadTO = TransferObject.WallLineLoadTO.Clone(wallLineLoadTO);
        }

        protected override void CreateToolTipBox()
        {
            // The casts below and in UpdateToolTipBox rely on ToolTipBox being a
            // WallLineLoadToolTip.
            ToolTipBox = new WallLineLoadToolTip();
            base.CreateToolTipBox();

            (ToolTipBox as WallLineLoadToolTip).Title = "WallLineLoad <" + OriginalWallLineLoadTO.Name + ">";
            (ToolTipBox as WallLineLoadToolTip).OriginalWallLineLoadTO = OriginalWallLineLoadTO;
        }

        protected override void UpdateToolTipBox()
        {
            // A null WallLineLoadTO leaves the tooltip with the object it was last given.
            if (WallLineLoadTO != null)
            {
                (ToolTipBox as WallLineLoadToolTip).WallLineLoadTO = WallLineLoadTO;
            }
        }
    }
}
