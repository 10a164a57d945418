#region Using

using System.Windows.Controls;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

#endregion

namespace ParatiePlus.UI.Component.Formula
{
    /// <summary>
    ///     Interaction logic for SuExpressionDMT.xaml
    /// </summary>
    public partial class SuExpressionDMT : UserControl
    {
        #region Construction and Destruction

        /// <summary>
        ///     Constructs a SuExpressionDMT user control.
        /// </summary>
        public SuExpressionDMT()
        {
            // InitializeComponent builds the formula display from the XAML. The panel holds no
            // state, so it needs no setup beyond this call.
            this.InitializeComponent();
        }

        #endregion
    }
}
