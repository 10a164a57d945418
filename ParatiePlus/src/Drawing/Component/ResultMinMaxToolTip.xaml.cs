/*
 * Displays a result's type, value and Z in a tooltip whose labels use the results-grid font. The
 * constructor reads the font setting from the application service and applies it right after
 * InitializeComponent. InitializeComponent has to come first because it creates the labels being
 * styled. Numeric values are formatted by NumericUtils.PrintFormat before display.
 */
using ParatiePlus.Settings;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.Component
{
    /// <summary>
    /// Interaction logic for ResultMinMaxToolTip.xaml
    /// </summary>
    public partial class ResultMinMaxToolTip : Canvas
    {

        #region Fields

        /// <summary>
        /// Only checked for null here; the font itself is applied by FontManager, which is given
        /// just the label.
        /// </summary>
        private FontSettings fontSettings;

        #endregion

        #region Properties

        public ResultMinMaxToolTip()
        {
            InitializeComponent();
            // Read once during construction.
            fontSettings = ParatiePlus.Util.ServiceLocator.ApplicationService.Setting.ViewSetting.ResultGridFont;
            ApplyFontSettings();
        }

        public string Type
        {
            set
            {
                TextType.Content = value;
                TextType.Visibility = System.Windows.Visibility.Visible;
            }
        }

        public double Value
        {
            set
            {
                // Setting a value both formats it and makes its label visible.
                ValueValue.Content = ParatiePlus.Util.NumericUtils.PrintFormat(value);
                ValueValue.Visibility = System.Windows.Visibility.Visible;
            }
        }

        public double Z
        {
            set
            {
                ZValue.Content = ParatiePlus.Util.NumericUtils.PrintFormat(value);
                ZValue.Visibility = System.Windows.Visibility.Visible;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Covers the two value labels, their two captions and the type label.
        /// </summary>
        private void ApplyFontSettings()
        {
            ApplyFontSettings(TextType);
            ApplyFontSettings(ValueValue);
            ApplyFontSettings(ZValue);
            ApplyFontSettings(ValueLabel);
            ApplyFontSettings(ZLabel);
        }

        private void ApplyFontSettings(Label label)
        {
            // With no setting, the label keeps the font defined in XAML.
            if (fontSettings != null)
            {
                ParatiePlus.Util.FontManager.ApplyFontForResultsGrid(label);
            }
        }

        #endregion

    }
}
