/*
 * Builds a canvas tooltip for the left and right search intervals of a slope stability analysis,
 * showing the start and end X of each. Callers set the title, then the original transfer object,
 * then the edited one. The last setter passes each of the four new X values, together with its
 * original, to ToolTipUtil.SetValue for the matching label.
 */
using ParatiePlus.TransferObject;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.Component
{
    /// <summary>
    /// Logica di interazione per SlopeStabilityIntervalsToolTip.xaml
    /// </summary>
    public partial class SlopeStabilityIntervalsToolTip : Canvas
    {
        public SlopeStabilityIntervalsToolTip()
        {

            InitializeComponent();
        }

        /// <summary>
        /// Set the Title with new text
        /// </summary>
        public string Title
        {
            set
            {
                TextTitle.Content = value;
                // Any title assignment makes the title label visible; the property is write-only.
                TextTitle.Visibility = Visibility.Visible;

            }
        }

        // Questo e' il riferimento a SlopeStabilityAnalysisPropertyTO precedente
        private SlopeStabilityAnalysisPropertyTO originalSlopeStabilityAnalysisPropertyTO;

        /// <summary>
        /// Set the SlopeStabilityAnalysisPropertyTO conteining original values.
        /// </summary>
        public SlopeStabilityAnalysisPropertyTO OriginalSlopeStabilityAnalysisPropertyTO
        {
            set
            {
                // Null is ignored, which keeps whatever original was stored before, possibly none.
                if (value != null)
                {
                    originalSlopeStabilityAnalysisPropertyTO = value;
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
                // Relies on the original being set beforehand. With no original, or with a null
                // value, the first interval read throws a NullReferenceException before any label
                // is updated.
                ToolTipUtil.SetValue(StartLeftXValue, value.XStartIntervalLeft, originalSlopeStabilityAnalysisPropertyTO.XStartIntervalLeft);
                ToolTipUtil.SetValue(EndLeftXValue, value.XEndIntervalLeft, originalSlopeStabilityAnalysisPropertyTO.XEndIntervalLeft);
                ToolTipUtil.SetValue(StartRightXValue, value.XStartIntervalRight, originalSlopeStabilityAnalysisPropertyTO.XStartIntervalRight);
                ToolTipUtil.SetValue(EndRightXValue, value.XEndIntervalRight, originalSlopeStabilityAnalysisPropertyTO.XEndIntervalRight);
            }
        }

    }

}
