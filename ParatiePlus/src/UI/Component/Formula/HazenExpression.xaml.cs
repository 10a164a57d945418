#region Using

using System.Windows.Controls;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

#endregion

namespace ParatiePlus.UI.Component.Formula
{
    /// <summary>
    ///     Interaction logic for HazenExpression.xaml
    /// </summary>
    public partial class HazenExpression : UserControl
    {
        #region Construction and Destruction

        /// <summary>
        ///     Constructs a HazenExpression user control.
        /// </summary>
        public HazenExpression()
        {
            // InitializeComponent loads the formula layout from the XAML. The panel has no
            // behaviour beyond what the markup defines.
            this.InitializeComponent();
        }

        #endregion
    }
}
