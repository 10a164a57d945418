/*
 * Window code-behind that loads its layout, then links itself to its stage-dependent material view
 * model and initialises it.
 */
using ParatiePlus.UI.ViewModel;
using ParatiePlusLocalization;
using System.Windows;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per MaterialStageDependentDataView.xaml
    /// </summary>
    public partial class MaterialStageDependentDataView : Window
    {
        #region Costruttori
        public MaterialStageDependentDataView() 
        {
            // The view model cast from DataContext gets View before Init is called.
            InitializeComponent();
            ((MaterialStageDependentDataViewModel)this.DataContext).View = this;
            ((MaterialStageDependentDataViewModel)this.DataContext).Init();
        }
        #endregion
    }
}
