/*
 * ProjectInfo carries a project's descriptive metadata. Project is the data-contract root that
 * owns it, together with the soil, stratigraphy, design section, material and section catalogs and
 * the critical surface filters. The Project constructor starts every list empty, so code can add
 * items at once without null checks. DataMember orders fix the order of members in the serialized
 * form. DataContractSerializer does not run constructors, so a list absent from the loaded data
 * stays null, which is why ToString checks DesignSectionList.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{
    public class ProjectInfo
    {
        public ProjectInfo()
        {
              
        }
        public ProjectInfo(string name, string preparedBy, string description)
            : this()
        {
            Name = name;
            PreparedBy = preparedBy;
            Description = description;
        }

        /// <summary>
        /// Location is rebuilt from pt's three fields rather than holding pt itself. pt must
        /// therefore not be null, and later edits to pt are not seen here.
        /// </summary>
        public ProjectInfo(string name, string preparedBy, string description, GeographicPoint pt)
            : this()
        {
            Name = name;
            PreparedBy = preparedBy;
            Description = description;
            Location = new GeographicPoint(pt.Latitude, pt.Longitude, pt.Placename);
        }

        /// <summary>
        /// Same as the previous overload, plus Structure.
        /// </summary>
        public ProjectInfo(string name, string preparedBy, string description, GeographicPoint pt, string structure) : this()
        {
            Name = name;
            PreparedBy = preparedBy;
            Description = description;
            Location = new GeographicPoint(pt.Latitude, pt.Longitude, pt.Placename);
            Structure = structure;
        }

        public string Name { get; set; }
        public string PreparedBy { get; set; }
        public string Description { get; set; }
        public GeographicPoint Location { get; set; }

        // If the project is to be used for just slope stability
        public bool JustSlopeStabilityProject { get; set; }
        public string Structure { get; set; }

        /// <summary>
        /// base.ToString() here is object.ToString(), which gives the full type name. For example,
        /// Name "Site" yields "[ProjectInfo - Name:Site
        /// obj:ParatiePlusModel.Model.ModelObject.ProjectInfo]". A null Name prints as empty.
        /// </summary>
        public override string ToString()
        {
            return "[ProjectInfo - Name:" + Name + " obj:" + base.ToString() + "]";
        }
    }

    [DataContract(Name = "Project", Namespace = "http://www.ParatiePlus.com")]
    public class Project : BaseModelObject
    {
        public Project() : base()
        {
            DesignSectionList = new List<DesignSection>();
            SoilList = new List<Soil>();
            StratigraphyList = new List<Stratigraphy>();
            SteelMaterialList = new List<SteelMaterial>();
            ConcreteMaterialList = new List<ConcreteMaterial>();
            SteelRebarMaterialList = new List<SteelRebarMaterial>();
            WoodMaterialList = new List<WoodMaterial>();
            UserMaterialList = new List<UserMaterial>();
            GeneralSectionList = new List<GeneralSection>();
            TieBackSectionList = new List<TieBackSection>();
            WalerSectionList = new List<WalerSection>();
            AnnularRingSectionList = new List<AnnularRingSection>();
            CombinedWallSectionList = new List<CombinedWallSection>();
            CriticalSurfaceFilters = new CriticalSurfaceFilters();
        }

        /// <summary>
        /// Stores projectInfo by reference after the empty lists are created. ProjectUom stays at
        /// the enum's default value.
        /// </summary>
        public Project(ProjectInfo projectInfo) 
            : this()
        {
            ProjectInfo = projectInfo;
        }
               
        [DataMember(Order = 1)]
        public UomSystemEnum ProjectUom { get; set; }

        [DataMember(Order = 2)]
        public ProjectInfo ProjectInfo { get; set; }

        [DataMember(Order = 3)]
        public List<Soil> SoilList { get; set; }

        [DataMember(Order = 4)]
        public List<Stratigraphy> StratigraphyList { get; set; }

        [DataMember(Order = 5)]
        public List<DesignSection> DesignSectionList { get; set; }

        [DataMember(Order = 6)]
        public List<SteelMaterial> SteelMaterialList { get; set; }

        [DataMember(Order = 7)]
        public List<ConcreteMaterial> ConcreteMaterialList { get; set; }

        [DataMember(Order = 8)]
        public List<SteelRebarMaterial> SteelRebarMaterialList { get; set; }

        [DataMember(Order = 9)]
        public List<WoodMaterial> WoodMaterialList { get; set; }

        [DataMember(Order = 10)]
        public List<UserMaterial> UserMaterialList { get; set; }

        [DataMember(Order = 11)]
        public List<GeneralSection> GeneralSectionList { get; set; }

        [DataMember(Order = 12)]
        public List<TieBackSection> TieBackSectionList { get; set; }

        [DataMember(Order = 13)]
        public List<WalerSection> WalerSectionList { get; set; }

        [DataMember(Order = 14)]
        public List<AnnularRingSection> AnnularRingSectionList { get; set; }

        [DataMember(Order = 15)]
        public List<CombinedWallSection> CombinedWallSectionList { get; set; }

        [DataMember(Order = 16)]
        public CriticalSurfaceFilters CriticalSurfaceFilters { get; set; }

        /// <summary>
        /// Prints ProjectInfo and every design section. For example, two sections give "[Project -
        /// ProjectInfo:... DesignSectionList.Count:2 DesignSectionList[0]:...
        /// DesignSectionList[1]:... obj:...]". A null ProjectInfo or a null list element prints as
        /// empty text, because ?. yields null and concatenation treats null as empty. The other
        /// lists are not shown.
        /// </summary>
        public override string ToString()
        {
            string outString = string.Empty;

            outString += "[Project -";
            outString += " ProjectInfo:" + ProjectInfo?.ToString();

            if (DesignSectionList != null)
            {
                outString += " DesignSectionList.Count:" + DesignSectionList.Count.ToString();
                for (int i = 0; i < DesignSectionList.Count; i++)
                    outString += " DesignSectionList[" + i.ToString() + "]:" + DesignSectionList[i]?.ToString();
            }
            else
            {
                outString += " DesignSectionList:NULL";
            }

            outString += " obj:" + base.ToString();

            outString += "]";

            return outString;
        }
    }
}
