using System.ComponentModel;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using Xunit;

namespace ParatiePlus.Tests.Localization
{
    public class LocalizationTests
    {
        [Fact]
        public void GeneratedClassesReadTheirEmbeddedTexts()
        {
            // Doc-comment text, plain reading of the key, a class the code used and nobody declared.
            Assert.Equal("Add details", GlobalRes.AddDetailsCommand);
            Assert.Equal("Always fit to view", SettingRes.AlwaysFitToView);
            Assert.Equal("Analysis abort", SeepageAnalysisRes.AnalysisAbort_Caption);
            // A key its callers format keeps the placeholders they fill.
            Assert.Equal("Bigger or equal: X2/L X1/L", string.Format(SlabPropertyRes.BiggerOrEqual, "X2/L", "X1/L"));
        }

        [Fact]
        public void ModelEnumShowsItsLocalizedDescription()
        {
            var converter = TypeDescriptor.GetConverter(typeof(FLACScriptSoilModelEnum));

            Assert.Equal("Modified cam clay", converter.ConvertToString(FLACScriptSoilModelEnum.MODIFIED_CAMCLAY));
        }
    }
}
