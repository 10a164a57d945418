/*
 * Builds a canvas tooltip for a strut that shows only its Z position, with an optional title.
 * Callers store the original strut first and then assign the edited one. The edited Z is passed
 * with the original Z to ToolTipUtil.SetValue.
 */
using ParatiePlus.TransferObject;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.Component
{
    /// <summary>
    /// Description of StrutToolTip.
    /// </summary>
    public partial class StrutToolTip : Canvas
    {
        public StrutToolTip()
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

        private StrutTO _originalStrutTO;

        /// <summary>
        /// Set the StrutTO conteining original values.
        /// </summary>
        public StrutTO OriginalStrutTO
        {
            set
            {
                // A null original is ignored rather than clearing the stored one.
                if (value != null)
                {
                    _originalStrutTO = value;
                }
            }
        }

        public StrutTO StrutTO
        {
            set
            {
                // Needs a prior non-null OriginalStrutTO and a non-null value, or reading Z
                // throws.
                ToolTipUtil.SetValue(ZValue, value.Z, _originalStrutTO.Z);
            }
        }
    }
}
