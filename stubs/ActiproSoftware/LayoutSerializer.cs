// Stand-in for ActiproSoftware's dock site layout serializer: saves and restores, as XML, which tool windows
// of a dock site are open and which is selected.
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace ActiproSoftware.Windows.Controls.Docking.Serialization
{
    public class DockSiteLayoutSerializer
    {
        public string SaveToString(DockSite dockSite)
        {
            return new XElement("DockSiteLayout", dockSite.ToolWindows.Select(w => new XElement("ToolWindow",
                new XAttribute("Name", w.Name),
                new XAttribute("IsOpen", w.Visibility == Visibility.Visible),
                new XAttribute("IsSelected", w.IsSelected)))).ToString();
        }

        public void LoadFromString(string layout, DockSite dockSite)
        {
            foreach (XElement element in XElement.Parse(layout).Elements("ToolWindow"))
            {
                ToolWindow window = dockSite.ToolWindows.FirstOrDefault(w => w.Name == (string)element.Attribute("Name"));
                if (window != null)
                {
                    window.Visibility = (bool)element.Attribute("IsOpen") ? Visibility.Visible : Visibility.Collapsed;
                    window.IsSelected = (bool)element.Attribute("IsSelected");
                }
            }
        }
    }
}
