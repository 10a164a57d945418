/*
 * Wraps a ribbon button so that its command and its label can be bound as dependency properties.
 * The images and the checked state pass straight through to the inner button. Binding Command
 * copies the value onto the inner button through the change handler. LabelText is sent to an
 * embedded BrilavioLabel, whose Format method renders the markup. ImageLarge and ImageSmall are
 * write-only and keep no value of their own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CommunityToolkit.Mvvm.Input;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;

namespace ParatiePlus.UI.Component.View
{
    /// <summary>
    /// Interaction logic for BrilavioRibbonButton.xaml
    /// </summary>
    public partial class BrilavioRibbonButton : UserControl
    {
        /// <summary>
        /// Typed as RelayCommand, so only that command type can be bound here.
        /// </summary>
        public static readonly DependencyProperty
        CommandProperty = DependencyProperty.Register("Command",
                       typeof(RelayCommand),
                       typeof(BrilavioRibbonButton), new UIPropertyMetadata(null, Command_PropertyChanged));
        public static readonly DependencyProperty
        LabelTextProperty = DependencyProperty.Register("LabelText", //LabelText = dependency property name
                       typeof(string), // type
                       typeof(BrilavioRibbonButton), // owner type
                       new UIPropertyMetadata(null, LabelText_PropertyChanged));

        public BrilavioRibbonButton()
        {
            InitializeComponent();
        }


        public ImageSource ImageLarge
        {
            set
            {
                ribbonButton.ImageSourceLarge = value;
            }
        }
        public ImageSource ImageSmall
        {
            set
            {
                ribbonButton.ImageSourceSmall = value;
            }
        }
        /// <summary>
        /// The getter unwraps the inner button's nullable IsChecked with .Value, so it returns a
        /// plain bool only while the inner state holds a value.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return ribbonButton.IsChecked.Value;
            }
            set
            {
                ribbonButton.IsChecked = value;
            }
        }


        public RelayCommand Command
        {
            get
            {
                return (RelayCommand)GetValue(CommandProperty);
            }
            set
            {
                SetValue(CommandProperty, value);
            }
        }
        private static void Command_PropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            // A null new value is ignored, so clearing Command leaves the previously assigned
            // command on the inner button.
            if (e.NewValue != null)
            {
                BrilavioRibbonButton userControl = source as BrilavioRibbonButton;
                userControl.ribbonButton.Command = e.NewValue as RelayCommand;
            }
        }

        public string LabelText
        {
            get
            {
                return (string)GetValue(LabelTextProperty);
            }
            set
            {
                SetValue(LabelTextProperty, value);
            }
        }
        /// <summary>
        /// The label takes the same '^', '#' and ';' markup as BrilavioLabel.FormattedText; a null
        /// value shows an empty label.
        /// </summary>
        private static void LabelText_PropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            BrilavioRibbonButton u = (BrilavioRibbonButton)source;
            string value = null;
            if (e.NewValue != null)
                value = e.NewValue.ToString();

            u.label.Format(value);
        }
    }
}
