/*
 * Marker handle placed at a point of the slope-stability center grid. It passes fixed sizes 10 and
 * 8 to the base and keeps the analysis properties and the stage as public fields for other code to
 * read.
 */
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.Figure
{
    public class CenterGridSegmentHandle : BaseSegmentHandle
    {
        public SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO;
        public Stage Stage;

        public CenterGridSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, bool isFreePoint, PointXZ centerP, SlopeStabilityAnalysisPropertyTO slopeStabilityAnalysisPropertyTO, Stage stage)
            : base(geometryInfo, canvas, overlayedInfoCanvas, centerP, 10, 8)
        {
            SlopeStabilityAnalysisPropertyTO = slopeStabilityAnalysisPropertyTO;
            Stage = stage;
        }

        /// <summary>
        /// This override and the UpdateToolTipBox override are empty, so this handle shows no
        /// tooltip.
        /// </summary>
        protected override void CreateToolTipBox()
        {
        }

        protected override void UpdateToolTipBox()
        {
        }
    }
}
