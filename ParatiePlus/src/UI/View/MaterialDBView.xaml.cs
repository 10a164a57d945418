/*
 * Opens the material database window over the given collection of materials, passing it to the
 * XAML-created view model. When the window's cancelable event fires, the view model is asked to
 * update the database after confirmation.
 */
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModelAnalyzer;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.View
{
    public partial class MaterialDBView : Window
    {
        public MaterialDBView(System.Collections.ObjectModel.ObservableCollection<BaseMaterial> modelmaterialTOlist)
        {
            InitializeComponent();
            ((MaterialDBViewModel)this.DataContext).View = this;
            ((MaterialDBViewModel)this.DataContext).Init(modelmaterialTOlist);
        }

        /// <summary>
        /// Takes CancelEventArgs but never sets Cancel; it only delegates to the view model.
        /// </summary>
        private void checkdb(object sender, CancelEventArgs e)
        {
            ((MaterialDBViewModel)DataContext).UpdateDBUponConfirmation();
        }


    }
}
