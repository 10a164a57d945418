using System;
using System.Collections.Generic;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    // The actions reach the model through the service locator, where a main model service holding only the test's
    // project stands in (StandInModel); the other services are the program's own. Each case takes the stand-in, the
    // current stage and the selection away again, so later tests see the locator as it was.
    public class UndoActionTests : IDisposable
    {
        public void Dispose() => StandInModel.Restore();

        // One design section with a left wall and two stages; the first stage is the current one.
        private static DesignSection Section(out Stage first, out Stage second)
        {
            var section = new DesignSection { Id = 900 };
            first = new Stage("S1") { Id = 901, Parent = section };
            second = new Stage("S2") { Id = 902, Parent = section };
            section.StageList.Add(first);
            section.StageList.Add(second);
            // Only the left wall is set, and the element tests attach their elements to it.
            section.WallLeft = new Wall(903) { Name = "Left", X = new PhysicalLength(0), WallPlacement = WallPlacementEnum.LEFT };
            var project = new Project();
            project.DesignSectionList.Add(section);
            StandInModel.Use(project);
            ServiceLocator.ApplicationService.CurrentStage = first;
            return section;
        }

        [Fact]
        public void UndoOfAWallStageEditBringsBackTheStageDataItHadBefore()
        {
            var section = Section(out Stage first, out Stage second);
            Wall wall = section.WallLeft;
            // Both stages start active, so the false after Execute and the true after UnExecute
            // can only come from the action.
            section.StageWallDependentDataDictionary.Add(wall, new Dictionary<Stage, WallStageDependentData>
            {
                { first, new WallStageDependentData { Active = true } },
                { second, new WallStageDependentData { Active = true } },
            });

            // As the wall dialog sends it: the second stage switched off.
            var edited = StageWallDependentDataTO.CreateTO(wall);
            // Data is keyed by the model's Stage objects, so the same second stage indexes both
            // the TO and the section's dictionary.
            edited.Data[second].Active = false;
            // The wall TO comes from the unchanged wall, so the stage data is the only part that
            // differs from the model.
            var action = new ModifyWallTOAction(WallTO.CreateTO(wall), edited);

            action.Execute();
            Assert.False(section.StageWallDependentDataDictionary[wall][second].Active);
            action.UnExecute();
            Assert.True(section.StageWallDependentDataDictionary[wall][second].Active);
        }

        // A bar of 4 from 1 below the top, with one left rebar, in the cage of a concrete element.
        private static ReinforcementCage CageWithOneBar()
        {
            // Ids 930 and 931, start -1, length 4 and bar number 5 are the values the undo
            // assertions read back.
            var bar = new LongitudinalReinforcement(930) { StartingQuote = new PhysicalLength(-1), Length = new PhysicalLength(4) };
            bar.LeftRebars.Add(new Rebar { Id = 931, BarNumber = 5 });
            var cage = new ReinforcementCage(932) { SegmentLength = new PhysicalLength(1) };
            cage.LongitudinalReinforcements.Add(bar);
            return cage;
        }

        [Fact]
        public void UndoOfACombinedWallSectionChangeThatDroppedTheBarsBringsThemBack()
        {
            var section = Section(out Stage first, out Stage second);
            // Starts as a solid-or-piles section with rebar material, and the edit moves it to
            // sheet piles.
            var concrete = new CombinedWallSection { SectionType = WallSectionTypeEnum.SOLID_OR_PILES, SteelRebarMaterial = new SteelRebarMaterial() };
            var element = new CombinedWallElement(933) { Name = "Wall", Z = new PhysicalLength(0), ZMin = new PhysicalLength(-10), Section = concrete, Wall = section.WallLeft, ReinforcementCage = CageWithOneBar() };
            section.StructuralElementList.Add(element);

            var edited = CombinedWallElementTO.CreateTO(element);
            edited.Section = new CombinedWallSection { SectionType = WallSectionTypeEnum.SHEETPILES };
            // The stage data TO comes from the element as it stands, so the section is the only
            // edit.
            var action = new ModifyCombinedWallElementTOAction(edited, StageCombinedWallElementDependentDataTO.CreateTO(element));

            action.Execute();
            // Checking that Execute really emptied the cage makes the following assertion a test
            // of restoring, not of keeping.
            Assert.Empty(element.ReinforcementCage.LongitudinalReinforcements);
            action.UnExecute();
            var bar = Assert.Single(element.ReinforcementCage.LongitudinalReinforcements);
            // Compares the restored bar with CageWithOneBar's values: id 930, start -1, length 4,
            // and a single left rebar of bar number 5.
            Assert.Equal((930, -1.0, 4.0, 5), (bar.Id, bar.StartingQuote.Value.Value, bar.Length.Value.Value, Assert.Single(bar.LeftRebars).BarNumber));
        }

        /// <summary>
        /// The same sequence as the combined case, for a plain WallElement whose GeneralSection
        /// changes to sheet piles.
        /// </summary>
        [Fact]
        public void UndoOfAWallElementSectionChangeThatDroppedTheBarsBringsThemBack()
        {
            var section = Section(out Stage first, out Stage second);
            var concrete = new GeneralSection { SectionType = WallSectionTypeEnum.SOLID_OR_PILES, SteelRebarMaterial = new SteelRebarMaterial() };
            var element = new WallElement(934) { Name = "Wall", Z = new PhysicalLength(0), ZMin = new PhysicalLength(-10), Section = concrete, Wall = section.WallLeft, ReinforcementCage = CageWithOneBar() };
            section.StructuralElementList.Add(element);

            var edited = WallElementTO.CreateTO(element);
            edited.Section = new GeneralSection { SectionType = WallSectionTypeEnum.SHEETPILES };
            var action = new ModifyWallElementTOAction(edited, StageWallElementDependentDataTO.CreateTO(element));

            action.Execute();
            Assert.Empty(element.ReinforcementCage.LongitudinalReinforcements);
            action.UnExecute();
            var bar = Assert.Single(element.ReinforcementCage.LongitudinalReinforcements);
            Assert.Equal((930, -1.0, 4.0, 5), (bar.Id, bar.StartingQuote.Value.Value, bar.Length.Value.Value, Assert.Single(bar.LeftRebars).BarNumber));
        }
    }
}
