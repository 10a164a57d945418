/*
 * Renders a small markup string as differently styled pieces of text in an inner TextBlock, for
 * labels that need superscripts or subscripts. Setting FormattedText goes through its dependency
 * property, whose change handler passes the new string to Format, and Format rebuilds every Inline
 * from scratch. TextEnabled also travels through its dependency property, ending up in the
 * TextBlock's IsEnabled, while Wrap writes straight to the TextBlock. The handlers run only when a
 * value actually changes, so assigning the same string twice does not render it again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;


namespace ParatiePlus.UI.Component.View
{
    /// <summary>
    /// Interaction logic for BrilavioLabel.xaml
    /// </summary>
    public partial class BrilavioLabel : UserControl
    {
        public static readonly DependencyProperty TextEnabledProperty =
            DependencyProperty.Register("TextEnabled", typeof(bool),typeof(BrilavioLabel), new UIPropertyMetadata(TextEnabledChangedHandler));

        public static readonly DependencyProperty FormattedTextProperty =
            DependencyProperty.Register("FormattedText", typeof(string), typeof(BrilavioLabel), new UIPropertyMetadata(FormattedTextChangedHandler));

        public BrilavioLabel()
        {
            InitializeComponent();
        }

        public TextWrapping Wrap
        {
            set
            {
                this.textBlock.TextWrapping = value;
            }
        }

        public bool TextEnabled
        {
            set
            {
                this.SetValue(TextEnabledProperty, value);
            }
        }

        /// <summary>
        /// Text format: text^superText#subText^normal;
        /// terminate with ';' to close letter style at any time
        /// </summary>
        public string FormattedText
        {
            get
            {
                return (string)GetValue(FormattedTextProperty);
            }
            set
            {
                SetValue(FormattedTextProperty, value);
            }
        }
        
        public static void TextEnabledChangedHandler(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            bool textEnabled = false;
            if (e.NewValue != null)
                textEnabled = (bool)e.NewValue;

            BrilavioLabel u = (BrilavioLabel)sender;

            u.textBlock.IsEnabled = textEnabled;
        }

        public static void FormattedTextChangedHandler(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            BrilavioLabel u = (BrilavioLabel)sender;
            string value = null;
            if (e.NewValue != null)
                value = e.NewValue.ToString();

            u.Format(value);
        }

        /// <summary>
        /// Scans the string one character at a time, gathering text in str until it meets a marker.
        /// The marker adds the gathered text as a Run in the current style, then sets the style for
        /// the text that follows. For example, "m^2;" gives "m" on the baseline and "2" at TextTop
        /// with FontSize - 2. "H#2O" gives "H", then both "2" and "O" as subscript, because no ';'
        /// resets the style. Markers are never shown, and a marker at the very start adds an empty
        /// Run.
        /// </summary>
        public void Format(string value)
        {
            if (value == null)
                value = "";

            textBlock.Inlines.Clear();

            // The closing ';' makes the loop flush the text after the last marker; without it that
            // trailing text would never become a Run.
            if (!value.EndsWith(";"))
                value += ";";

            string str = "";
            BaselineAlignment ba = BaselineAlignment.Baseline;
            // Sizes are taken from the control's FontSize at the moment of formatting, so a later
            // change to FontSize does not resize Runs already built.
            double fs = this.FontSize;
            for (int i = 0; i < value.Length; i++)
            {
                char ch = value[i];
                if (ch == '^')
                {
                    addInline(str, ba, fs);
                    ba = BaselineAlignment.TextTop;
                    fs = this.FontSize - 2;
                    str = "";
                }
                else if (ch == '#')
                {
                    addInline(str, ba, fs);
                    ba = BaselineAlignment.Subscript;
                    fs = this.FontSize - 2;
                    str = "";
                }
                else if (ch == ';')
                {
                    addInline(str, ba, fs);
                    ba = BaselineAlignment.Baseline;
                    fs = this.FontSize;
                    str = "";
                }
                else
                    str += ch;
            }
        }

        private void addInline(string str, BaselineAlignment ba, double fs)
        {
            Run run = new Run(str);
            run.BaselineAlignment = ba;
            run.FontSize = fs;
            textBlock.Inlines.Add(run);
        }
    }
}
