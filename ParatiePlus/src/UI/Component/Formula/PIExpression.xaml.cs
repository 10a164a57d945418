#region Using

using System.Windows.Controls;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

#endregion

namespace ParatiePlus.UI.Component.Formula
{
    /// <summary>
    ///     Interaction logic for PIExpression.xaml
    /// </summary>
    public partial class PIExpression : UserControl
    {
        #region Construction and Destruction

        /// <summary>
        ///     Constructs a PIExpression user control.
        /// </summary>
        public PIExpression()
        {
            // InitializeComponent creates the visual tree from the XAML. Everything the panel
            // shows comes from the markup file.
            this.InitializeComponent();
        }

        #endregion
    }
}
