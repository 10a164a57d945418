/*
 * Shows a raker's start point (X and Z), angle and length in a tooltip. Each value goes to
 * ToolTipUtil.SetValue with the matching value of a reference raker. OriginalRakerTO must be
 * assigned before RakerTO, because the RakerTO setter dereferences the stored reference.
 */
using ParatiePlus.TransferObject;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.Component
{
    /// <summary>
    /// Interaction logic for RakerToolTip.xaml
    /// </summary>
    public partial class RakerToolTip : Canvas
    {

        #region Fields

        /// <summary>
        /// Reference raker; only non-null assignments replace it.
        /// </summary>
        private RakerTO _originalRakerTO;

        #endregion

        #region Properties

        public RakerToolTip()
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

        public RakerTO OriginalRakerTO
        {
            set
            {
                if (value != null)
                {
                    _originalRakerTO = value;
                }
            }
        }

        public RakerTO RakerTO
        {
            set
            {
                // All four labels use the same pattern: the new value first, then the reference
                // value.
                ToolTipUtil.SetValue(StartPointXValue, value.X, _originalRakerTO.X);
                ToolTipUtil.SetValue(StartPointZValue, value.Z, _originalRakerTO.Z);
                ToolTipUtil.SetValue(AngleValue, value.Angle, _originalRakerTO.Angle);
                ToolTipUtil.SetValue(LengthValue, value.Length, _originalRakerTO.Length);
            }
        }

        #endregion

    }
}
