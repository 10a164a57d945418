using System;
using ParatiePlus.Service.Core.Impl;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    // CloneDesignSection itself cannot run here (MainModelService builds a window), so the per-stage load data it
    // clones for each stage of the copy is cloned directly.
    public class DesignSectionCloneTests
    {
        [Fact]
        public void AStageMultiplierEditedInTheCopyLeavesTheSourceStageAsItWas()
        {
            var clone = new CloneService();
            var surface = new SurfaceSurchargeStageDependentData { Active = true, Multiplier = new PhysicalPure(1.5) };
            var wall = new WallSurchargeStageDependentData { Active = true, Multiplier = new PhysicalPure(1.3) };
            var line = new WallLineLoadStageDependentData { Active = true, Multiplier = new PhysicalPure(0.8) };

            var surfaceCopy = clone.CloneSurfaceSurchargeStageDependentData(surface);
            var wallCopy = clone.CloneWallSurchargeStageDependentData(wall);
            var lineCopy = clone.CloneWallLineLoadStageDependentData(line);
            Assert.Equal(new double?[] { 1.5, 1.3, 0.8 }, new[] { surfaceCopy.Multiplier.Value, wallCopy.Multiplier.Value, lineCopy.Multiplier.Value });

            // The stage grids edit Data.Multiplier.Value in place.
            surfaceCopy.Multiplier.Value = 2.0;
            wallCopy.Multiplier.Value = 2.0;
            lineCopy.Multiplier.Value = 2.0;
            Assert.Equal(new double?[] { 1.5, 1.3, 0.8 }, new[] { surface.Multiplier.Value, wall.Multiplier.Value, line.Multiplier.Value });
        }

        [Fact]
        public void AListThatIsEmptyWhenCopiedIsTheCopysOwn()
        {
            // ObjectExtensions.Copy, the deep copy behind DeepCloneDesignSection and the catalogue copies.
            var water = new Water();
            var copy = water.Copy();
            copy.PressureInspectors.Add(new ViewPort(1));
            Assert.Empty(water.PressureInspectors);
        }
    }
}
