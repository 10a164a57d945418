/*
 * Builds report table rows that show, for each support or load item, whether it is active in each
 * construction stage. GetActiveValueByStage finds the item's runtime type and passes the call to
 * the matching service obtained from ServiceLocator. addRow calls it once per item and stage and
 * turns each answer into a symbol cell.
 */
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class ReportService : IReportService
    {
        /// <summary>
        /// The type checks run in order and the first match wins. The (dynamic) cast lets the call
        /// bind to the service method's item parameter at run time.
        /// </summary>
        public object GetActiveValueByStage(Stage stage, object item)
        {
            if (item is TieBack)
            {
                return ServiceLocator.TieBackService.GetActiveValueOfTiebackByStage(stage, (dynamic)item);
            }
            else if (item is Strut)
            {
                return ServiceLocator.StrutService.GetActiveValueOfStrutByStage(stage, (dynamic)item);
            }
            else if (item is Raker)
            {
                return ServiceLocator.RakerService.GetActiveValueOfRakerByStage(stage, (dynamic)item);
            }
            else if (item is Slab)
            {
                return ServiceLocator.SlabService.GetActiveValueOfSlabByStage(stage, (dynamic)item);
            }
            else if (item is FixedSupport)
            {
                return ServiceLocator.FixedSupportService.GetActiveValueOfFixedSupportByStage(stage, (dynamic)item);
            }
            else if (item is Spring)
            {
                return ServiceLocator.SpringService.GetActiveValueOfSpringByStage(stage, (dynamic)item);
            }
            else if (item is AnnularRing)
            {
                return ServiceLocator.AnnularRingService.GetActiveValueOfAnnularRingByStage(stage, (dynamic)item);
            }
            else if (item is CombinedWallElement)
            {
                return ServiceLocator.CombinedWallElementService.GetActiveValueOfCombinedWallElementsByStage(stage, (dynamic)item);
            }
            else if (item is SlipRestraint)
            {
                return ServiceLocator.SlipRestraintService.GetActiveValueOfSlipRestraintByStage(stage, (dynamic)item);
            }
            else if (item is SurfaceSurcharge)
            { 
                return ServiceLocator.SurfaceSurchargeService.GetActiveValueOfSurfaceSurchargesByStage(stage, (dynamic)item);
            }
            else if (item is WallSurcharge)
            {
                return ServiceLocator.WallSurchargeService.GetActiveValueOfWallSurchargeByStage(stage, (dynamic)item);
            }
            else if (item is WallLineLoad)
            {
                return ServiceLocator.WallLineLoadService.GetActiveValueOfWallLineLoadByStage(stage, (dynamic)item);
            }
            // Reached when the item matches none of the listed types.
            return null;
        }
        /// <summary>
        /// Returns one ArrayList per element of obj: the item's Name, then one cell per tuple in
        /// tuplaStageList order, so cells line up with stage columns. Example: two items and three
        /// tuples give two rows of four cells. Only Item2 (the stage) of each tuple is read here.
        /// obj and each item are dynamic, so the enumeration and Name are resolved at run time.
        /// </summary>
        public ArrayList addRow(dynamic obj, DesignSection designSection, List<Tuple<int, Stage>> tuplaStageList)
        {
            // Overwritten for every cell. It never carries a value from one stage to the next.
            string valoreScelto = string.Empty;
            ArrayList righe = new ArrayList();
            foreach (var item in obj)
            {
                
                ArrayList riga = new ArrayList();
                riga.Add(item.Name);
                foreach (var tupla in tuplaStageList)
                {
                    // The result of GetActiveValueByStage is treated as a boolean at run time, so every service
                    // must return bool. The prefix names the font the report renders the symbol
                    // in: a checked box for active, an empty box for inactive.
                    valoreScelto = GetActiveValueByStage(tupla.Item2, item) ? "Wingdings\uF0FE" : "Wingdings\uF0A8";
                    riga.Add(valoreScelto);
                }
                // Rows are added in the order that obj enumerates its items.
                righe.Add(riga);
            }
            return righe;

        }
    }
}
