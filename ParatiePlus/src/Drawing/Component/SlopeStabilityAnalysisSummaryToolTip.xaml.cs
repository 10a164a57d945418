/*
 * Builds a canvas tooltip that shows a title and the name of the slope stability method of an
 * analysis property. Unlike its sibling tooltips it keeps no original to compare against, and its
 * setter only writes the method text.
 */
using ParatiePlus.TransferObject;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.Component
{

    /// <summary>
    /// Logica di interazione per SlopeStabilityAnalysisSummaryToolTip.xaml
    /// </summary>
    public partial class SlopeStabilityAnalysisSummaryToolTip : Canvas
    {
        public SlopeStabilityAnalysisSummaryToolTip()
        {
            InitializeComponent();
        }

        public string Title
        {
            set
            {
                TextTitle.Content = value;
                TextTitle.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Set the tooltip with new SlopeStabilityAnalysisPropertyTO
        /// </summary>
        public SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO
        {
            set
            {
                // A null transfer object leaves the Method label as it was; otherwise the label
                // shows the ToString text of SlopeStabilityMethod.
                if (value != null)
                {
                    Method.Content = value.SlopeStabilityMethod.ToString();
                }
            }
        }
    }
}
