/*
 * A point handle for a leader, built on BasePointHandle. It carries the leader's transfer object
 * plus the value LeaderTO.Clone returned when the handle was created. Its tool-tip box is a bare
 * UIElement and the update method is empty, so it shows no tool-tip content.
 */
using System.Windows;
using System.Windows.Controls;
using log4net;
using ParatiePlusModel.Model;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Drawing.Figure
{
    public class LeaderPointHandle : BasePointHandle
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(LeaderPointHandle));

        public LeaderPointHandle(GeometryInfo geometryInfo,
            Canvas canvas,
            Canvas overlayedInfoCanvas,
            bool isFreePoint,
            PointXZ centerP,
            LeaderTO leaderTO) : base(geometryInfo, canvas, overlayedInfoCanvas, isFreePoint, centerP)
        {
            LeaderTO = leaderTO;

            OriginalLeaderTO = LeaderTO.Clone(leaderTO);
        }

        public LeaderTO LeaderTO { get; set; }
        public LeaderTO OriginalLeaderTO { get; set; }

        protected override void CreateToolTipBox()
        {
            ToolTipBox = new UIElement();
        }

        protected override void UpdateToolTipBox()
        {


        }

    }
}
