/*
 * Calls the main model service's private section check by reflection on an instance made without
 * running any constructor, and asserts that a wall with a cage and one longitudinal reinforcement,
 * and a strut, slab and raker built from an id alone, are each reported as having no wrong
 * section.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using ParatiePlus.Service.Core.Impl;
using ParatiePlusModel.Model.ModelObject;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    public class WizardAndChecksTests
    {
        // The section check run while a project loads; it uses only the element handed to it.
        private static bool HasWrongSection(BaseStructuralElement element)
        {
            // GetUninitializedObject runs no constructor or field initializer, so every field of
            // this service stays at its default.
            var service = (MainModelService)RuntimeHelpers.GetUninitializedObject(typeof(MainModelService));
            var check = typeof(MainModelService).GetMethod("CheckIfElementHasWrongSection", BindingFlags.Instance | BindingFlags.NonPublic)!;
            return (bool)check.Invoke(service, new object[] { element })!;
        }

        [Fact]
        public void ElementsWhoseSectionWasRemovedFromTheLibraryAreCheckedWithoutFailing()
        {
            var wall = new WallElement(1) { ReinforcementCage = new ReinforcementCage(2) };
            wall.ReinforcementCage.LongitudinalReinforcements.Add(new LongitudinalReinforcement(3));

            Assert.False(HasWrongSection(wall));
            Assert.False(HasWrongSection(new Strut(4)));
            Assert.False(HasWrongSection(new Slab(5)));
            Assert.False(HasWrongSection(new Raker(6)));
        }
    }
}
