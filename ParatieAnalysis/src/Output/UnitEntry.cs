/*
 * Data contract for one unqualified entry element that pairs an item name with its unit,
 * serialized in that order.
 */
using System.Runtime.Serialization;
using log4net;

namespace ParatieAnalysis.Output
{
    [DataContractAttribute(Name = "entry", Namespace = "")]
    public class UnitEntry
    {
        public UnitEntry() {}

        [DataMemberAttribute(Name = "item", Order = 1)]
        public string Item { get; set; }

        [DataMemberAttribute(Name = "unit", Order = 2)]
        public string Unit { get; set; }

        /// <summary>
        /// The logger carries no DataMember attribute, so serialization ignores it.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Entry));
    }
}
