/*
 * Gathers the section lists for walls, combined walls, walers, tiebacks, struts, rakers, slabs and
 * annular rings from the registered services into one object. The constructor starts every list
 * except WallSections empty and then calls RefreshData, which replaces each list from its own
 * service only when that service is registered; calling RefreshData again reloads them.
 */
using System.Collections.Generic;
using ParatiePlusModel.Model.ModelObject;


namespace ParatiePlus.Util
{
    public class SectionsSource
    {
        public SectionsSource()
        {
            CombinedWallSections = new List<CombinedWallSection>();
            WalerSections = new List<WalerSection>();
            TieBackSections = new List<TieBackSection>();
            StrutSections = new List<GeneralSection>();
            RakerSections = new List<GeneralSection>();
            SlabSections = new List<GeneralSection>();
            AnnularRingSections = new List<AnnularRingSection>();

            RefreshData();
        }

        /// <summary>
        /// Unlike the other lists it gets no empty list in the constructor, so it stays null unless
        /// RefreshData finds a main model service.
        /// </summary>
        public List<GeneralSection> WallSections { get; set; }

        public List<CombinedWallSection> CombinedWallSections { get; set; }

        public List<WalerSection> WalerSections { get; set; }

        public List<TieBackSection> TieBackSections { get; set; }

        public List<GeneralSection> StrutSections { get; set; }

        public List<GeneralSection> RakerSections { get; set; }

        public List<GeneralSection> SlabSections { get; set; }

        public List<AnnularRingSection> AnnularRingSections { get; set; }


        public void RefreshData()
        {
            // The combined wall and wall lists share this one check, so the wall element service
            // is only asked for sections when the main model service is registered.
            if (ServiceLocator.MainModelService != null)
            {
                CombinedWallSections = ServiceLocator.MainModelService.GetCombinedWallSections();
                WallSections = ServiceLocator.WallElementService.GetWallSections();
            }

            // Each remaining service is checked on its own, so a missing one leaves its list as it
            // was (empty on first load) while the others are still refreshed.
            if (ServiceLocator.TieBackService != null)
            {
                TieBackSections = ServiceLocator.TieBackService.GetTieBackSections();
            }

            if (ServiceLocator.StrutService != null)
            {
                StrutSections = ServiceLocator.StrutService.GetStrutSections();
            }

            if (ServiceLocator.RakerService != null)
            {
                RakerSections = ServiceLocator.RakerService.GetRakerSections();
            }

            if (ServiceLocator.SlabService != null)
            {
                SlabSections = ServiceLocator.SlabService.GetSlabSections();
            }

            if (ServiceLocator.WalerService != null)
            {
                WalerSections = ServiceLocator.WalerService.GetWalerSections();
            }

            if (ServiceLocator.AnnularRingService != null)
            {
                AnnularRingSections = ServiceLocator.AnnularRingService.GetAnnularRingSections();
            }
        }
    }
}
