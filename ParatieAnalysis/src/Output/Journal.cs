/*
 * Data contracts for the paratie journal. The root holds an iteration_table list of entry
 * elements, and each entry records a step with its iteration count and convergence, all kept as
 * unparsed strings.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace ParatieAnalysis.Output
{
    [DataContractAttribute(Name="paratie", Namespace="")]
    public class Journal
    {
        public Journal() { }

        /// <summary>
        /// This is the only member, so it needs no Order.
        /// </summary>
        [DataMemberAttribute(Name="iteration_table")]
        public List<JournalEntry> EntryList { get; set; }
    }

    [DataContractAttribute(Name = "entry", Namespace = "")]
    public class JournalEntry
    {
        public JournalEntry() {}

        [DataMemberAttribute(Name = "step", Order=1)]
        public string Step { get; set; }

        [DataMemberAttribute(Name = "iterations", Order=2)]
        public string Iterations { get; set; }

        [DataMemberAttribute(Name = "convergence", Order=3)]
        public string Convergence { get; set; }
    }
}
