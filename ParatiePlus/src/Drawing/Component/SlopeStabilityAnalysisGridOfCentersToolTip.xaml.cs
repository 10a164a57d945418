/*
 * Shows the grid of centers of a slope stability analysis as the X and Z of its four points, A to
 * D, in a tooltip. Each coordinate is passed to ToolTipUtil.SetValue with the same coordinate of a
 * reference analysis property, filling eight labels. OriginalSlopeStabilityAnalysisPropertyTO must
 * be set before SlopeStabilityAnalysisPropertyTO, because the latter's setter reads every point of
 * the stored reference.
 */
using ParatiePlus.TransferObject;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.Component
{
    /// <summary>
    /// Interaction logic for SlopeStabilityAnalysisGridOfCentersToolTip.xaml
    /// </summary>
    public partial class SlopeStabilityAnalysisGridOfCentersToolTip : Canvas
    {

        #region Fields

        /// <summary>
        /// Reference property; it stays null until a non-null value is assigned.
        /// </summary>
        private SlopeStabilityAnalysisPropertyTO _originalSlopeStabilityAnalysisPropertyTO;

        #endregion

        #region Properties

        public SlopeStabilityAnalysisGridOfCentersToolTip()
        {
            InitializeComponent();
        }

        public string Title
        {
            set
            {
                TextTitle.Content = value;
                TextTitle.Visibility = System.Windows.Visibility.Visible;
            }
        }

        public SlopeStabilityAnalysisPropertyTO OriginalSlopeStabilityAnalysisPropertyTO
        {
            set
            {
                // A null assignment is ignored, so the earlier reference stays in place.
                if (value != null)
                {
                    _originalSlopeStabilityAnalysisPropertyTO = value;
                }
            }
        }

        public SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO
        {
            set
            {
                // Point A: X then Z, new value before reference value; points B, C and D below
                // follow the same order.
                ToolTipUtil.SetValue(StartPointAXValue, value.PointA.X, _originalSlopeStabilityAnalysisPropertyTO.PointA.X);
                ToolTipUtil.SetValue(StartPointAZValue, value.PointA.Z, _originalSlopeStabilityAnalysisPropertyTO.PointA.Z);

                ToolTipUtil.SetValue(StartPointBXValue, value.PointB.X, _originalSlopeStabilityAnalysisPropertyTO.PointB.X);
                ToolTipUtil.SetValue(StartPointBZValue, value.PointB.Z, _originalSlopeStabilityAnalysisPropertyTO.PointB.Z);

                ToolTipUtil.SetValue(StartPointCXValue, value.PointC.X, _originalSlopeStabilityAnalysisPropertyTO.PointC.X);
                ToolTipUtil.SetValue(StartPointCZValue, value.PointC.Z, _originalSlopeStabilityAnalysisPropertyTO.PointC.Z);

                // Point D closes the set; all eight labels are updated on each assignment.
                ToolTipUtil.SetValue(StartPointDXValue, value.PointD.X, _originalSlopeStabilityAnalysisPropertyTO.PointD.X);
                ToolTipUtil.SetValue(StartPointDZValue, value.PointD.Z, _originalSlopeStabilityAnalysisPropertyTO.PointD.Z);
            }
        }

        #endregion

    }
}
