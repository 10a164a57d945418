/*
 * Window code-behind that applies the application's current culture to the UI thread, then loads
 * the XAML.
 */
using System.Windows;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per ModalMessageView.xaml
    /// </summary>
    public partial class ModalMessageView : Window
    {
        public ModalMessageView()
        {
            // This runs before InitializeComponent, so localized resources in the XAML resolve in
            // the selected culture.
            System.Threading.Thread.CurrentThread.CurrentUICulture = LanguageHandler.GetCurrentCulture();
            InitializeComponent();
        }
    }
}
