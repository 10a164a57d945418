// Stand-in for ActiproSoftware's ScrollChrome: the chrome element drawn on the controls' scroll bars,
// which ParatiePlus only recognizes in hit tests.
using System.Windows;

namespace ActiproSoftware.Windows.Controls.Primitives
{
    public class ScrollChrome : FrameworkElement
    {
    }
}
