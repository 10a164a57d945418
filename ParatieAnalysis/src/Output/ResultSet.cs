/*
 * Data contract for one result_set: an info header describing content, stage, wall and similar
 * fields, then a result_body list of Entry items.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace ParatieAnalysis.Output
{
    [DataContractAttribute(Name="result_set", Namespace="")]
    public class ResultSet
    {
        public ResultSet() {}

        [DataMemberAttribute(Name="info")]
        public Info Info { get; set; }

        [DataMemberAttribute(Name="result_body")]
        public List<Entry> EntryList { get; set; }
    }
}
