/*
 * Builds a canvas tooltip for one part of a surcharge, showing a single elevation. Two flags,
 * fixed at construction, decide which of the four elevations it shows: uphill or downhill, on the
 * left or the right. The edited setter uses the same flags to pick the matching value from both
 * the original and the edited transfer object. It then passes the pair to ToolTipUtil.SetValue.
 */
using ParatiePlus.TransferObject;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.Component
{

    /// <summary>
    /// Description of SurchargesPartToolTip.
    /// </summary>
    public partial class SurchargesPartToolTip : Canvas
    {
        /// <summary>
        /// Set in the constructor and read only by the SurchargesTO setter to choose the elevation.
        /// </summary>
        private bool left;
        private bool uphill;

        public SurchargesPartToolTip(bool left, bool uphill)
        {
            this.left = left;
            this.uphill = uphill;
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

        private SurchargesTO _originalWaterLinePartTO;

        /// <summary>
        /// Set the SurchargesTO conteining original values.
        /// </summary>
        public SurchargesTO OriginalWaterLinePartTO
        {

            set
            {
                if (value != null)
                {
                    _originalWaterLinePartTO = value;
                }
            }
        }

        public SurchargesTO SurchargesTO
        {
            set
            {
                // Left is tested first, then uphill. For example, left false and uphill true picks
                // UphillElevationRight on both objects, so the pair always compares the same
                // field. The original must already be stored, since it is read without a null
                // check.
                var originalElevation = left ? uphill ? _originalWaterLinePartTO.UphillElevationLeft : _originalWaterLinePartTO.DownhillElevationLeft : uphill ? _originalWaterLinePartTO.UphillElevationRight : _originalWaterLinePartTO.DownhillElevationRight;
                var newElevation = left ? uphill ? value.UphillElevationLeft : value.DownhillElevationLeft : uphill ? value.UphillElevationRight : value.DownhillElevationRight;
                ToolTipUtil.SetValue(ElevationValue, newElevation, originalElevation);
            }
        }
    }
}
