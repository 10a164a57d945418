/*
 * Wall element model built on BaseWallElement. It adds a section, top and bottom restraint flags,
 * optional plastic behaviour with a moment capacity and list, and wall-soil friction angles. The
 * constructor clears every restraint flag and the plastic flag and sets Angle and Mp to zero.
 * Section, MpList and the friction angles stay null until assigned.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlusModel.Model.ModelObject
{
    public class WallElement : BaseWallElement
    {
        public WallElement()
        {
            IsTopLevelFixed = false;
            IsTopLevelPinned = false;
            IsBottomLevelFixed = false;
            IsBottomLevelPinned = false;
            HasPlasticBehaviour = false;
            Angle = new PhysicalAngle(0);
            Mp = new PhysicalMomentPerUnit(0);
        }

        public WallElement(int id) : this()
        {
            Id = id;
        }

        /// <summary>
        /// Re-declares the base ZMin with new but reads and writes the same base storage, so the
        /// value is the same whether it is reached through WallElement or BaseWallElement.
        /// </summary>
        new public PhysicalLength ZMin
        {
            get { return base.ZMin; }
            set { base.ZMin = value; }
        }

        public GeneralSection Section { get; set; }

        public bool IsTopLevelFixed { get; set; }
        public bool IsTopLevelPinned { get; set; }
        public bool IsBottomLevelFixed { get; set; }
        public bool IsBottomLevelPinned { get; set; }

        /// <summary>
        /// The same pass-through as ZMin: both views share the cage stored on the base.
        /// </summary>
        new public ReinforcementCage ReinforcementCage
        {
            get { return base.ReinforcementCage; }
            set { base.ReinforcementCage = value; }
        }

        public bool HasPlasticBehaviour { get; set; }

        public PhysicalMomentPerUnit Mp { get; set; }
        public List<MpData<PhysicalMomentPerUnit>> MpList { get; set; }
        /// <summary>
        /// Returns the Section property, which is null on a newly built element until a section is
        /// assigned.
        /// </summary>
        public override GeneralSection GetSection()
        {
            return Section;
        }

        /// <summary>
        /// Returns a fixed label that does not depend on any field value.
        /// </summary>
        public override string ToReportString()
        {
            return "WallElement";
        }

        public PhysicalAngle Flac_wallSoilFrictionUphill { get; set; }
        public PhysicalAngle Flac_wallSoilFrictionDownhill { get; set; }

        public bool SlavecodeBottom { get; set; }
        public bool SlavecodeTop { get; set; }
    }
}
