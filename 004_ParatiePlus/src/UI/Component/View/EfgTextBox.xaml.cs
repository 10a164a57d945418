using System.Windows;
using System.Windows.Controls;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.UI.Component.View
{
    /// <summary>
    /// Text box for a physical quantity: shows the value and the unit of the current unit system,
    /// and writes a new quantity of the same type back through PhysicalBase.
    /// </summary>
    public partial class EfgTextBox : UserControl
    {
        public static readonly DependencyProperty PhysicalBaseProperty =
            DependencyProperty.Register("PhysicalBase", typeof(PhysicalBase), typeof(EfgTextBox),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public EfgTextBox()
        {
            InitializeComponent();
        }

        public PhysicalBase PhysicalBase
        {
            get { return (PhysicalBase)GetValue(PhysicalBaseProperty); }
            set { SetValue(PhysicalBaseProperty, value); }
        }
    }
}
