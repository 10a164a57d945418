using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    // The dialogs' answers, through their view models as the windows bind them. Each command ends by closing its
    // window; there is none here, so that last step fails after the answer has been handed on.
    public class DialogAnswerTests : IDisposable
    {
        // A main model service holding only the test's project stands in for the program's (StandInModel); each case
        // takes it and the current stage away again.
        public void Dispose() => StandInModel.Restore();

        // A design section with one current stage and no analysis settings, alone in the project.
        private static DesignSection SectionWithoutAnalysisSettings()
        {
            Environment.SetEnvironmentVariable("PARATIEPLUSMAPSERVICE", "DISABLED");
            var section = new DesignSection { Id = 950, Stratigraphy = new Stratigraphy(951) };
            var stage = new Stage("S1") { Id = 952, Parent = section };
            section.StageList.Add(stage);
            var project = new Project();
            project.DesignSectionList.Add(section);
            StandInModel.Use(project);
            ServiceLocator.ApplicationService.CurrentStage = stage;
            return section;
        }

        // Apply, and the command it registers, find the section by the id of the settings the dialog edits.
        [Fact]
        public void AnalysisSettingsOfASectionWithoutThemAreFoundByTheIdApplyLooksUp()
        {
            var section = SectionWithoutAnalysisSettings();
            // The constructor ends by making a Canvas, whose type reads the Windows registry; Init fills the dialog before.
            var viewModel = (AnalysisPropertyViewModel)RuntimeHelpers.GetUninitializedObject(typeof(AnalysisPropertyViewModel));
            Record.Exception(() => typeof(AnalysisPropertyViewModel).GetMethod("Init", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(viewModel, null));

            Assert.Same(section, ServiceLocator.MainModelService.GetDesignSectionByAnalysisPropertyId(viewModel.AnalysisPropertyTO.Id));
        }

        // Opened from the soils of the new wall wizard: no current stage at all, or one left from the project closed
        // before, whose section the wizard's project does not hold. Apply then changes nothing and says so.
        [Fact]
        public void AnalysisSettingsApplyWithoutASectionOfTheProjectAppliesNothing()
        {
            Environment.SetEnvironmentVariable("PARATIEPLUSMAPSERVICE", "DISABLED");
            StandInModel.Use(new Project());
            var init = typeof(AnalysisPropertyViewModel).GetMethod("Init", BindingFlags.Instance | BindingFlags.NonPublic)!;
            var apply = typeof(AnalysisPropertyViewModel).GetMethod("ApplyModification", BindingFlags.Instance | BindingFlags.NonPublic)!;
            var withoutStage = (AnalysisPropertyViewModel)RuntimeHelpers.GetUninitializedObject(typeof(AnalysisPropertyViewModel));
            Record.Exception(() => init.Invoke(withoutStage, null));
            Assert.False((bool)apply.Invoke(withoutStage, null)!);

            var closedSection = new DesignSection { Id = 960, Stratigraphy = new Stratigraphy(961) };
            closedSection.StageList.Add(new Stage("S1") { Id = 962, Parent = closedSection });
            ServiceLocator.ApplicationService.CurrentStage = closedSection.StageList[0];
            var staleStage = (AnalysisPropertyViewModel)RuntimeHelpers.GetUninitializedObject(typeof(AnalysisPropertyViewModel));
            Record.Exception(() => init.Invoke(staleStage, null));
            Assert.False((bool)apply.Invoke(staleStage, null)!);
        }

        [Fact]
        public void DredgingOfASectionWithoutAnalysisSettingsHasAStageRowAndIsFoundByTheIdApplyLooksUp()
        {
            var section = SectionWithoutAnalysisSettings();
            var viewModel = new DredPropertyViewModel();

            Assert.Same(section.StageList[0], Assert.Single(viewModel.StageActivation).Stage);
            Assert.Same(section, ServiceLocator.MainModelService.GetDesignSectionByAnalysisPropertyId(viewModel.AnalysisPropertyTO.Id));
        }

        [Fact]
        public void StratigraphyQuestionHandsEachAnswerToTheCaller()
        {
            var answers = new List<ResultEnum>();
            var viewModel = new IsInvalidatingAnalysisStratigraphyViewModel();
            viewModel.SetUserResponseCallBack(answers.Add);

            Record.Exception(() => viewModel.CancelOperation_Command.Execute(null));
            Record.Exception(() => viewModel.ContinueReset_Command.Execute(null));
            Record.Exception(() => viewModel.ContinueNotReset_Command.Execute(null));

            Assert.Equal(new[] { ResultEnum.ABORT_OPERATION, ResultEnum.CONTINUE_AND_RESET, ResultEnum.CONTINUE_WITHOUT_RESET }, answers);
        }

        [Fact]
        public void NorthEastOkWritesTheDegreesMinutesSecondsBackAsDecimals()
        {
            var point = new GeographicPointTO { Latitude = 45.7625, Longitude = 9.1, Placename = "Site" };
            var viewModel = new NorthEastViewModel(point);
            Assert.Equal(new[] { 45.0, 45, 45 }, new[] { viewModel.Lat_degs, viewModel.Lat_primes, viewModel.Lat_secs });

            viewModel.Lat_primes = 30;
            viewModel.Long_primes = 6;
            viewModel.Long_secs = 36;
            viewModel.Place_name = "Moved";
            Record.Exception(() => viewModel.OkCommand.Execute(null));

            Assert.Equal(45.5125, point.Latitude, 6);
            Assert.Equal(9.11, point.Longitude, 6);
            Assert.Equal("Moved", point.Placename);
        }

        [Fact]
        public void DesignAssumptionsOkThatRemovesAnActiveOneInvalidatesTheAnalysis()
        {
            // The action keeps the envelope choice of ApplicationService, whose constructor asks the map service where
            // the machine is; the program's own switch keeps that lookup off the network.
            Environment.SetEnvironmentVariable("PARATIEPLUSMAPSERVICE", "DISABLED");
            var section = new DesignSection();
            section.DesignAssumptionList.Add(new DesignAssumption(1) { Name = "SLE", IsActive = false });
            section.DesignAssumptionList.Add(new DesignAssumption(2) { Name = "A1+M1", IsActive = true });
            section.DesignAssumptionList.Add(new DesignAssumption(3) { Name = "A2+M2", IsActive = true });

            // The dialog's list without the first two: an inactive one and then an active one.
            var kept = new ObservableCollection<DesignAssumptionTO> { DesignAssumptionTO.CreateTO(section.DesignAssumptionList[2]) };

            Assert.True(new ModifyDesignAssumptionListAction(section, kept).IsInvalidatingAnalysis());
        }
    }
}
