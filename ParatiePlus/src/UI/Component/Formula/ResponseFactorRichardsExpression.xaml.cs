#region Using

using System.Windows.Controls;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

#endregion

namespace ParatiePlus.UI.Component.Formula
{
    /// <summary>
    ///     Interaction logic for ResponseFactorRichardsExpression.xaml
    /// </summary>
    public partial class ResponseFactorRichardsExpression : UserControl
    {
        #region Construction and Destruction

        /// <summary>
        ///     Constructs a ResponseFactorRichardsExpression user control.
        /// </summary>
        public ResponseFactorRichardsExpression()
        {
            // InitializeComponent loads the formula layout declared in the XAML. This class adds
            // no members, so changes to the display belong in the markup.
            this.InitializeComponent();
        }

        #endregion
    }
}
