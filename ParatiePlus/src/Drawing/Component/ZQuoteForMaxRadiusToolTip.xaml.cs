/*
 * Tooltip canvas that shows the ZminForMaxRadiusGrid value of a slope stability analysis setting
 * next to its original value. OriginalSlopeStabilityAnalysisPropertyTO has to be set before
 * SlopeStabilityAnalysisPropertyTO, because that setter reads the original's value straight away.
 */
using System.Windows;
using System.Windows.Controls;
using ParatiePlus.TransferObject;
using Stage = ParatiePlusModel.Model.ModelObject.Stage;

namespace ParatiePlus.Drawing.Component
{
    /// <summary>
    /// Logica di interazione per ZQuoteForMaxRadiusToolTip.xaml
    /// </summary>
    public partial class ZQuoteForMaxRadiusToolTip : Canvas
    {
        #region Fields

        Stage _stage;
        
        SlopeStabilityAnalysisPropertyTO _originalSlopeStabilityAnalysisPropertyTO;
        #endregion //Fields

        /// <summary>
        /// Constructor
        /// </summary>
        public ZQuoteForMaxRadiusToolTip()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Title visibility
        /// </summary>
        public string Title
        {
            set
            {
                // Setting any title makes the label visible; nothing in this class hides it again.
                TextTitle.Content = value;
                TextTitle.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Stage
        /// </summary>
        public Stage Stage
        {
            get { return _stage; }
            set
            {
                _stage = value;
            }
        }

        /// <summary>
        /// Original SlopeStabilityAnalysisPropertyTO
        /// </summary>
        public SlopeStabilityAnalysisPropertyTO OriginalSlopeStabilityAnalysisPropertyTO
        {
            set
            {
                // A null value is ignored, so the previous original stays in place.
                if (value != null)
                    _originalSlopeStabilityAnalysisPropertyTO = value;
            }
        }

        /// <summary>
        /// SlopeStabilityAnalysisPropertyTO
        /// </summary>
        public SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO
        {
            set
            {
                // Passes the new value and the original one to ToolTipUtil.SetValue for
                // QuoteValue; value must not be null.
                ToolTipUtil.SetValue(QuoteValue, value.ZminForMaxRadiusGrid, _originalSlopeStabilityAnalysisPropertyTO.ZminForMaxRadiusGrid);
            }
        }
    }
}
