using System.Linq;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    /// <summary>
    /// The support and wall-element dialogs bind what their OK/Apply path saves, and each stage table shows its own
    /// columns (stage, Data.Active and the per-stage value the analysis reads) instead of generated ones.
    /// </summary>
    public class SupportDialogInputsTests
    {
        /// <summary>
        /// Each row names a view and the space-separated binding paths its OK/Apply path saves.
        /// StageName and Data.Active are added to every row.
        /// </summary>
        [Theory]
        [InlineData("StrutPropertyView", "StrutTO.Name StrutTO.Z StrutTO.HorizontalSpacing StrutTO.PreStress StrutTO.IsTensionAllowed StrutTO.IsConnectedToSlaveNode Data.InelasticStrain")]
        [InlineData("RakerPropertyView", "RakerTO.Name RakerTO.Z RakerTO.Angle RakerTO.Length RakerTO.HorizontalSpacing RakerTO.PreStress RakerTO.IsConnectedToSlaveNode")]
        [InlineData("TieBackPropertyView", "TieBackTO.Name TieBackTO.X TieBackTO.Z TieBackTO.Angle TieBackTO.FreeLength TieBackTO.BondLength TieBackTO.LfixPercentage TieBackTO.HorizontalSpacing TieBackTO.PreStress TieBackTO.UltimateLoad TieBackTO.IsConnectedToSlaveNode TieBackTO.GroutingMethod TieBackTO.DrillingDiameter TieBackTO.AlfaCoefficient TieBackTO.Qskin TieBackTO.FoundationMovement TieBackTO.MacAddress Data.NewPinit HeaderForPreload")]
        [InlineData("SpringPropertyView", "SpringTO.Name SpringTO.Z SpringTO.Angle SpringTO.HorizontalSpacing SpringTO.IsConnectedToSlaveNode SpringTO.IsRigidSupport SpringTO.TranslationalStiffness SpringTO.RotationalStiffness SpringTO.TranslationalPlasticLimit SpringTO.RotationalPlasticLimit BaseTypeList SpringTO.BaseShape BaseBehaviourList SpringTO.SpringBehaviour SpringTO.BaseWidth SpringTO.BaseLength SpringTO.BaseDia SpringTO.BaseGinit SpringTO.BasePoissonRatio SpringTO.BaseQcritical SpringTO.BaseQultimate SpringTO.BaseYcritical SpringTO.BaseKinit SpringTO.BasePlimit")]
        [InlineData("WalerPropertyView", "WalerTO.CalculationAssumptionList WalerTO.CalculationAssumption WalerTO.Alfa1 WalerTO.Alfa2 WalerTO.AxialForce")]
        [InlineData("WallElementPropertyView", "WallElementTO.Name WallElementTO.Z WallElementTO.ZMin IsTopLevelFixed IsTopLevelPinned IsBottomLevelFixed IsBottomLevelPinned PlasticBehaviourVisibility WallElementTO.HasPlasticBehaviour WallElementTO.Mp WallElementTO.IsConnectedToSlaveNode WallElementTO.SlavecodeTop WallElementTO.SlavecodeBottom WallElementTO.Flac_wallSoilFrictionUphill WallElementTO.Flac_wallSoilFrictionDownhill Data.StiffnessFactor")]
        [InlineData("WallPropertyView", "WallTO.Name WallTO.X CanCommit")]
        [InlineData("WallLineLoadPropertyView", "WallLineLoadTO.Name WallLineLoadTO.Elevation WallLineLoadTO.Px WallLineLoadTO.Pz WallLineLoadTO.M Data.Multiplier")]
        public void EveryInputTheApplyPathSavesIsBoundAndTheStageTableHasItsOwnColumns(string view, string members)
        {
            var xaml = ViewXaml.Load($"UI/View/{view}.xaml");
            var paths = xaml.BindingPaths();
            // A member counts as bound when a path equals it or extends it after a dot, so
            // "StrutTO.Z" is met by "StrutTO.Z.Value". What is left is the list of unbound
            // members, which is shown on failure.
            Assert.Empty(members.Split(' ').Append("StageName").Append("Data.Active")
                .Where(member => !paths.Any(path => path == member || path.StartsWith(member + "."))));

            // Single fails if no grid, or more than one grid, is bound to StageActivation.
            var grid = xaml.Descendants(ViewXaml.Wpf + "DataGrid").Single(e => (string)e.Attribute("ItemsSource") == "{Binding StageActivation}");
            // Without these two settings, WPF would add generated columns and a blank new-item row
            // to the stage table.
            Assert.Equal("False", (string)grid.Attribute("AutoGenerateColumns"));
            Assert.Equal("False", (string)grid.Attribute("CanUserAddRows"));
        }
    }
}
