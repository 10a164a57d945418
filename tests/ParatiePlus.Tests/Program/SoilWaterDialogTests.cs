using ParatiePlus.UI.Converter;
using ParatiePlusModel.Model;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    public class SoilWaterDialogTests
    {
        [Fact]
        public void SoilClassRadioShowsAndWritesTheBehaviourItNames()
        {
            // As the Rock radio of the soil dialog binds SoilTO.Behaviour: the parameter is the member's name.
            var converter = new SoilBehaviourBooleanConverter();

            Assert.Equal(true, converter.Convert(SoilBehaviourEnum.ROCK, typeof(bool?), "ROCK", null));
            Assert.Equal(false, converter.Convert(SoilBehaviourEnum.SAND_GRAVEL, typeof(bool?), "ROCK", null));
            Assert.Equal(SoilBehaviourEnum.ROCK, converter.ConvertBack(true, typeof(SoilBehaviourEnum), "ROCK", null));
        }
    }
}
