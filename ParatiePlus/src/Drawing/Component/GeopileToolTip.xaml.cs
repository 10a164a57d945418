/*
 * Fills a geopile tooltip with the geopile's top and bottom elevations, passing each one to
 * ToolTipUtil.SetValue together with the same value from a reference geopile. Callers must set
 * OriginalGeopileTO before GeopileTO, because the GeopileTO setter reads the stored reference.
 */
using ParatiePlus.TransferObject;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.Component
{
    /// <summary>
    /// Interaction logic for GeopileToolTip.xaml
    /// </summary>
    public partial class GeopileToolTip : Canvas
    {

        #region Fields

        /// <summary>
        /// Reference geopile the shown values are paired with; it stays null until a non-null value
        /// is assigned.
        /// </summary>
        private GeopileTO _originalGeopileTO;

        #endregion

        #region Properties

        public GeopileToolTip()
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

        public GeopileTO OriginalGeopileTO
        {
            set
            {
                // A null assignment is ignored, so the previously stored reference is kept.
                if (value != null)
                {
                    _originalGeopileTO = value;
                }
            }
        }

        public GeopileTO GeopileTO
        {
            set
            {
                // Needs a stored reference; with none, reading its TopElevation fails before any
                // label is set.
                ToolTipUtil.SetValue(ZMaxValue, value.TopElevation, _originalGeopileTO.TopElevation);
                ToolTipUtil.SetValue(ZMinValue, value.BottomElevation, _originalGeopileTO.BottomElevation);
            }
        }

        #endregion

    }
}
