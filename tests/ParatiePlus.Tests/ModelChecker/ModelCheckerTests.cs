/*
 * Checks that ModelChecker.CheckModel reports nothing for a project whose only concrete material
 * has its elastic modulus, density and strength set. It also checks that the same project yields
 * exactly one issue once the elastic modulus is replaced by an empty pressure: a critical
 * missing-value issue whose Tag is that very material instance.
 */
using System.Linq;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelChecker;
using Xunit;

namespace ParatiePlus.Tests.ModelChecker
{
    public class ModelCheckerTests
    {
        private static Project ProjectWith(ConcreteMaterial concrete)
        {
            var project = new Project();
            project.ConcreteMaterialList.Add(concrete);
            return project;
        }

        private static ConcreteMaterial Concrete() => new ConcreteMaterial(1)
        {
            Elastic = new PhysicalPressure(30000000),
            Density = new PhysicalUnitWeight(25),
            Strength = new PhysicalPressure(30000),
        };

        [Fact]
        public void SoundProjectHasNoIssue()
        {
            Assert.Empty(ParatiePlusModelChecker.ModelChecker.CheckModel(ProjectWith(Concrete())));
        }

        [Fact]
        public void ConcreteWithoutElasticModulusIsACriticalMissingValue()
        {
            var concrete = Concrete();
            // The parameterless PhysicalPressure is what the checker must treat as missing.
            // Density and strength stay set, so the single issue can only come from this field.
            concrete.Elastic = new PhysicalPressure();

            var issue = Assert.Single(ParatiePlusModelChecker.ModelChecker.CheckModel(ProjectWith(concrete)));
            Assert.Equal(IssueCategoryEnum.MissingValue, issue.Category);
            Assert.Equal(IssueLevelEnum.CriticalError, issue.Level);
            Assert.Same(concrete, issue.Tag);
        }
    }
}
