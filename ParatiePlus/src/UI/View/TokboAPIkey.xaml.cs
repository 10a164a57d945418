/*
 * Creates the window with a new view model whose CloseAction is this window's Close method, so the
 * view model can close the window itself.
 */
using System.Windows;
using ParatiePlus.UI.ViewModel;






namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for TokboAPIkey.xaml
    /// </summary>
    public partial class TokboAPIkey : Window
    {


        public TokboAPIkey()
        {
            InitializeComponent();

            var vm = new TokboAPIkeyViewModel
            {
                CloseAction = Close
            };

            DataContext = vm;
        }

    }
}
