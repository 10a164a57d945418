/*
 * Soil database window that passes the model's soil list to its view model.
 */
using ParatiePlus.TransferObject;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.View
{
    public partial class SoilDBView : Window
    {
        public SoilDBView
            (ObservableCollection<SoilTO> modelsoilTOlist)
        {
            InitializeComponent();
            (DataContext as ViewModel.SoilDBViewModel).View = this;
            (DataContext as ViewModel.SoilDBViewModel).Init(modelsoilTOlist);
        }

        /// <summary>
        /// Asks the view model to update the database after confirmation. This handler never sets
        /// Cancel on the event arguments.
        /// </summary>
        private void checkdb(object sender, CancelEventArgs e)
        {
            (DataContext as ViewModel.SoilDBViewModel).UpdateDBUponConfirmation();
        }
    }
}
