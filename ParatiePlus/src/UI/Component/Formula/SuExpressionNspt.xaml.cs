#region Using

using System.Windows.Controls;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

#endregion

namespace ParatiePlus.UI.Component.Formula
{
    /// <summary>
    ///     Interaction logic for SuExpressionNspt.xaml
    /// </summary>
    public partial class SuExpressionNspt : UserControl
    {
        #region Construction and Destruction

        /// <summary>
        ///     Constructs a SuExpressionNspt user control.
        /// </summary>
        public SuExpressionNspt()
        {
            // InitializeComponent builds the formula display from the XAML. The panel holds no
            // state, so it needs no setup beyond this call.
            this.InitializeComponent();
        }

        #endregion
    }
}
