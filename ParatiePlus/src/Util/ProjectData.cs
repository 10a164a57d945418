/*
 * Holds a project's name, author, description, structure text and opened stage number as a data
 * contract, so the DataContractSerializer writes and reads these five members in the element order
 * their Order values set.
 */
using System.Runtime.Serialization;


namespace ParatiePlus.Util
{
    [DataContract(Name = "ProjectData",
        Namespace = "http://www.ParatiePlus.com")]
    public class ProjectData
    {
        public ProjectData()
        {
        }
        public ProjectData(string name, string preparedBy, string description, int openedStage, string structure)
            : this()
        {
            Name = name;
            PreparedBy = preparedBy;
            Description = description;
            openedstage = openedStage;
            Structure = structure;
        }

        [DataMember(Order = 1)]
        public string Name { get; set; }

        [DataMember(Order = 2)]
        public string PreparedBy { get; set; }

        [DataMember(Order = 3)]
        public string Description { get; set; }

        [DataMember(Order = 4)]
        public string Structure { get; set; }

        /// <summary>
        /// With no Name on its DataMember, the lowercase property name is also the serialized
        /// element name, so renaming it changes the stored format.
        /// </summary>
        [DataMember(Order = 5)]
        public int openedstage { get; set; }
    }
}
