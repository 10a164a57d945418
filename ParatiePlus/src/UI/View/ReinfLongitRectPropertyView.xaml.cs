/*
 * Window for editing either a longitudinal rebar or a shear reinforcement, which passes every user
 * action on to the ReinfLongitRectPropertyViewModel held in its DataContext. Each constructor
 * gives the view model a reference to this window and then calls the Init overload that matches
 * the object passed in. Text, selection, cell-edit and canvas-size events call the view model to
 * recompute values such as the bottom quote or the area, and most of them then redraw the preview.
 */
using System.Windows;
using System.Windows.Controls;
using log4net;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for ReinfLongitRectPropertyView.xaml
    /// </summary>
    public partial class ReinfLongitRectPropertyView : Window
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ReinfLongitRectPropertyView));
        /// <summary>
        /// View is assigned before Init runs, so the view model already holds this window when it
        /// loads the rebar.
        /// </summary>
        public ReinfLongitRectPropertyView(Rebar rebar)
        {
            InitializeComponent();
            (this.DataContext as ReinfLongitRectPropertyViewModel).View = this;
            (this.DataContext as ReinfLongitRectPropertyViewModel).Init(rebar);
        }

        /// <summary>
        /// Same order as the rebar constructor, but the shear overload of Init is used.
        /// </summary>
        public ReinfLongitRectPropertyView(ShearReinforcement shearReinforcement)
        {
            InitializeComponent();
            (this.DataContext as ReinfLongitRectPropertyViewModel).View = this;
            (this.DataContext as ReinfLongitRectPropertyViewModel).Init(shearReinforcement);
        }
        /// <summary>
        /// Only index 0 selects the first tab; any other value, including negative or out-of-range
        /// ones, selects the second. For example, ActivateTab(3) sets SelectedIndex to 1.
        /// </summary>
        public void ActivateTab(int index)
        {
            if (index == 0)
            {
                TabControlReinforcement.SelectedIndex = 0;
            }
            else
            {
                TabControlReinforcement.SelectedIndex = 1;
            }
        }
        #region Private Methods

        /// <summary>
        /// On focus loss only the bottom quote is recomputed and the preview is not redrawn, unlike
        /// the text-changed handler below.
        /// </summary>
        private void BrilavioTextBox_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            (this.DataContext as ReinfLongitRectPropertyViewModel).UpdateBottomQuote();
        }

        private void ComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            (this.DataContext as ReinfLongitRectPropertyViewModel).UpdateArea();
        }

        private void UpdatePreviewEvent(object sender, RoutedEventArgs e)
        {
            (this.DataContext as ReinfLongitRectPropertyViewModel).UpdatePreview();
        }

        /// <summary>
        /// The bottom quote is recomputed first and the preview is redrawn after it, so the drawing
        /// follows the edited value.
        /// </summary>
        private void BrilavioTextBox_TextChangedForBottomQuote(object sender, RoutedEventArgs e)
        {
            (this.DataContext as ReinfLongitRectPropertyViewModel).UpdateBottomQuote();
            (this.DataContext as ReinfLongitRectPropertyViewModel).UpdatePreview();
        }

        /// <summary>
        /// Same order as the handler above, but for the shear reinforcement's bottom quote.
        /// </summary>
        private void BrilavioTextBox_TextChangedForShearBottomQuote(object sender, RoutedEventArgs e)
        {
            (this.DataContext as ReinfLongitRectPropertyViewModel).UpdateShearBottomQuote();
            (this.DataContext as ReinfLongitRectPropertyViewModel).UpdatePreview();
        }

        private void TextBox_TextChangedForUpdatePreview(object sender, TextChangedEventArgs e)
        {
            (this.DataContext as ReinfLongitRectPropertyViewModel).UpdatePreview();
        }

        /// <summary>
        /// The new size is handed to the view model before the preview is redrawn, so the redraw
        /// happens after the resize data is passed in.
        /// </summary>
        private void SideCanvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            (this.DataContext as ReinfLongitRectPropertyViewModel).DumpSizeChangedEventArgs(e);
            (this.DataContext as ReinfLongitRectPropertyViewModel).UpdatePreview();
        }

        /// <summary>
        /// Overload with the same name, so DataGrid cell-edit-ending events can also trigger a
        /// preview redraw.
        /// </summary>
        private void UpdatePreviewEvent(object sender, DataGridCellEditEndingEventArgs e)
        {
            (this.DataContext as ReinfLongitRectPropertyViewModel).UpdatePreview();
        }

        #endregion

    }
}
