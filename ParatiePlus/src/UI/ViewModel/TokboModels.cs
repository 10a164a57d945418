/*
 * Gives the shapes that telemetry JSON is read into: per-bolt records that each hold a list of
 * daily min, max and average values, plus a looser alternate shape for a second deserialization
 * attempt.
 */
using System.Collections.Generic;

namespace ParatiePlus.UI.ViewModel
{


    /// <summary>
    /// The shape the graph reads; after normalization none of its strings or lists is null.
    /// </summary>
    public class TokboBoltTelemetry
    {
        public string MacAddress { get; set; }
        public string BoltId { get; set; }
        public List<TokboDailyStat> Stats { get; set; }
    }

    public class TokboDailyStat
    {
        /// <summary>
        /// The graph parses this with several exact formats and then a general parse, so other date
        /// strings can still plot.
        /// </summary>
        public string Day { get; set; }   // "yyyy-MM-dd"
        public double Min { get; set; }
        public double Max { get; set; }
        public double Avg { get; set; }
    }

    // fallback parser (se mai cambiassero casing/alias)
    public class TokboBoltTelemetryAlt
    {
        /// <summary>
        /// Each field appears in PascalCase and camelCase so either key spelling can be read, then
        /// merged with the PascalCase value first.
        /// </summary>
        public string MacAddress { get; set; }
        public string macAddress { get; set; }
        public string BoltId { get; set; }
        public string boltId { get; set; }
        public List<TokboDailyStatAlt> Stats { get; set; }
        public List<TokboDailyStatAlt> stats { get; set; }
    }

    public class TokboDailyStatAlt
    {
        public string Day { get; set; }
        public string day { get; set; }
        /// <summary>
        /// Nullable so a missing value stays distinguishable and can fall through to the next
        /// alias, and finally to 0.
        /// </summary>
        public double? Min { get; set; }
        public double? min { get; set; }
        public double? Max { get; set; }
        public double? max { get; set; }
        public double? Avg { get; set; }
        public double? avg { get; set; }
        /// <summary>
        /// Average can also come from a Media or media key when Avg and avg are both absent.
        /// </summary>
        public double? Media { get; set; }
        public double? media { get; set; }
    }

}
