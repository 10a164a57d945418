/*
 * Draws a geopile element as a segment handle whose horizontal position comes from the pile's own
 * X value, while the vertical centre is taken from the caller. Each handle keeps the live
 * GeopileTO and a second object obtained through GeopileTO.Clone at construction. The tooltip is
 * titled with that second object's name and is given both objects: the clone when created, the
 * live one on each update.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ParatiePlus.Drawing.Component;
using log4net;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Drawing.Figure
{
    /// <summary>
    /// Classe che raccoglie le informazioni e gli oggetti geometrici dei micropali. 
    /// </summary>
    public class GeopileSegmentHandle : BaseSegmentHandle
    {
        public GeopileTO GeopileTO;

        public GeopileTO OriginalGeopileTO;

        /// <summary>
        /// The X of centerP is ignored: the base receives a point whose X is
        /// CalculatePhysicalX(geopileTO) and whose Z is centerP.Z.
        /// </summary>
        public GeopileSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PointXZ centerP, double? widthS, double? heightS, GeopileTO geopileTO) : 
            base(geometryInfo, canvas, overlayedInfoCanvas, new PointXZ(CalculatePhysicalX(geopileTO), centerP.Z), widthS, heightS)
        {
            GeopileTO = geopileTO;
            OriginalGeopileTO = GeopileTO.Clone(geopileTO);
        }

        public GeopileSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PhysicalRect rect, double? deltaXScreen = null, 
            double? deltaYScreen = null, double? fixedWidthScreen = null, double? fixedHeightScreen = null, GeopileTO? geopileTO = null) : 
            base(geometryInfo, canvas, overlayedInfoCanvas, rect, deltaXScreen, deltaYScreen, fixedWidthScreen, fixedHeightScreen)
        {
            GeopileTO = geopileTO;
            // In this overload geopileTO defaults to null, so both fields can be null.
            OriginalGeopileTO = GeopileTO.Clone(geopileTO);
        }

        protected override void CreateToolTipBox()
        {
            // The tooltip is assigned before the base call, and the casts below assume ToolTipBox
            // is still this GeopileToolTip afterwards.
            ToolTipBox = new GeopileToolTip();
            base.CreateToolTipBox();
            (ToolTipBox as GeopileToolTip).Title = "Geopile Element <" + OriginalGeopileTO.Name + ">";
            (ToolTipBox as GeopileToolTip).OriginalGeopileTO = OriginalGeopileTO;
        }

        protected override void UpdateToolTipBox()
        {
            if (OriginalGeopileTO != null)
            {
                (ToolTipBox as GeopileToolTip).GeopileTO = GeopileTO;
            }
        }

        /// <summary>
        /// A pile without a Section, or a null pile, is placed at X = 0; otherwise its X value is
        /// used unchanged.
        /// </summary>
        public static PhysicalLength CalculatePhysicalX(Geopile et)
        {
            if (et != null && et.Section != null)
                return new PhysicalLength(et.X.Value.Value);
            else
                return new PhysicalLength(0);
        }
    }
}
