/*
 * A point handle on the water line of one stage. It stores the live WaterTO, a clone of it taken
 * at construction and the stage's Id, and it has no tooltip: ShowToolTipBox is false and both
 * tooltip overrides do nothing.
 */
using log4net;
using ParatiePlus.Drawing.ContextMenu;
using System.Windows.Controls;
using System.Reflection;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Drawing.Figure
{
    public class WaterLinePointHandle : BasePointHandle
    {
        public WaterLinePointHandle(Stage stage, GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, bool isFreePoint,
            PointXZ centerP, WaterTO waterTO)
            : base(geometryInfo, canvas, overlayedInfoCanvas, isFreePoint, centerP)
        {
            WaterTO = waterTO;
            // The clone keeps the water data as it was when the handle was made, apart from later
            // changes to WaterTO.
            OriginalWaterTO = ParatiePlus.TransferObject.WaterTO.Clone(waterTO);
            StageId = stage.Id;

            ShowToolTipBox = false;

            // Builds the point context menu for this handle; the local variable is not read again.
            WaterLinePartPointContextMenu contextMenu = new WaterLinePartPointContextMenu(this);
        }

        public WaterTO WaterTO { get; set; }

        public WaterTO OriginalWaterTO { get; set; }

        public int StageId { get; set; }

        protected override void CreateToolTipBox()
        {
        }

        protected override void UpdateToolTipBox()
        {
        }
        
        private static readonly ILog Logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
    }
}
