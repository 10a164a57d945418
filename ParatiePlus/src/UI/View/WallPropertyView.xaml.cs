/*
 * Window code-behind that passes a Wall to the view model held in its DataContext, links that view
 * model back to the window until Destroy clears the link, and keeps the view model's CanCommit
 * flag in step with validation on a text box.
 */
using log4net;
using ParatiePlus.UI.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per WallPropertyView.xaml
    /// </summary>
    public partial class WallPropertyView : Window
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(WallPropertyView));

        public WallPropertyView(ParatiePlusModel.Model.ModelObject.Wall wall)
        {
            // The DataContext cast happens after InitializeComponent, and View is set before
            // Init(wall) runs.
            InitializeComponent();
            (this.DataContext as WallPropertyViewModel).View = this;
            (this.DataContext as WallPropertyViewModel).Init(wall);
        }
        /// <summary>
        /// After this, the error handler below would fail, since DataContext is null.
        /// </summary>
        public void Destroy()
        {
            (this.DataContext as WallPropertyViewModel).View = null;
            this.DataContext = null;
        }

        private void positionWallText_Error(object sender, ValidationErrorEventArgs e)
        {
            TextBox txtbx = (sender as Component.View.BrilavioTextBox).contentTxtBox;
            // Reads the inner text box's binding state rather than the event arguments, so an
            // error being cleared sets CanCommit back to true.
            if (txtbx.GetBindingExpression(TextBox.TextProperty).HasError)
            {
                (this.DataContext as WallPropertyViewModel).CanCommit = false;
                return;
            }
            else
            {
                (this.DataContext as WallPropertyViewModel).CanCommit = true;
            }
        }
    }
}
