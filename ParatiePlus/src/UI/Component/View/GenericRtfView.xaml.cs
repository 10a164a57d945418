/*
 * Modal window that passes its title, message and optional header and warning lists to the view
 * model set as its DataContext, and marks key presses on its rich text box as handled.
 */
using System.Collections.Generic;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace ParatiePlus.UI.Component.View
{
    /// <summary>
    /// Logica di interazione per GenericRtfView.xaml
    /// </summary>
    public partial class GenericRtfView : Window
    {
        public GenericRtfView(string title, string msg, List<string> hds=null, List<string> warn=null)
        {
            InitializeComponent();
            
            // InitializeComponent must leave a GenericRftViewModel in DataContext; any other
            // object makes this cast throw, and a null one makes the next line throw.
            var context= ((GenericRftViewModel)(DataContext));
            context.SetView(this,title,msg,hds,warn);
        }
      
        private void richTextBox1_KeyDown(object sender, KeyEventArgs e)
        {
            // Each key press is marked handled, so handlers further along the route ignore it.
            e.Handled = true;
        }
    }

   

}
