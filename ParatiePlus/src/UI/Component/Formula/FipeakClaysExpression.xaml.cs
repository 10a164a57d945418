#region Using

using System.Windows.Controls;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

#endregion

namespace ParatiePlus.UI.Component.Formula
{
    /// <summary>
    ///     Interaction logic for FipeakClaysExpression.xaml
    /// </summary>
    public partial class FipeakClaysExpression : UserControl
    {
        #region Construction and Destruction

        /// <summary>
        ///     Constructs a FipeakClaysExpression user control.
        /// </summary>
        public FipeakClaysExpression()
        {
            // InitializeComponent creates the visual tree defined in the XAML. Without it the
            // panel would render empty, as this class adds no content.
            this.InitializeComponent();
        }

        #endregion
    }
}
