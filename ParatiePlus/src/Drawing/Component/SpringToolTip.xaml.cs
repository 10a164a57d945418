/*
 * Builds a canvas tooltip for a spring that shows its Z position and angle. The original spring
 * must be set first. The edited spring setter then passes each new value, together with its
 * original, to ToolTipUtil.SetValue.
 */
using ParatiePlus.TransferObject;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.Component
{

    public partial class SpringToolTip : Canvas
    {
        public SpringToolTip()
        {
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

        private SpringTO _originalSpringTO;
        /// <summary>
        /// Set the SpringTO conteining original values.
        /// </summary>
        public SpringTO OriginalSpringTO
        {
            set
            {
                // Null leaves the stored original unchanged.
                if (value != null)
                {
                    _originalSpringTO = value;
                }
            }
        }

        public SpringTO SpringTO
        {
            set
            {
                // Throws if no original has been stored yet or if value is null.
                ToolTipUtil.SetValue(ZValue, value.Z, _originalSpringTO.Z);
                ToolTipUtil.SetValue(AngleValue, value.Angle, _originalSpringTO.Angle);
            }
        }
    }
}
