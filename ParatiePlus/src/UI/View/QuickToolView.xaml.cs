/*
 * User control code-behind; its constructor just loads the component tree defined in markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.View
{
    public partial class QuickToolView : UserControl
    {
        public QuickToolView()
        {
            InitializeComponent();            
        }
    }
}
