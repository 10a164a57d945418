/*
 * Places a handle at one corner of a rectangle from the properties' polyline point grids. The grid
 * entry is selected by PointIndex, and HandleIndex chooses which of the two opposite corners is
 * used. The corner is worked out from the entry's centre point, width and height, both in the
 * constructor and again on every Recalculate, so it follows later changes to that entry. The
 * tooltip shows a transfer object of the current grid entry next to one built from a copy made
 * when the handle was created.
 */
using System.Windows;
using System.Windows.Controls;
using log4net;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using PhysicalRect = ParatiePlus.Drawing.Util.PhysicalRect;

namespace ParatiePlus.Drawing.Figure
{
    public class SlopeStabilityPointGridHandle : BasePointHandle
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SlopeStabilityPointGridHandle));
        /// <summary>
        /// The properties being edited; PolylinePointGrids[PointIndex] is read again on every
        /// Recalculate and tooltip refresh.
        /// </summary>
        public SlopeStabilityAnalysisPropertyTO SlopePropertyTO;
        /// <summary>
        /// Copied from the properties at construction; its grid entry is shown as the original
        /// values in the tooltip.
        /// </summary>
        public SlopeStabilityAnalysisPropertyTO OriginalSlopePropertyTO;

        /// <summary>
        /// Selects the grid entry in PolylinePointGrids; it must be a valid index, since it is used
        /// without a range check.
        /// </summary>
        public int PointIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Value 0 selects the corner at smaller X and Z; any other value selects the opposite
        /// corner.
        /// </summary>
        public int HandleIndex
        {
            get;
            set;
        }

        /// <summary>
        /// The base first receives the grid's centre point; the constructor body then replaces it
        /// with the chosen corner.
        /// </summary>
        public SlopeStabilityPointGridHandle(ParatiePlus.Drawing.Util.GeometryInfo geometryInfo, System.Windows.Controls.Canvas canvas, Canvas overlayedInfoCanvas, bool isFreePoint, int pointIndex, int handleIndex, SlopeStabilityAnalysisPropertyTO slopePropertyTO) : base(geometryInfo, canvas, overlayedInfoCanvas, isFreePoint, slopePropertyTO.PolylinePointGrids[pointIndex].Point)
        {
            SlopePropertyTO = slopePropertyTO;
            OriginalSlopePropertyTO = SlopeStabilityAnalysisPropertyTO.CreateTO(slopePropertyTO);
            PointIndex = pointIndex;
            HandleIndex = handleIndex;
            ParatiePlusModel.Model.PointXZ p = SlopePropertyTO.PolylinePointGrids[PointIndex].Point;
            PhysicalLength width = SlopePropertyTO.PolylinePointGrids[PointIndex].Width;
            PhysicalLength height = SlopePropertyTO.PolylinePointGrids[PointIndex].Height;
            // For example, a centre at (10, 5) with width 4 and height 2 gives (8, 4) for handle 0
            // and (12, 6) for handle 1.
            if (HandleIndex == 0)
            {
                CenterP = new ParatiePlusModel.Model.PointXZ(p.X.Value.Value - (width.Value.Value / 2), p.Z.Value.Value - (height.Value.Value / 2));
            }
            else
            {
                CenterP = new ParatiePlusModel.Model.PointXZ(p.X.Value.Value + (width.Value.Value / 2), p.Z.Value.Value + (height.Value.Value / 2));
            }
        }

        /// <summary>
        /// After the base recalculation, CenterP is worked out again from the current grid entry,
        /// using the same corner rule as the constructor.
        /// </summary>
        public override void Recalculate()
        {
            base.Recalculate();
            ParatiePlusModel.Model.PointXZ p = SlopePropertyTO.PolylinePointGrids[PointIndex].Point;
            PhysicalLength width = SlopePropertyTO.PolylinePointGrids[PointIndex].Width;
            PhysicalLength height = SlopePropertyTO.PolylinePointGrids[PointIndex].Height;
            if (HandleIndex == 0)
            {
                CenterP = new ParatiePlusModel.Model.PointXZ(p.X.Value.Value - (width.Value.Value / 2), p.Z.Value.Value - (height.Value.Value / 2));
            }
            else
            {
                CenterP = new ParatiePlusModel.Model.PointXZ(p.X.Value.Value + (width.Value.Value / 2), p.Z.Value.Value + (height.Value.Value / 2));
            }
        }

        /// <summary>
        /// Creazione e posezionamento sul canvas dei riferimenti del handle per visualizzare la tool tip box
        /// </summary>
        protected override void CreateToolTipBox()
        {
            // The tooltip must be assigned before the base call, which works on ToolTipBox.
            ToolTipBox = new SlopeStabilityPointGridToolTip();
            base.CreateToolTipBox();
            (ToolTipBox as SlopeStabilityPointGridToolTip).Title = "SlopeStability";
            (ToolTipBox as SlopeStabilityPointGridToolTip).OriginalPointGridTO = TransferObject.PointGridTO.CreateTO(OriginalSlopePropertyTO.PolylinePointGrids[PointIndex]);
        }

        /// <summary>
        /// Each refresh hands the tooltip a new transfer object built from the current grid entry;
        /// with null properties nothing is updated.
        /// </summary>
        protected override void UpdateToolTipBox()
        {
            if (SlopePropertyTO != null)
            {
                (ToolTipBox as SlopeStabilityPointGridToolTip).PointGridTO = TransferObject.PointGridTO.CreateTO(SlopePropertyTO.PolylinePointGrids[PointIndex]);
            }
        }
    }
}
