/*
 * Checks unrelated behaviours: a CAPver rectangular section's moment capacity against a hand
 * calculation, the Mononobe-Okabe coefficient reducing to Rankine, a pressure unit conversion,
 * cloning of a physical quantity, the text of a geographic point, content equality of shear
 * reinforcement, and how the LogService singleton replays earlier entries to views that register
 * later. The two log tests share LogService.Instance with every other test, so their assertions
 * look for their own messages rather than for an exact list of entries.
 */
using System;
using CAPver.Geometry;
using CAPver.Materials;
using CAPver.StressAndStrain;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using SolreNix;
using Xunit;

namespace ParatiePlus.Tests.Foundation
{
    public class FoundationTests
    {
        [Fact]
        public void RectangularSectionMomentCapacityMatchesHandCalculation()
        {
            // As the program's WallElementService asks CAPver: a 1.0 x 0.5 strip, bars 0.05 from the face.
            var concrete = new Concrete(StressStrainLawType.PARABOLIC_RECTANGLE) { fck = 30 };
            var steel = new Steel { fyk = 450, Es = 200000, LawType = StressStrainLawType.BILINEAR };
            Section section = new RSection(1.0, 0.5, concrete);
            section.AddRebars(5, 0.02, -0.45, 0.05, 0.45, 0.05, steel);
            StressStrainResults results = null;

            // With zero axial force this is pure bending; the absolute value keeps the check
            // independent of the sign of the returned moment.
            double my = Math.Abs(section.GetMyForAxial(0, ref results, false).My);

            // T = As fyd = 5 pi 0.01^2 450/1.15 = 0.6147; x = T / (0.8095 fcd b) with fcd = 0.85 30 / 1.5;
            // M = T (d - 0.416 x), d = 0.45.
            double t = 5 * Math.PI * 1e-4 * 450 / 1.15;
            // 17.0 is fcd = 0.85 x 30 / 1.5 with b = 1, so t = 0.61466, x = 0.61466 / 13.7615 =
            // 0.044666 and M = 0.61466 x (0.45 - 0.018581) = 0.26518, accepted within 3 %.
            double x = t / (0.8095 * 17.0);
            Assert.InRange(my, 0.97 * t * (0.45 - 0.416 * x), 1.03 * t * (0.45 - 0.416 * x));
        }

        [Fact]
        public void MononobeOkabeWithoutQuakeOrInclinationIsRankine()
        {
            double ka = FormulasLibrary.FormulasLibrary.CalculateKaMononobeOkabeInDegrees(30, 0, 0);
            // The expected tan² 30° = 1/3 is rounded to three decimals, 0.333, and the comparison
            // is exact, so the returned coefficient must carry that same rounding.
            Assert.Equal(Math.Round(Math.Pow(Math.Tan(Math.PI / 6), 2), 3), ka);
        }

        [Fact]
        public void PressureConvertsFromMetricToImperial()
        {
            double? psi = UomSystem.Convert(new PhysicalPressure(100), UomSystemEnum.M_KN_S_K, UomSystemEnum.IN_LB_S_K);
            // 100 kPa / 6.894757 kPa per psi = 14.5038 psi, compared to two decimals.
            Assert.Equal(14.504, psi.Value, 2);
        }

        [Fact]
        public void PermeabilityCoefficientCloneIsAPermeabilityCoefficient()
        {
            PhysicalBase copy = new PhysicalPermeabilityCoefficient(1e-5).Clone();
            Assert.Equal(PhysicalTypeEnum.PERMEABILITY_COEFFICIENT, copy.Type);
            // The copy, typed as the base class, must keep both the permeability type and the
            // value.
            Assert.Equal(1e-5, copy.Value);
        }

        [Fact]
        public void SouthWesternPointIsPrintedWithItsHemispheres()
        {
            // -0.5 is 0° 30' South, -1.25 is 1° 15' West.
            Assert.Equal("0° 30' 0''  South , 1° 15' 0''  West", new GeographicPoint(-0.5, -1.25, "Site").ToString());
        }

        [Fact]
        public void ShearReinforcementWithTheSameIdButAnotherStepDiffersByContent()
        {
            var before = new ShearReinforcement(3) { Length = new PhysicalLength(2), Step = new PhysicalLength(0.2) };
            // Same Id and equal fields compare equal by content.
            Assert.True(before.EqualsByContent(new ShearReinforcement(3) { Length = new PhysicalLength(2), Step = new PhysicalLength(0.2) }));
            // Only the step differs, 0.2 against 0.3, and that alone makes the content differ
            // despite the shared Id 3.
            Assert.False(before.EqualsByContent(new ShearReinforcement(3) { Length = new PhysicalLength(2), Step = new PhysicalLength(0.3) }));
        }

        private class RecordingView : ILogView
        {
            /// <summary>
            /// Each entry is recorded as a tuple in arrival order, so the last element is the most
            /// recent delivery.
            /// </summary>
            public readonly System.Collections.Generic.List<(LogType, string, LogLevel)> Entries = new System.Collections.Generic.List<(LogType, string, LogLevel)>();

            public void WriteLog(LogType logType, string message, LogLevel logLevel) => Entries.Add((logType, message, logLevel));
        }

        [Fact]
        public void LogServiceReplaysEarlierEntriesToALateViewAndDefaultsToInfo()
        {
            ILogService log = LogService.Instance;
            // Logged before any view exists, so the view can receive it only through the replay
            // when it registers.
            log.Log(LogType.ANALYSIS, "before the view", LogLevel.ERROR);
            var view = new RecordingView();
            log.RegisterView(view);
            // No level given; the assertion below expects INFO.
            log.Log(LogType.SYSTEM, "after the view");

            // Contains rather than an exact list, since the shared singleton may replay entries
            // logged by other tests.
            Assert.Contains((LogType.ANALYSIS, "before the view", LogLevel.ERROR), view.Entries);
            Assert.Equal((LogType.SYSTEM, "after the view", LogLevel.INFO), view.Entries[view.Entries.Count - 1]);
        }

        private class HandingOnView : ILogView
        {
            public readonly System.Collections.Generic.List<string> Messages = new System.Collections.Generic.List<string>();
            /// <summary>
            /// Join returns false if the other thread is still running after five seconds, for
            /// example if its Log call waits while this view's first write is still in progress.
            /// </summary>
            public bool OtherThreadDone;

            // As the program's log view waits for the UI thread, this one waits for a thread that logs meanwhile.
            public void WriteLog(LogType logType, string message, LogLevel logLevel)
            {
                Messages.Add(message);
                // The first write is a replayed entry, because the test logs before registering,
                // so the other thread logs while RegisterView is still delivering.
                if (Messages.Count == 1)
                {
                    var other = new System.Threading.Thread(() => LogService.Instance.Log(LogType.SYSTEM, "logged meanwhile"));
                    other.Start();
                    OtherThreadDone = other.Join(TimeSpan.FromSeconds(5));
                }
            }
        }

        [Fact]
        public void AnEntryLoggedByAnotherThreadWhileAViewRegistersReachesItOnce()
        {
            LogService.Instance.Log(LogType.SYSTEM, "logged before");
            var view = new HandingOnView();
            LogService.Instance.RegisterView(view);

            Assert.True(view.OtherThreadDone);
            // Exactly once: the entry logged meanwhile must be neither lost nor delivered both by
            // the replay and directly.
            Assert.Single(view.Messages, m => m == "logged meanwhile");
        }
    }
}
