/*
 * Provides a window whose constructor only loads its XAML-defined content, so all layout and any
 * bindings come from the markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for PreviewSheetPileSectionTypeViewU.xaml
    /// </summary>
    public partial class PreviewSheetPileSectionUTypeView : Window
    {
        public PreviewSheetPileSectionUTypeView()
        {
            InitializeComponent();
        }
    }
}
