/*
 * Shows a slab result summary in a tooltip: slab name, quota, axial value, two shear values and
 * two moment values. All of these arrive as already formatted strings and are shown as given. Only
 * the title setter changes visibility; the other setters just replace label content. Each instance
 * writes a debug log entry when it is constructed.
 */
using log4net;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.Component
{
    /// <summary>
    /// Interaction logic for ResultSlabSummaryToolTip.xaml
    /// </summary>
    public partial class ResultSlabSummaryToolTip : Canvas
    {
        #region Fields

        /// <summary>
        /// Logger shared by every instance of this class.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultSlabSummaryToolTip));

        #endregion

        #region Properties

        public ResultSlabSummaryToolTip()
        {
            InitializeComponent();
            // Logged after InitializeComponent, so the entry marks a fully built tooltip.
            logger.Debug("CONSTR: ResultSlabSummaryToolTip");
        }

        public string Title
        {
            set
            {
                TextSlabTitle.Content = value;
                TextSlabTitle.Visibility = System.Windows.Visibility.Visible;
            }
        }

        public string SlabNameString
        {
            set
            {
                // No formatting or null check is done here; the caller supplies the display text.
                SlabNameValue.Content = value;
            }
        }

        public string SlabQuotaString
        {
            set
            {
                SlabQuotaValue.Content = value;
            }
        }

        public string AxialValueString
        {
            set
            {
                // The axial, shear and moment setters below all follow this pattern, one label
                // each.
                AxialValue.Content = value;
            }
        }

        public string ShearAValueString
        {
            set
            {
                ShearAValue.Content = value;
            }
        }

        public string ShearBValueString
        {
            set
            {
                ShearBValue.Content = value;
            }
        }

        public string MomentAValueString
        {
            set
            {
                MomentAValue.Content = value;
            }
        }

        public string MomentBValueString
        {
            set
            {
                MomentBValue.Content = value;
            }
        }

        #endregion
    }
}
