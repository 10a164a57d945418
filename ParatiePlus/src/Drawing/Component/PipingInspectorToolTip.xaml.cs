/*
 * Shows the X and Z coordinates of a viewport's minimum and maximum points in a tooltip. Each
 * coordinate is passed to ToolTipUtil.SetValue next to the one from a reference viewport.
 * OriginalViewPortTO has to be set first, since the ViewPortTO setter reads the stored reference.
 */
using ParatiePlus.TransferObject;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.Component
{
    /// <summary>
    /// Interaction logic for PipingInspectorToolTip.xaml
    /// </summary>
    public partial class PipingInspectorToolTip : Canvas
    {

        #region Fields

        /// <summary>
        /// Reference viewport; it stays null until a non-null value arrives.
        /// </summary>
        private ViewPortTO _originalViewPortTO;

        #endregion

        #region Properties

        public PipingInspectorToolTip()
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

        public ViewPortTO OriginalViewPortTO
        {
            set
            {
                // Null input leaves the stored reference unchanged.
                if (value != null)
                {
                    _originalViewPortTO = value;
                }
            }
        }

        public ViewPortTO ViewPortTO
        {
            set
            {
                // Only X and Z are used from each corner point, giving four labels in all.
                ToolTipUtil.SetValue(MinX, value.MinPoint.X, _originalViewPortTO.MinPoint.X);
                ToolTipUtil.SetValue(MinZ, value.MinPoint.Z, _originalViewPortTO.MinPoint.Z);
                ToolTipUtil.SetValue(MaxX, value.MaxPoint.X, _originalViewPortTO.MaxPoint.X);
                ToolTipUtil.SetValue(MaxZ, value.MaxPoint.Z, _originalViewPortTO.MaxPoint.Z);
            }
        }

        #endregion

    }
}
