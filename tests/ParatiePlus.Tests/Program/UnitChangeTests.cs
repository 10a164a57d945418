/*
 * Tests what happens to values when a project moves from metric (M_KN_S_K) to foot units
 * (FT_KIPS_S_F). It checks the ratio ApplicationService gives each soil result type, the import
 * into MainModelService's project of a soil catalogue saved in another unit system, and the
 * default dead load of a section built for a foot project. The catalogue test changes the shared
 * Environment.CurrentUomSystem and writes a temporary file, and restores or deletes both in
 * finally.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Xml;
using ParatieAnalysis.Result;
using ParatiePlus.Service.Core.Impl;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    public class UnitChangeTests
    {
        /// <summary>
        /// Converts a value of 1 of the given result type from metric to foot units, so the result
        /// is that type's conversion ratio.
        /// </summary>
        private static double Ratio(ResultType type) => ApplicationService.UpdateRatio(type, 1, UomSystemEnum.M_KN_S_K, UomSystemEnum.FT_KIPS_S_F);

        [Fact]
        public void AUnitChangeRescalesEachSoilResultTheWayOthersOfItsUnitAre()
        {
            double length = Ratio(ResultType.DISPLACEMENT), stress = Ratio(ResultType.SOIL_SIGMAH);
            // Both reference ratios must differ from 1; otherwise the comparisons below could pass
            // with no rescaling at all.
            Assert.NotEqual(1, length);
            Assert.NotEqual(1, stress);

            foreach (var type in new[] { ResultType.SOIL_SIGMAV, ResultType.SOIL_EFF_SIGMAV, ResultType.SOIL_USTAR, ResultType.SOIL_COHESION, ResultType.SOIL_PEQ,
                ResultType.SOIL_ADHESION, ResultType.SOIL_APPCOHE_P, ResultType.SOIL_ZTAU, ResultType.SOIL_EVC, ResultType.SOIL_EUR, ResultType.SOIL_EU })
                Assert.Equal(stress, Ratio(type), 9);
            // These result types are expected to keep a ratio of exactly 1 across the unit change.
            foreach (var type in new[] { ResultType.SOIL_KA, ResultType.SOIL_GRADIENT, ResultType.SOIL_STATE })
                Assert.Equal(1, Ratio(type));
            Assert.Equal(length, Ratio(ResultType.SOIL_EDISPL));
            Assert.Equal(Ratio(ResultType.BEAM_SHEAR), Ratio(ResultType.SOIL_FORCE));
            // Winkler moduli are a stress per length.
            foreach (var type in new[] { ResultType.SOIL_KVC, ResultType.SOIL_KUR, ResultType.SOIL_KU })
                Assert.Equal(stress, Ratio(type) * length, 9);
        }

        // The constructor reaches the other services through the locator; the catalogue step uses only the project.
        private static MainModelService ServiceWith(Project project)
        {
            // GetUninitializedObject creates the service without running its constructor. The
            // private _project field is then set by reflection.
            var service = (MainModelService)RuntimeHelpers.GetUninitializedObject(typeof(MainModelService));
            typeof(MainModelService).GetField("_project", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(service, project);
            return service;
        }

        [Fact]
        public void SoilsAddedFromACatalogueInOtherUnitsLeaveTheProjectsOwnSoilsAsTheyWere()
        {
            var before = Environment.CurrentUomSystem;
            string path = Path.GetTempFileName();
            try
            {
                // A catalogue saved in metres, added to a project already in feet.
                using (var writer = XmlWriter.Create(path))
                    new DataContractSerializer(typeof(List<object>), new[] { typeof(UomSystemEnum), typeof(Soil) }).WriteObject(writer, new List<object> { UomSystemEnum.M_KN_S_K, new Soil { Name = "Sand", UnitWeightGammaDry = new PhysicalUnitWeight(20.0) } });
                // The unit system is switched to feet only after the catalogue is written. The
                // catalogue's leading UomSystemEnum entry, metres, therefore differs from the
                // current system.
                Environment.CurrentUomSystem = UomSystemEnum.FT_KIPS_S_F;
                var clay = new Soil { Name = "Clay", UnitWeightGammaDry = new PhysicalUnitWeight(0.12) };
                var project = new Project();
                project.SoilList.Add(clay);

                ServiceWith(project).AddSoilsCatalogueFile(path);

                // The catalogue adds one soil. The project's own clay keeps 0.12 unchanged, while
                // the added sand's 20 must equal UomSystem.Convert of it from metric to foot
                // units.
                Assert.Equal(2, project.SoilList.Count);
                Assert.Equal(0.12, clay.UnitWeightGammaDry.Value);
                Assert.Equal(UomSystem.Convert(new PhysicalUnitWeight(20.0), UomSystemEnum.M_KN_S_K, UomSystemEnum.FT_KIPS_S_F), project.SoilList[1].UnitWeightGammaDry.Value);
            }
            finally
            {
                Environment.CurrentUomSystem = before;
                File.Delete(path);
            }
        }

        [Fact]
        public void ASectionMadeForAFootProjectHasItsDefaultDeadLoadInKipsPerFoot()
        {
            // The default 5 kN/m: 5 x 0.2248089 kips / 3.28084 ft = 0.3426 kips/ft, as its lengths are in feet.
            var section = new GeneralSection(1, UomSystemEnum.FT_KIPS_S_F);
            // Precision 4 rounds both values to four decimals, so the computed 0.34261 matches
            // 0.3426.
            Assert.Equal(0.3426, section.DeadLoad.Value.Value, 4);
        }
    }
}
