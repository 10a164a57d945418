// Stand-in for ActiproSoftware's WPF Ribbon: plain WPF controls that show the ribbon's tabs, groups and buttons
// and raise their Click/Command; only the members ParatiePlus uses.
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace ActiproSoftware.Windows.Controls.Ribbon
{
    /// <summary>The main window that hosts a ribbon.</summary>
    public class RibbonWindow : Window
    {
    }

    /// <summary>The tabs of a ribbon; a tab can also be found by its header text.</summary>
    public class TabCollection : ObservableCollection<Controls.Tab>
    {
        public int IndexOf(string label) => Items.ToList().FindIndex(t => Equals(t.Header, label));
    }

    /// <summary>A ribbon: a tab strip with its tabs, after a first tab that holds the application menu.</summary>
    [ContentProperty(nameof(Tabs))]
    public class Ribbon : TabControl
    {
        private readonly TabItem applicationMenuTab = new TabItem { Header = "File", Visibility = Visibility.Collapsed };

        public Ribbon()
        {
            ItemsSource = new CompositeCollection { applicationMenuTab, new CollectionContainer { Collection = Tabs } };
        }

        public TabCollection Tabs { get; } = new TabCollection();

        public Controls.Tab SelectedTab
        {
            get => SelectedItem as Controls.Tab;
            set => SelectedItem = value;
        }

        public Controls.ApplicationMenu ApplicationMenu
        {
            get => applicationMenuTab.Content as Controls.ApplicationMenu;
            set
            {
                applicationMenuTab.Content = value;
                applicationMenuTab.Visibility = value == null ? Visibility.Collapsed : Visibility.Visible;
            }
        }
    }
}

namespace ActiproSoftware.Windows.Controls.Ribbon.Controls
{
    /// <summary>A ribbon tab: a tab item whose page shows its groups side by side.</summary>
    [ContentProperty(nameof(Items))]
    public class Tab : TabItem
    {
        private readonly ItemsControl groups = new ItemsControl { ItemsPanel = Panels.Horizontal() };

        public Tab()
        {
            Content = groups;
        }

        public ItemCollection Items => groups.Items;
    }

    /// <summary>A group of ribbon controls, laid out side by side under the group's header.</summary>
    [ContentProperty(nameof(Items))]
    public class Group : GroupBox
    {
        private readonly ItemsControl items = new ItemsControl { ItemsPanel = Panels.Horizontal() };

        public Group()
        {
            Content = items;
        }

        public ItemCollection Items => items.Items;
    }

    /// <summary>
    /// A ribbon button: raises Click and its Command. IsChecked shows a checked state that only the
    /// code sets (a click does not toggle it).
    /// </summary>
    public class Button : ToggleButton
    {
        private ImageSource imageSourceLarge;
        private ImageSource imageSourceSmall;

        public ImageSource ImageSourceLarge
        {
            get => imageSourceLarge;
            set { imageSourceLarge = value; ShowImage(); }
        }

        public ImageSource ImageSourceSmall
        {
            get => imageSourceSmall;
            set { imageSourceSmall = value; ShowImage(); }
        }

        protected override void OnToggle()
        {
        }

        private void ShowImage()
        {
            Content = new Image { Source = imageSourceLarge ?? imageSourceSmall, Stretch = Stretch.None };
        }
    }

    /// <summary>
    /// A button with a drop-down: a click raises Click/Command; a right click opens its popup content
    /// without raising them.
    /// </summary>
    [ContentProperty(nameof(PopupContent))]
    public class SplitButton : Button
    {
        private readonly Popup popup = new Popup { StaysOpen = false, Placement = PlacementMode.Bottom };

        public SplitButton()
        {
            popup.PlacementTarget = this;
        }

        public object PopupContent
        {
            get => popup.Child;
            set => popup.Child = value as UIElement;
        }

        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            popup.IsOpen = true;
            e.Handled = true;
        }
    }

    /// <summary>A vertical list of items shown in a popup.</summary>
    public class Menu : ItemsControl
    {
    }

    /// <summary>The application menu: the items shown on the ribbon's first tab.</summary>
    public class ApplicationMenu : ItemsControl
    {
    }

    /// <summary>A gallery of items in a popup; ActiveItem is the item under the mouse.</summary>
    public class PopupGallery : ListBox
    {
        public static readonly DependencyProperty ActiveItemProperty =
            DependencyProperty.Register(nameof(ActiveItem), typeof(object), typeof(PopupGallery));

        public object ActiveItem
        {
            get => GetValue(ActiveItemProperty);
            set => SetValue(ActiveItemProperty, value);
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            var container = ContainerFromElement(e.OriginalSource as DependencyObject);
            ActiveItem = container == null ? null : ItemContainerGenerator.ItemFromContainer(container);
        }
    }

    /// <summary>A ribbon combo box.</summary>
    public class ComboBox : System.Windows.Controls.ComboBox
    {
    }

    /// <summary>A ribbon check box.</summary>
    public class CheckBox : System.Windows.Controls.CheckBox
    {
    }

    internal static class Panels
    {
        internal static ItemsPanelTemplate Horizontal()
        {
            var panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            return new ItemsPanelTemplate(panel);
        }
    }
}
