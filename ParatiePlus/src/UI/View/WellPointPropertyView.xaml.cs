/*
 * Code-behind for a window that edits a WellPoint: the XAML-created view model gets the window and
 * then the well point, and Destroy undoes that link.
 */
using log4net;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System.Reflection;
using System.Windows;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per WellPointPropertyView.xaml
    /// </summary>
    public partial class WellPointPropertyView : Window
    {
        public WellPointPropertyView(WellPoint wellPoint)
        {
            InitializeComponent();
            (this.DataContext as WellPointPropertyViewModel).View = this;
            (this.DataContext as WellPointPropertyViewModel).Init(wellPoint);
        }

        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// Only detaches the view model and clears DataContext; the window itself is not closed
        /// here.
        /// </summary>
        public void Destroy()
        {
            (DataContext as WellPointPropertyViewModel).View = null;
            DataContext = null;
        }
    }
}
