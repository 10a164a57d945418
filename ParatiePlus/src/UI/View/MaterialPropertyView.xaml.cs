/*
 * Window code-behind for material properties. The parameterised constructor loads the layout and
 * hands the window and the index and five material objects to the view model taken from
 * DataContext. A Ctrl+V handler routes pasting to that view model.
 */
using ParatiePlus.UI.ViewModel;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using System.Windows;
using ParatiePlusModel.Model;
using System.Windows.Input;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for MaterialPropertyView.xaml
    /// </summary>
    public partial class MaterialPropertyView : Window
    {
        #region Costruttori
        public MaterialPropertyView()
        {
            InitializeComponent();
        }

        public MaterialPropertyView(int index, SteelMaterial steel,ConcreteMaterial concrete, 
            SteelRebarMaterial steelRebar, UserMaterial user, WoodMaterial wood)
        {
            // DataContext is only read after InitializeComponent has loaded the XAML, and View is
            // assigned before Init so the view model already holds the window while initialising.
            InitializeComponent();
            (this.DataContext as MaterialPropertyViewModel).View = this;
            (this.DataContext as MaterialPropertyViewModel).Init(index, steel,concrete, steelRebar, user, wood);
        }

        #endregion

        private void dataHor_KeyDown(object sender, KeyEventArgs e)
        {
            // The bitwise test on Modifiers also matches Ctrl+Shift+V or Ctrl+Alt+V.
            if (e.Key == Key.V && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                ((MaterialPropertyViewModel)this.DataContext).PasteStrengthListFromClipboard();
                // Marking the event handled stops any further handling of the keystroke.
                e.Handled = true;
            }
        }
    }
}
