/*
 * Gathers the model's materials from the main model service at construction. It builds one typed
 * list per material kind plus a new combined AllMaterials list. The lists are read only once, so a
 * later change in which lists the service returns needs a new instance.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModelChecker;
using System.Collections.Generic;

namespace ParatiePlus.Util
{
    public class MaterialsSource
    {
        public MaterialsSource()
        {
            // Without the service every property, AllMaterials included, stays null rather than
            // empty.
            if (ServiceLocator.MainModelService != null)
            {
                ConcreteMaterials = ServiceLocator.MainModelService.GetConcreteMaterials();
                SteelMaterials = ServiceLocator.MainModelService.GetSteelMaterials();
                SteelRebarMaterials = ServiceLocator.MainModelService.GetSteelRebarMaterials();
                WoodMaterials = ServiceLocator.MainModelService.GetWoodMaterials();
                UserMaterials = ServiceLocator.MainModelService.GetUserMaterials();

                // Combined in a fixed order: concrete, steel, rebar, wood, user. A null kind is
                // skipped, so AllMaterials is non-null whenever the service exists, and duplicates
                // are not removed.
                AllMaterials = new List<BaseMaterial>();
                if (ConcreteMaterials != null)
                {
                    AllMaterials.AddRange(ConcreteMaterials);
                }
                if (SteelMaterials != null)
                {
                    AllMaterials.AddRange(SteelMaterials);
                }
                if (SteelRebarMaterials != null)
                {
                    AllMaterials.AddRange(SteelRebarMaterials);
                }
                if (WoodMaterials != null)
                {
                    AllMaterials.AddRange(WoodMaterials);
                }
                if (UserMaterials != null)
                {
                    AllMaterials.AddRange(UserMaterials);
                }
            }
        }

        public List<ConcreteMaterial>? ConcreteMaterials { get; set; }

        public List<SteelMaterial>? SteelMaterials { get; set; }

        public List<SteelRebarMaterial>? SteelRebarMaterials { get; set; }

        public List<WoodMaterial>? WoodMaterials { get; set; }

        public List<UserMaterial>? UserMaterials { get; set; }

        public List<BaseMaterial>? AllMaterials { get; set; }
    }
}
