/*
 * Checks that the soil behaviour converter turns SILT into its silt resource label and turns that
 * label back into SILT, so the value survives a round trip.
 */
using ParatiePlus.UI.Converter;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    public class ConverterTests
    {
        [Fact]
        public void SiltSoilShowsAndWritesBackTheSiltLabel()
        {
            var converter = new SoilBehaviourEnumConverter();

            Assert.Equal(SoilPropertyRes.SoilType_Silt, converter.Convert(SoilBehaviourEnum.SILT, typeof(string), null, null));
            Assert.Equal(SoilBehaviourEnum.SILT, converter.ConvertBack(SoilPropertyRes.SoilType_Silt, typeof(SoilBehaviourEnum), null, null));
        }
    }
}
