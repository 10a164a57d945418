using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    public class SelectionListTests
    {
        [Fact]
        public void TheStageTableCombosListTheTextsTheirHandlersCompare()
        {
            // The clay cell selects the label the view's converter gives the row's ClayBehaviour; the
            // converter is internal and the view creates it by name, so it is created here the same way.
            var converter = (IValueConverter)Activator.CreateInstance(typeof(SoilTO).Assembly
                .GetType("ParatiePlus.UI.Component.Converter.EfgTextBoxSoilClayBehaviourConverter"));
            var labels = new[] { SoilClayBehaviourEnum.DRAINED, SoilClayBehaviourEnum.UNDRAINED }
                .Select(c => converter.Convert(c, typeof(object), null, CultureInfo.CurrentCulture));

            Assert.Equal(labels, new ClayBehaviourSource());
            Assert.Equal(new[] { SoilLayerStageDependentDataRes.Left, SoilLayerStageDependentDataRes.Right }, new WallOrientationsSource());
            Assert.Equal(new[] { SoilLayerStageDependentDataRes.Drive, SoilLayerStageDependentDataRes.Resist }, new SidesWallSource());
        }
    }
}
