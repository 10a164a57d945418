// Stand-in for Xceed.Wpf.Toolkit: ColorItem and MessageBox, the members ParatiePlus calls.
using System.Windows;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>A colour with its display name.</summary>
    public class ColorItem
    {
        public ColorItem(Color? color, string name)
        {
            Color = color;
            Name = name;
        }

        public Color? Color { get; }

        public string Name { get; }
    }

    /// <summary>Shows a message box (WPF's own).</summary>
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return System.Windows.MessageBox.Show(messageText, caption, button, icon);
        }
    }
}
