using ParatiePlus.TransferObject;
using System.Windows;
using System.Windows.Controls;
using static ParatiePlus.TransferObject.PointGridTO;

namespace ParatiePlus.Drawing.Component
{
    /// <summary>
    /// Logica di interazione per SlopeStabilityPolylinePointToolTip.xaml
    /// </summary>
    public partial class SlopeStabilityPolylinePointToolTip : Canvas
    {
        /// <summary>
        /// Builds the X and Z labels from the XAML.
        /// </summary>
        public SlopeStabilityPolylinePointToolTip()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A title reveals the header, which is otherwise collapsed.
        /// </summary>
        public string Title
        {
            set
            {
                TextTitle.Content = value;
                TextTitle.Visibility = Visibility.Visible;
            }
        }

        // Questo e' il riferimento a piointGridTo precedente
        private PointGridTO _originalPointGridTO;

        /// <summary>
        /// Set the PointGridTO conteining original values.
        /// </summary>
        public PointGridTO OriginalPointGridTO
        {
            set
            {
                // Null is ignored, so the earlier original keeps being compared against.
                if (value != null)
                {
                    _originalPointGridTO = value;
                }
            }
        }

        /// <summary>
        /// Set the tooltip with new PointGridTO
        /// </summary>
        public PointGridTO PointGridTO
        {
            // Shows only the point's X and Z. Width and Height are not displayed here even though
            // PointGridTO is the type used. The original must have been set first.
            set
            {
                ToolTipUtil.SetValue(LabelX, value.Point.X, _originalPointGridTO.Point.X);
                ToolTipUtil.SetValue(LabelZ, value.Point.Z, _originalPointGridTO.Point.Z);
            }
        }
    }
}
