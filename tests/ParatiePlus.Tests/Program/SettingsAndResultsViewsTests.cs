/*
 * Reads view XAML through ViewXaml and asserts on the markup alone, without building any window.
 * One theory checks that every listed binding path appears among a view's bindings. Another checks
 * that named event handlers are attached. A third checks that given DataGrids switch off column
 * generation. A final fact checks that the tieback copy button sits inside a template column. Each
 * case names its view by file stem under UI/View.
 */
using System.Linq;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    /// <summary>
    /// The analysis, dredge, cut, tieback-table, design, object-tree, design-section and settings dialogs hold what their
    /// OK path saves, and the verification and slope result windows show their values: read from each view's XAML.
    /// </summary>
    public class SettingsAndResultsViewsTests
    {
        /// <summary>
        /// Prefixes shared by the many paths of the analysis and design dialogs; each InlineData
        /// string concatenates them into one space-separated list.
        /// </summary>
        private const string A = "AnalysisPropertyTO.";
        private const string D = "DesignPropertyTO.";

        /// <summary>
        /// Split(' ') turns the string into paths, and Except removes every path the view binds, so
        /// an empty result means all are bound and a failure lists the unbound ones. Paths without
        /// a prefix, such as ZDofAvailable or StageActivation, are matched exactly as written. For
        /// example, ZcutPropertyView must bind Data.Zcut.Active, Data.Zcut.Quota.Value and
        /// IsCommittable.
        /// </summary>
        [Theory]
        [InlineData("AnalysisPropertyView", A + "DeltaMesh " + A + "DeltaPhiLeftDrive " + A + "DeltaPhiLeftResist " + A + "DeltaPhiRightDrive "
            + A + "DeltaPhiRightResist AnalysisDeltaUse " + A + "DeltaUseLeftWall " + A + "DeltaUseRightWall " + A + "UseKaKp "
            + A + "BetaDependencyKa " + A + "BetaDependencyKp " + A + "DeltaDependencyKa " + A + "DeltaDependencyKp " + A + "SlopeContribution "
            + A + "MaxIterationNumber " + A + "DefaultSubSteps " + A + "NoTension " + A + "ZDofActive ZDofAvailable " + A + "Arching "
            + A + "ArchingMinActivePressure " + A + "ArchingMaxPassivePressure " + A + "Wgap " + A + "Alpha_up " + A + "Alpha_down "
            + "PlasticHingeAlgorithms " + A + "PlasticHingeAlgorithm ContactAlgorithms " + A + "ContactAlgorithm " + A + "MaxPenetration "
            + A + "PenaltyFactorForContact " + A + "PlasticHingeHardening " + A + "PlasticHingeStifperc PlasticHingeOptionsVisibility "
            + A + "SettlEstPPlusVertFraction " + A + "SettlEstBooneAratio " + A + "SettlEstBooneDsratio " + A + "SettlEstBooneDminratio "
            + A + "SettlEstBooneInflectionConstant StageActivation Data.DeltaPhiLeftDrive Data.DeltaPhiLeftResist Data.DeltaPhiRightDrive Data.DeltaPhiRightResist")]
        [InlineData("DredPropertyView", "Data.DredLeft.Active Data.DredLeft.Zred.Value Data.DredLeft.D_efactor.Value Data.DredLeft.D_ufactor.Value "
            + "Data.DredLeft.U_efactor.Value Data.DredLeft.U_ufactor.Value Data.DredRight.Active Data.DredRight.Zred.Value Data.DredRight.D_efactor.Value "
            + "Data.DredRight.D_ufactor.Value Data.DredRight.U_efactor.Value Data.DredRight.U_ufactor.Value IsCommittable")]
        [InlineData("ZcutPropertyView", "Data.Zcut.Active Data.Zcut.Quota.Value IsCommittable")]
        [InlineData("TabellaPropertyView", "Name Wall Z.Value Section FreeLength.Value BondLength.Value LfixPercentage.Value DrillingDiameter.Value "
            + "Angle.Value HorizontalSpacing.Value PreStress.Value CustomVerificationParameters GroutingMethod AlfaCoefficient.Value Qskin.Value "
            + "PermanentAnchor ConsiderPlasticBehavior UltimateLoad.Value IsConnectedToSlaveNode HasWaler Waler.Name Waler.Section.Name "
            + "FoundationMovement WallMovementFraction.Value ElevationOnWall.Value IntestazioneZ IntestazioneLLibera IntestazioneLBulbo "
            + "IntestazioneLfixPercentage IntestazioneDrillingDiameter IntestazioneAngle IntestazioneHorizontalSpacing IntestazionePreLoad "
            + "IntestazioneQskin IntestazioneUltimateLoad IntestazioneWallMovement IntestazioneElevationOnFoundation")]
        [InlineData("StructuralElementVerificationView", "Reaction.Value Axial.Value Spacing Spacing.Value Length.Value RatioMoment RatioShear "
            + "RatioBuckling CrackWidth HeaderForWalerTrussReaction HeaderForAxial HeaderForSpacing HeaderForLength")]
        [InlineData("DesignPropertyView", "DesignPropertyTO " + D + "ConcreteDesignDominium " + D + "SteelDesignDominium " + D + "TiebackSafetyCode "
            + D + "SteelwDetailLevel " + D + "gammaC " + D + "ca_gammaS " + D + "epscu " + D + "epscc " + D + "epssu " + D + "beta " + D + "alfacc " + D + "m "
            + D + "Theta " + D + "CrackWidthK3 " + D + "CrackWidthK4 " + D + "ShearChecks " + D + "AxialChecks " + D + "CaverQuickLogic "
            + D + "NoMinimumStirrups " + D + "CoefficienteDcore " + D + "BondLengthRatio " + D + "gammaM0 " + D + "gammaM1 " + D + "gammaM2 "
            + D + "TiebackSafetyFactor " + D + "Xsi_a3 " + D + "gammaS " + D + "CustomStrFactor " + D + "GeosyntheticsSafetyFactor " + D + "NoTieBackHierarchy")]
        [InlineData("DesignSectionPropertyView", "DesignSectionTO.SubstructuresList DesignSectionTO.SelectedSubstructureId TokboSubstructureEnabled")]
        [InlineData("SettingView", "SettingTO.ViewSetting.GridDeltaXP SettingTO.ViewSetting.GridDeltaZP SettingTO.ViewSetting.SnapDeltaXP "
            + "SettingTO.ViewSetting.SnapDeltaZP SettingTO.ViewSetting.MouseOverThickness SettingTO.ViewSetting.SignificantDigits "
            + "SettingTO.DesignAssumptionCollectionFolder SettingTO.AlwaysFitToView SettingTO.PinGraphsScale")]
        [InlineData("SlopeStabilityResultsView", "Method CurrentResult.FS.Value X_Initial_CS.Value Weight.Value BaseNormalReaction.Value MobilizedShear.Value")]
        public void EveryMemberTheViewHoldsHasABinding(string view, string paths)
            => Assert.Empty(paths.Split(' ').Except(ViewXaml.Load($"UI/View/{view}.xaml").BindingPaths()));

        /// <summary>
        /// The case passes when the named method is among the handlers the view's XAML attaches to
        /// that event, so DesignPropertyView is checked once per handler on SelectionChanged.
        /// </summary>
        [Theory]
        [InlineData("AnalysisPropertyView", "SelectionChanged", "RadioButton_Checked")]
        [InlineData("DesignPropertyView", "SelectionChanged", "ConcreteCode_SelectionChanged")]
        [InlineData("DesignPropertyView", "SelectionChanged", "SteelCode_SelectionChanged")]
        [InlineData("AlberoView", "Click", "StageFlag_Click")]
        public void TheHandlerIsAttached(string view, string eventName, string handler)
            => Assert.Contains(handler, ViewXaml.Load($"UI/View/{view}.xaml").Handlers(eventName));

        /// <summary>
        /// A view can hold several grids, and the one checked is picked by its ItemsSource binding,
        /// so StructuralElementVerificationView appears three times, once per list.
        /// </summary>
        [Theory]
        [InlineData("AnalysisPropertyView", "StageActivation")]
        [InlineData("DredPropertyView", "StageActivation")]
        [InlineData("ZcutPropertyView", "StageActivation")]
        [InlineData("TabellaPropertyView", "TiebackTOList")]
        [InlineData("StructuralElementVerificationView", "WalerVerificationList")]
        [InlineData("StructuralElementVerificationView", "ConcreteWalerVerificationList")]
        [InlineData("StructuralElementVerificationView", "TrussVerificationList")]
        [InlineData("SlopeStabilityResultsView", "CurrentResult.SlicePropertiesList")]
        public void TheGridDeclaresItsOwnColumns(string view, string itemsSource)
        {
            // Single throws if no grid, or more than one, has exactly "{Binding X}" as its
            // ItemsSource text; a binding written with extra settings would not match.
            var grid = ViewXaml.Load($"UI/View/{view}.xaml").Descendants(ViewXaml.Wpf + "DataGrid")
                .Single(g => (string)g.Attribute("ItemsSource") == "{Binding " + itemsSource + "}");
            // The attribute must be present and literally False; a missing attribute reads as null
            // and fails, since WPF grids generate columns by default.
            Assert.Equal("False", (string)grid.Attribute("AutoGenerateColumns"));
        }

        [Fact]
        public void TheTiebackCopyIsAButtonInEachRow()
        {
            // Matches any element, whatever its type, whose Click attribute names CopyTieback.
            var copies = ViewXaml.Load("UI/View/TabellaPropertyView.xaml").Descendants().Where(e => (string)e.Attribute("Click") == "CopyTieback").ToList();
            // Checked first because Assert.All over an empty list would pass.
            Assert.NotEmpty(copies);
            // Ancestors climbs all the way to the root, so the button may sit at any depth inside
            // a DataGridTemplateColumn, which repeats it in every row.
            Assert.All(copies, b => Assert.Contains(b.Ancestors(), a => a.Name.LocalName == "DataGridTemplateColumn"));
        }
    }
}
