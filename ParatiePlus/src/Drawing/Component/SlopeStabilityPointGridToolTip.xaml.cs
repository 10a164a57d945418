/*
 * Builds a canvas tooltip for a point grid in the slope stability drawing, showing the X and Z of
 * the grid point together with its width and height. The original grid must be set before the
 * edited one. The edited setter reads each original value and passes it, together with the new
 * one, to ToolTipUtil.SetValue.
 */
using ParatiePlus.TransferObject;
using System.Windows;
using System.Windows.Controls;
using static ParatiePlus.TransferObject.PointGridTO;

namespace ParatiePlus.Drawing.Component
{
    /// <summary>
    /// Logica di interazione per SlopeStabilityPointGridToolTip.xaml
    /// </summary>
    public partial class SlopeStabilityPointGridToolTip : Canvas
    {
        public SlopeStabilityPointGridToolTip()
        {
            InitializeComponent();
        }

        public string Title
        {
            set
            {
                TextTitle.Content = value;
                // Setting a title also makes its label visible.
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
                // A null original is skipped and the previous one is kept.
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
            set
            {
                // Point is dereferenced on both objects, so a null Point on either one throws
                // here, as does a null value.
                ToolTipUtil.SetValue(LabelX, value.Point.X, _originalPointGridTO.Point.X);
                ToolTipUtil.SetValue(LabelZ, value.Point.Z, _originalPointGridTO.Point.Z);
                ToolTipUtil.SetValue(LabelWidth, value.Width, _originalPointGridTO.Width);
                ToolTipUtil.SetValue(LabelHeight, value.Height, _originalPointGridTO.Height);
            }
        }
    }
}
