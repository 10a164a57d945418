/*
 * Provides a window whose constructor only loads its XAML-defined content, so all layout and any
 * bindings come from the markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for PreviewSheetPileSectionTypeViewZ.xaml
    /// </summary>
    public partial class PreviewSheetPileSectionZTypeView : Window
    {
        public PreviewSheetPileSectionZTypeView()
        {
            InitializeComponent();
        }
    }
}
