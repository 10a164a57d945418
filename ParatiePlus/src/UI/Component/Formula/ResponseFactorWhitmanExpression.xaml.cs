#region Using

using System.Windows.Controls;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

#endregion

namespace ParatiePlus.UI.Component.Formula
{
    /// <summary>
    ///     Interaction logic for ResponseFactorWhitmanExpression.xaml
    /// </summary>
    public partial class ResponseFactorWhitmanExpression : UserControl
    {
        #region Construction and Destruction

        /// <summary>
        ///     Constructs a ResponseFactorWhitmanExpression user control.
        /// </summary>
        public ResponseFactorWhitmanExpression()
        {
            // InitializeComponent loads the formula layout declared in the XAML. This class adds
            // no members, so changes to the display belong in the markup.
            this.InitializeComponent();
        }

        #endregion
    }
}
