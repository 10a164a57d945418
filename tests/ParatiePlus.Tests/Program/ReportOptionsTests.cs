/*
 * Tests ReportOptions and the internal report wizard view model. InsertDescription must return
 * false for each result type on new options and true once that type's flag is set, and each type's
 * label must resolve in ReportWizardRes. The wizard is created without its constructor and driven
 * by reflection through three paths: its envelope-change check, the toggling of slope stability
 * rows, and the restoring of saved options. Tests that set ApplicationService's static current
 * stage or the model undo them in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Runtime.CompilerServices;
using ParatieAnalysis.Result;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    public class ReportOptionsTests
    {
        // The wizard's view model is internal to the program, so it is reached by name.
        private static readonly Type Wizard = typeof(MenuViewModel).Assembly.GetType("ParatiePlus.UI.ViewModel.ReportWizardViewModel")!;

        [Fact]
        public void EveryResultTypeTheReportPassesFollowsItsFlagAndHasAHeading()
        {
            // The types ReportService hands to InsertDescription (beam and slab charts, the soil charts), each with
            // the wizard flag that decides it.
            var flags = new Dictionary<ResultType, Action<ReportOptions>>
            {
                [ResultType.BEAM_MOMENT] = o => o.InsertMomentDescription = true,
                [ResultType.BEAM_SHEAR] = o => o.InsertShearDescription = true,
                [ResultType.BEAM_AXIAL] = o => o.InsertAxialDescription = true,
                [ResultType.BEAM_HOOP_FORCE] = o => o.InsertHoopForceDescription = true,
                [ResultType.SLAB_MOMENT] = o => o.InsertMomentDescription = true,
                [ResultType.SLAB_SHEAR] = o => o.InsertShearDescription = true,
                [ResultType.SOIL_EDISPL] = o => o.InsertDisplacementDescription = true,
                [ResultType.SOIL_SIGMAH] = o => o.InsertSigmaHDescription = true,
                [ResultType.SOIL_SIGMAV] = o => o.InsertSigmaVDescription = true,
                [ResultType.SOIL_PORE] = o => o.InsertSoilPoreDescription = true,
                [ResultType.SOIL_ZTAU] = o => o.InsertSigmaHDescription = true,
                [ResultType.SETTLEMENT] = o => o.InsertDisplacementDescription = true,
            };
            // Each type starts from new options, so a flag set for one type cannot make another
            // pass. Several types share a flag: the slab types use the beam flags, SOIL_ZTAU uses
            // the sigma-h flag, and SETTLEMENT uses the displacement flag.
            foreach (var (type, setFlag) in flags)
            {
                var options = new ReportOptions();
                // With no flag set, the type must not be inserted.
                Assert.False(options.InsertDescription(type));
                setFlag(options);
                Assert.True(options.InsertDescription(type));

                // The chapter headings look the type's label up in the report's texts.
                Assert.NotNull(ReportWizardRes.ResourceManager.GetString(ReportService.GetResultTypeLabel(type)));
            }
        }

        [Fact]
        public void TheWallDisplacementDescriptionFollowsItsFlag()
        {
            var options = new ReportOptions();
            // DISPLACEMENT is kept apart from the soil types above, but it is switched by the same
            // InsertDisplacementDescription flag.
            Assert.False(options.InsertDescription(ResultType.DISPLACEMENT));
            options.InsertDisplacementDescription = true;
            Assert.True(options.InsertDescription(ResultType.DISPLACEMENT));
        }

        [Fact]
        public void TheWizardKeepsAnEnvelopeTableThatStillMatchesTheModel()
        {
            // As InitEnvelopeSelectionGrid builds it: the name, the Id, then one column per stage.
            var section = new DesignSection();
            // Stage names S1 and S2 match the table's column names, and assumption 3 is the only
            // active assumption, matching the single row.
            section.StageList.Add(new Stage("S1") { Id = 1, Parent = section });
            section.StageList.Add(new Stage("S2") { Id = 2, Parent = section });
            section.DesignAssumptionList.Add(new DesignAssumption(3) { Name = "DA", IsActive = true });
            var table = new DataTable();
            foreach (var column in new[] { "Design Assumption", "Id" })
                table.Columns.Add(column);
            table.Columns.Add("S1", typeof(bool));
            table.Columns.Add("S2", typeof(bool));
            // The row's values follow the column order: the name, the Id as text, S1 ticked and S2
            // not.
            table.Rows.Add("DA", "3", true, false);

            var currentStage = typeof(ApplicationService).GetField("_currentStage", BindingFlags.Static | BindingFlags.NonPublic)!;
            // The first stage of this section is made current so the wizard can reach the section.
            // The finally block clears it again.
            currentStage.SetValue(null, section.StageList[0]);
            try
            {
                var wizard = RuntimeHelpers.GetUninitializedObject(Wizard);
                // The stored table and the argument are the same object with one row per active
                // assumption and one column per stage, so the check must report no change.
                Wizard.GetProperty("EnvelopeTable")!.SetValue(wizard, table);
                Assert.False((bool)Wizard.GetMethod("SomethingHasChanged", BindingFlags.Instance | BindingFlags.NonPublic)!
                    .Invoke(wizard, new object[] { table })!);
            }
            finally
            {
                currentStage.SetValue(null, null);
            }
        }

        [Fact]
        public void TheWizardTogglesTheSlopeStabilityRowOfTheClickedDesignAssumption()
        {
            // As InitVspSelectionGrid builds it: the name, then one column per stage.
            var vsp = new DataTable();
            vsp.Columns.Add("Design Assumption");
            vsp.Columns.Add("S1", typeof(bool));
            vsp.Columns.Add("S2", typeof(bool));
            // DA1 has mixed ticks and DA2 starts with every stage ticked.
            vsp.Rows.Add("DA1", true, false);
            vsp.Rows.Add("DA2", true, true);

            var wizard = RuntimeHelpers.GetUninitializedObject(Wizard);
            // An empty table is set because the uninitialized object would otherwise hold null for
            // EnvelopeTable.
            Wizard.GetProperty("EnvelopeTable")!.SetValue(wizard, new DataTable());
            Wizard.GetProperty("VspTable")!.SetValue(wizard, vsp);
            // Clicking DA2, whose stages are all ticked, must clear all of them and leave DA1 as
            // it was, as the two asserts check.
            Wizard.GetMethod("SelectOrDeselectRowItems")!.Invoke(wizard, new object[] { "DA2" });

            Assert.Equal(new object[] { "DA1", true, false }, vsp.Rows[0].ItemArray);
            Assert.Equal(new object[] { "DA2", false, false }, vsp.Rows[1].ItemArray);
        }

        [Fact]
        public void TheWizardRestoresTheAnnularRingAndPreviewColumnChoices()
        {
            var section = new DesignSection();
            section.StageList.Add(new Stage("S1") { Id = 1, Parent = section });
            var envelope = new DataTable();
            envelope.Columns.Add("Design Assumption");
            envelope.Columns.Add("Id");
            envelope.Columns.Add("S1", typeof(bool));
            // The saved options carry an envelope table whose columns match the one-stage section,
            // together with the two choices whose restoring is checked.
            var saved = new ReportOptions { InsertAnnularRingDescription = true, ColumnsPreviewImages = 3, EnvelopeTable = envelope };

            // A new Project is installed as the model before the call, and the finally block
            // restores the previous one.
            StandInModel.Use(new Project());
            typeof(ApplicationService).GetField("_currentStage", BindingFlags.Static | BindingFlags.NonPublic)!.SetValue(null, section.StageList[0]);
            try
            {
                var wizard = RuntimeHelpers.GetUninitializedObject(Wizard);
                Wizard.GetMethod("LoadLastReportOptions", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(wizard, new object[] { saved });
                Assert.True((bool)Wizard.GetProperty("InsertAnnularRingDescription")!.GetValue(wizard)!);
                // The property returns a boxed int, so the expected 3 is compared as an int.
                Assert.Equal(3, Wizard.GetProperty("ColumnsPreviewImages")!.GetValue(wizard));
            }
            finally
            {
                StandInModel.Restore();
            }
        }
    }
}
