/*
 * User control code-behind whose constructor only loads its component tree defined in markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;


namespace ParatiePlus.UI.View
{
    public partial class PropertyView : UserControl
    {
        public PropertyView()
        {
            InitializeComponent();

        }

    }
}
