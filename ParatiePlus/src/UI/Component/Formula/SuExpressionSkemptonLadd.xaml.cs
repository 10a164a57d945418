#region Using

using System.Windows.Controls;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

#endregion

namespace ParatiePlus.UI.Component.Formula
{
    /// <summary>
    ///     Interaction logic for SuExpressionSkemptonLadd.xaml
    /// </summary>
    public partial class SuExpressionSkemptonLadd : UserControl
    {
        #region Construction and Destruction

        /// <summary>
        ///     Constructs a SuExpressionSkemptonLadd user control.
        /// </summary>
        public SuExpressionSkemptonLadd()
        {
            // InitializeComponent creates the visual tree from the XAML. The panel has no
            // code-behind logic, so edits to the formula go in the markup.
            this.InitializeComponent();
        }

        #endregion
    }
}
