/*
 * Data-contract shape of the info header of a result set, serialized under an unqualified info
 * element. Order fixes the element sequence as content, keyword, stage, wall, group and
 * designAssumption, then the result_record_content list. Each text field stays a raw string.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ParatieAnalysis.Output
{
    [DataContractAttribute(Name = "info", Namespace = "")]
    public class Info
    {
        public Info() { }

        [DataMemberAttribute(Name = "content", Order = 1)]
        public string Content { get; set; }

        [DataMemberAttribute(Name = "keyword", Order = 2)]
        public string Keyword { get; set; }

        [DataMemberAttribute(Name = "stage", Order = 3)]
        public string Stage { get; set; }

        [DataMemberAttribute(Name = "wall", Order = 4)]
        public string Wall { get; set; }

        [DataMemberAttribute(Name = "group", Order = 5)]
        public string Group { get; set; }

        [DataMemberAttribute(Name = "designAssumption", Order = 6)]
        public string DesignAssumption { get; set; }

        /// <summary>
        /// Each UnitEntry pairs an item name with its unit. The property name differs from the
        /// serialized element name.
        /// </summary>
        [DataMemberAttribute(Name = "result_record_content", Order = 7)]
        public List<UnitEntry> Entries { get; set; }
    }
}
