/*
 * Shows a slip restraint's Z in a tooltip, passing it to ToolTipUtil.SetValue next to the Z of a
 * reference slip restraint. OriginalSlipRestraintTO must be assigned before SlipRestraintTO, whose
 * setter dereferences the stored reference.
 */
using ParatiePlus.TransferObject;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.Component
{
    /// <summary>
    /// Interaction logic for SlipRestraintToolTip.xaml
    /// </summary>
    public partial class SlipRestraintToolTip : Canvas
    {

        #region Fields

        /// <summary>
        /// Reference slip restraint; only non-null values replace it.
        /// </summary>
        private SlipRestraintTO _originalSlipRestraintTO;

        #endregion

        #region Properties

        public SlipRestraintToolTip()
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

        public SlipRestraintTO OriginalSlipRestraintTO
        {
            set
            {
                // Null input keeps the existing reference.
                if (value != null)
                {
                    _originalSlipRestraintTO = value;
                }
            }
        }

        public SlipRestraintTO SlipRestraintTO
        {
            set
            {
                // Z is the only value this tooltip shows.
                ToolTipUtil.SetValue(ZValue, value.Z, _originalSlipRestraintTO.Z);
            }
        }

        #endregion

    }
}
