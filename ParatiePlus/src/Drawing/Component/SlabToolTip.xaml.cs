/*
 * Shows a slab's Z in a tooltip, passing it to ToolTipUtil.SetValue together with the Z of a
 * reference slab. OriginalSlabTO must be set before SlabTO, because the SlabTO setter reads the
 * stored reference.
 */
using ParatiePlus.TransferObject;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.Component
{
    /// <summary>
    /// Interaction logic for SlabToolTip.xaml
    /// </summary>
    public partial class SlabToolTip : Canvas
    {

        #region Fields

        /// <summary>
        /// Reference slab; it stays null until a non-null value is assigned.
        /// </summary>
        private SlabTO _originalSlabTO;

        #endregion

        #region Properties

        public SlabToolTip()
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

        public SlabTO OriginalSlabTO
        {
            set
            {
                // Null assignments are ignored.
                if (value != null)
                {
                    _originalSlabTO = value;
                }
            }
        }

        public SlabTO SlabTO
        {
            set
            {
                // Requires a stored reference, otherwise reading its Z fails.
                ToolTipUtil.SetValue(ZValue, value.Z, _originalSlabTO.Z);
            }
        }

        #endregion

    }
}
