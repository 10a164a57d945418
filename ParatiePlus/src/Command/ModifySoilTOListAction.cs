/*
 * Records an undoable replacement of the project's whole soil list. At construction both the
 * current soils and the edited list are turned into transfer-object lists. Execute and undo
 * convert the chosen list back to model soils and pass it to SetSoils. Analysis, stratigraphy,
 * filtration and slope stability results are invalidated only when a changed soil is used by a
 * layer of some design section.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ParatiePlus.Command
{
    public class ModifySoilTOListAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifySoilTOListAction));
        private List<SoilTO> newSoilTOList;
        private List<SoilTO> oldSoilTOList;

        public ModifySoilTOListAction(ObservableCollection<SoilTO> SoilTOList)
        {
            StageId = -1;
            var soils = ServiceLocator.MainModelService.GetSoils();
            oldSoilTOList = SoilTO.CreateTOList(soils);

            // The edited list is converted to model soils and back, so the new snapshot has the
            // same transfer-object form as the old one it is compared with.
            newSoilTOList = SoilTO.CreateTOList(SoilTO.CreateMOList(SoilTOList.ToList()));
            Name = nameof(ModifySoilTOListAction);
        }

        public override string Name { get; set; }

        public override bool IsInvalidatingAnalysis()
        {
            var project = ServiceLocator.MainModelService.GetProject();
            var inoltre = false;
            var i = 0;
            // New and old soils are paired by position. A soil at index i counts as changed if the
            // old list is shorter or the two entries differ by content. For example, with old [A,
            // B] and new [A, B', C], both B' and C are checked for use. Soils removed from the end
            // of the list are not checked.
            foreach (var item in newSoilTOList)
            {
                if (i >= oldSoilTOList.Count || !oldSoilTOList[i].EqualsByContent(item))
                {
                    foreach (var ds in project.DesignSectionList)
                    {
                        foreach (var sl in ds.Stratigraphy.SoilLayers)
                        {
                            // One layer using a changed soil is enough to set the flag. The inner
                            // breaks stop the search for this soil, and the flag stays true for
                            // all later items.
                            if (sl.Soil.Id == item.Id)
                            {
                                inoltre = true;
                                break;
                            }
                        }
                        if (inoltre) break;
                    }
                }
                i++;
            }
            return inoltre;
        }

        public override int IsInvalidatingAnalysisStratigraphy()
        {
            // Stratigraphy, filtration and slope stability results follow the same check, so all
            // three are invalidated together or not at all.
            if (IsInvalidatingAnalysis()) return 1;
            return 0;
        }

        public override bool HasDataChanged()
        {
            // Equal contents in both lists mean the action reports no change.
            if (ContentListComparer.AreEqualByContents(oldSoilTOList, newSoilTOList))
                return false;
            return true;
        }

        public override int IsInvalidatingFiltration()
        {
            if (IsInvalidatingAnalysis()) return 3;
            return 0;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return IsInvalidatingAnalysis();
        }

        protected override void ExecuteCore()
        {
            List<Soil> soils = SoilTO.CreateMOList(newSoilTOList);

            ServiceLocator.MainModelService.SetSoils(soils);
        }

        protected override void UnExecuteCore()
        {
            List<Soil> soils = SoilTO.CreateMOList(oldSoilTOList);

            ServiceLocator.MainModelService.SetSoils(soils);

        }

    }
}
