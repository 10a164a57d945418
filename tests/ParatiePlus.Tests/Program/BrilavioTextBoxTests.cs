using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Data;
using System.Xml.Linq;
using ParatiePlus.UI.Component.View;
using ParatiePlusModel.Model.PhysicalQuantities;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    /// <summary>
    /// A BrilavioTextBox cannot be created here: SetApartmentState(STA) throws PlatformNotSupportedException on Linux,
    /// and FrameworkElement's type initializer fails reading the Windows registry. So the box's own XAML is read and
    /// its text binding is run through the converter that XAML declares.
    /// </summary>
    public class BrilavioTextBoxTests
    {
        [Fact]
        public void TheInnerTextShowsThePhysicalBaseAndATypedTextComesBackAsANewQuantity()
        {
            XNamespace wpf = "http://schemas.microsoft.com/winfx/2006/xaml/presentation", x = "http://schemas.microsoft.com/winfx/2006/xaml";
            var xaml = XDocument.Load(Path.Combine(Path.GetDirectoryName(Here())!, "../../../ParatiePlus/src/UI/Component/View/BrilavioTextBox.xaml"));
            var text = (string)xaml.Descendants(wpf + "TextBox").Single(e => (string?)e.Attribute(x + "Name") == "contentTxtBox").Attribute("Text")!;
            Assert.StartsWith("{Binding PhysicalBase, ElementName=root,", text);
            var key = Regex.Match(text, @"StaticResource (\w+)").Groups[1].Value;
            var resource = xaml.Descendants().Single(e => (string?)e.Attribute(x + "Key") == key);
            var type = typeof(BrilavioTextBox).Assembly.GetType(resource.Name.NamespaceName.Replace("clr-namespace:", "") + "." + resource.Name.LocalName)!;
            var converter = (IValueConverter)Activator.CreateInstance(type)!;

            Assert.Equal("-3.5", converter.Convert(new PhysicalLength(-3.5), typeof(string), null, CultureInfo.CurrentCulture));
            var typed = Assert.IsType<PhysicalLength>(converter.ConvertBack("-4.25", typeof(PhysicalBase), null, CultureInfo.CurrentCulture));
            Assert.Equal(-4.25, typed.Value);
        }

        private static string Here([CallerFilePath] string path = "") => path;
    }
}
