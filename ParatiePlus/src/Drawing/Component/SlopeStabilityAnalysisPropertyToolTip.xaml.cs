/*
 * Builds a canvas tooltip that shows the start point X and Z and the minimum and maximum R of a
 * slope stability analysis property. A caller sets an optional title, then the original transfer
 * object, then the edited one. The last setter pairs each new value with its original and hands
 * both to ToolTipUtil.SetValue for the matching label.
 */
using ParatiePlus.TransferObject;
using System.Windows;
using System.Windows.Controls;
using static ParatiePlus.TransferObject.PointGridTO;

namespace ParatiePlus.Drawing.Component
{
    /// <summary>
    /// Logica di interazione per SlopeStabilityAnalysisPropertyToolTip.xaml
    /// </summary>
    public partial class SlopeStabilityAnalysisPropertyToolTip : Canvas
    {
        public SlopeStabilityAnalysisPropertyToolTip()
        {
            InitializeComponent();
        }

        public string Title
        {
            set
            {
                TextTitle.Content = value;
                // Setting any title, even an empty one, makes the title label visible; the
                // property has no getter.
                TextTitle.Visibility = Visibility.Visible;
            }
        }

        // Questo e' il riferimento a SlopeStabilityAnalysisPropertyTO precedente
        private SlopeStabilityAnalysisPropertyTO _originalSlopeStabilityAnalysisPropertyTO;

        /// <summary>
        /// Set the SlopeStabilityAnalysisPropertyTO conteining original values.
        /// </summary>
        public SlopeStabilityAnalysisPropertyTO OriginalSlopeStabilityAnalysisPropertyTO
        {
            set
            {
                // A null is ignored, so the last non-null original stays in place.
                if (value != null)
                {
                    _originalSlopeStabilityAnalysisPropertyTO = value;
                }
            }
        }

        /// <summary>
        /// Set the tooltip with new SlopeStabilityAnalysisPropertyTO
        /// </summary>
        public SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO
        {
            set
            {
                // The original must already be set, because both it and value are dereferenced
                // without a check and either being null throws.
                ToolTipUtil.SetValue(StartPointXValue, value.X, _originalSlopeStabilityAnalysisPropertyTO.X);
                ToolTipUtil.SetValue(StartPointZValue, value.Z, _originalSlopeStabilityAnalysisPropertyTO.Z);
                ToolTipUtil.SetValue(MinRValue, value.MinR, _originalSlopeStabilityAnalysisPropertyTO.MinR);
                ToolTipUtil.SetValue(MaxRValue, value.MaxR, _originalSlopeStabilityAnalysisPropertyTO.MaxR);
            }
        }
    }
}
