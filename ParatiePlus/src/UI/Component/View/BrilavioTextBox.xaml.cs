using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.UI.Component.View
{
    /// <summary>
    /// Interaction logic for BrilavioTextBox.xaml
    /// </summary>
    public partial class BrilavioTextBox : UserControl 
    {
        public static readonly DependencyProperty PhysicalBaseProperty =
            DependencyProperty.Register("PhysicalBase", typeof(PhysicalBase),
            typeof(BrilavioTextBox), new UIPropertyMetadata(null, PhysicalBase_PropertyChanged));
        /// <summary>
        /// Bubbles, so parent elements can handle TextChanged from any BrilavioTextBox inside them.
        /// </summary>
        public static readonly RoutedEvent TextChangedEvent =
            System.Windows.EventManager.RegisterRoutedEvent("TextChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(BrilavioTextBox));

        public BrilavioTextBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Takes the same markup as BrilavioLabel.FormattedText. These setters pass values straight
        /// to the inner controls and keep none of their own.
        /// </summary>
        public string LabelText
        {
            set
            {
                label.Format(value);
            }
        }
        public double LabelMinWidth
        {
            set
            {
                label.MinWidth = value;
            }
        }
        public double UomMinWidth
        {
            set
            {
                uom.MinWidth = value;
            }
        }
        public double ContentTxtBoxMinWidth
        {
            set
            {
                contentTxtBox.MinWidth = value;
            }
        }
        public double ContentTxtBoxWidth
        {
            set
            {
                contentTxtBox.Width = value;
            }
        }
        public Visibility UomVisibility
        {
            set
            {
                uom.Visibility = value;
            }
        }
        public bool UomIsEnabled
        {
            set
            {
                uom.IsEnabled = value;
            }
        }
        public bool IsContentTxtBoxReadOnly
        {
            set
            {
                contentTxtBox.IsReadOnly = value;
            }
        }

        public PhysicalBase PhysicalBase
        {
            get
            {
                return (PhysicalBase)GetValue(PhysicalBaseProperty);
            }
            set
            {
                SetValue(PhysicalBaseProperty, value);
            }
        }
        private static void PhysicalBase_PropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
        }

        public Func<BrilavioTextBox, int> TextChangedCallBack { set; get; }
        /// <summary>
        /// Adds a rule to the validation of the typed text. Each set appends another rule rather
        /// than replacing the previous one.
        /// </summary>
        public ValidationRule ContentTextBoxValidationRule
        {
            set
            {
                Binding textBinding = BindingOperations.GetBinding(contentTxtBox, TextBox.TextProperty);
                textBinding.ValidationRules.Add(value);
            }
        }

        // Provide CLR accessors for the event
        public event RoutedEventHandler TextChanged
        {
            add { AddHandler(TextChangedEvent, value); }
            remove { RemoveHandler(TextChangedEvent, value); }
        }

        // This method raises the TextChanged event
        void RaiseTextChangeEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(BrilavioTextBox.TextChangedEvent);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Every inner text change is raised again as this control's own routed event, with this
        /// control as the source. This includes changes made in code.
        /// </summary>
        private void TextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            RaiseTextChangeEvent();
        }
    }
}
