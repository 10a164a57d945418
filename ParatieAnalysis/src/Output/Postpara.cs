/*
 * Root data contract postpara, whose output_data element holds the list of ResultSet records, each
 * an info header with a result body.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace ParatieAnalysis.Output
{
    [DataContractAttribute(Name="postpara", Namespace="")]
    public class Postpara
    {
        public Postpara() { }

        [DataMemberAttribute(Name="output_data")]
        public List<ResultSet> ResultSetList { get; set; }
    }
}
