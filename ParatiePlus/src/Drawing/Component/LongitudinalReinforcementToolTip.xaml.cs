/*
 * Shows a longitudinal reinforcement cage's top level, cage length and lower level in a tooltip.
 * Each value is passed to ToolTipUtil.SetValue next to the matching value of a reference cage.
 * OriginalLongitudinalReinforcementTO must be set before LongitudinalReinforcementTO, whose setter
 * reads the reference.
 */
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.TransferObject;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.Component
{
    /// <summary>
    /// Interaction logic for LongitudinalReinforcementToolTip.xaml
    /// </summary>
    public partial class LongitudinalReinforcementToolTip : Canvas
    {

        #region Fields

        /// <summary>
        /// Reference cage; it is only replaced by non-null values.
        /// </summary>
        private LongitudinalReinforcementTO _originalLongitudinalReinforcementTO;

        #endregion

        #region Properties

        public LongitudinalReinforcementToolTip()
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

        public LongitudinalReinforcementTO OriginalLongitudinalReinforcementTO
        {
            set
            {
                // Null is ignored, keeping the earlier reference.
                if (value != null)
                {
                    _originalLongitudinalReinforcementTO = value;
                }
            }
        }

        public LongitudinalReinforcementTO LongitudinalReinforcementTO
        {
            set
            {
                ToolTipUtil.SetValue(TopLevelValue, value.StartingQuote, _originalLongitudinalReinforcementTO.StartingQuote);
                ToolTipUtil.SetValue(CageLengthValue, value.Length, _originalLongitudinalReinforcementTO.Length);
                // The lower level is not read from a field:
                // LongitudinalReinforcementDO.GetLowerLevel computes it for both the new and the
                // reference cage, so the two values are derived the same way.
                ToolTipUtil.SetValue(LowerLevelValue, LongitudinalReinforcementDO.GetLowerLevel(value), LongitudinalReinforcementDO.GetLowerLevel(_originalLongitudinalReinforcementTO));
            }
        }

        #endregion

    }
}
