/*
 * Holds the data of one annular ring section: its name, a steel or a concrete material, the
 * section type, width and height, and a steel beam profile.
 */
using System;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{
    public class AnnularRingSection : BaseModelObject
    {
        public AnnularRingSection()
        {
        }
        /// <summary>
        /// Chains to the empty constructor and then sets Id; every other property stays null or at
        /// its default.
        /// </summary>
        public AnnularRingSection(Int32 id)
            : this()
        {
            Id = id;
        }

         public String Name { get; set; }

        public SteelMaterial SteelMaterial { get; set; }

        public ConcreteMaterial ConcreteMaterial { get; set; }

        public AnnularRingSectionTypeEnum AnnularRingSectionType { get; set; }

        public PhysicalLength Width { get; set; }

        public PhysicalLength Height { get; set; }

        public BeamSection SteelProfile { get; set; }
    }
}
