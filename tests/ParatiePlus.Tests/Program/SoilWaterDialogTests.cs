using System.Reflection;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.Converter;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    public class SoilWaterDialogTests
    {
        [Fact]
        public void SoilClassRadioShowsAndWritesTheBehaviourItNames()
        {
            // As the Rock radio of the soil dialog binds SoilTO.Behaviour: the parameter is the member's name.
            var converter = new EnumBooleanConverter();

            Assert.Equal(true, converter.Convert(SoilBehaviourEnum.ROCK, typeof(bool?), "ROCK", null));
            Assert.Equal(false, converter.Convert(SoilBehaviourEnum.SAND_GRAVEL, typeof(bool?), "ROCK", null));
            Assert.Equal(SoilBehaviourEnum.ROCK, converter.ConvertBack(true, typeof(SoilBehaviourEnum), "ROCK", null));
        }

        [Fact]
        public void TheWaterDialogSavesTheInspectorsOfTheStage()
        {
            // As ModifyWaterTOAction stores the dialog's copy: the stage gets WaterTO.CreateMO of it.
            var water = new Water { FiltrationProperty = new FiltrationProperty() };
            water.PressureInspectors.Add(new ViewPort(1) { MinPoint = new PointXZ(1, -2), MaxPoint = new PointXZ(2, -1) });
            water.PipingInspectors.Add(new ViewPort(2) { MinPoint = new PointXZ(1, -2), MaxPoint = new PointXZ(2, -1) });

            var saved = WaterTO.CreateMO(WaterTO.CreateTO(water));
            // A model ViewPort, which the project file can hold.
            Assert.IsType<ViewPort>(Assert.Single(saved.PressureInspectors));
            Assert.IsType<ViewPort>(Assert.Single(saved.PipingInspectors));
        }

        [Fact]
        public void DmtPressuresAreLeftAsTheyWereWhileAReadingIsEmpty()
        {
            // The soil the dialog edits, with the B reading cleared.
            var soil = new SoilTO(1) { Est_DMT_B = new PhysicalPressure() };
            var viewModel = new SoilPropertyViewModel();
            typeof(SoilPropertyViewModel).GetField("_soilTO", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(viewModel, soil);

            viewModel.DMT_calcp0p1p2();
            Assert.Equal(0, soil.Est_DMT_p0.Value);
        }
    }
}
