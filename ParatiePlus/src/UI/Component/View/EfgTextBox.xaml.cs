using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.UI.Component.View
{
    /// <summary>
    /// Text box for a physical quantity: shows the value and the unit of the current unit system,
    /// and writes a new quantity of the same type back through PhysicalBase.
    /// </summary>
    public partial class EfgTextBox : UserControl
    {
        /// <summary>
        /// The same property as BrilavioTextBox.PhysicalBase, so a binding on either box is found
        /// through either field.
        /// </summary>
        public static readonly DependencyProperty PhysicalBaseProperty =
            BrilavioTextBox.PhysicalBaseProperty.AddOwner(typeof(EfgTextBox),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly RoutedEvent TextChangedEvent =
            EventManager.RegisterRoutedEvent("TextChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(EfgTextBox));

        public EfgTextBox()
        {
            InitializeComponent();
        }

        public PhysicalBase PhysicalBase
        {
            get { return (PhysicalBase)GetValue(PhysicalBaseProperty); }
            set { SetValue(PhysicalBaseProperty, value); }
        }

        /// <summary>
        /// Adds a rule to the validation of the typed text.
        /// </summary>
        public ValidationRule ContentTextBoxValidationRule
        {
            set
            {
                BindingOperations.GetBinding(contentTxtBox, TextBox.TextProperty).ValidationRules.Add(value);
            }
        }

        /// <summary>
        /// Raised on every change of the text, as the inner text box reports it.
        /// </summary>
        public event RoutedEventHandler TextChanged
        {
            add { AddHandler(TextChangedEvent, value); }
            remove { RemoveHandler(TextChangedEvent, value); }
        }

        private void ContentTxtBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(TextChangedEvent));
        }
    }
}
