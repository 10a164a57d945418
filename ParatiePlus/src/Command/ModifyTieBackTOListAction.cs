/*
 * Records a replacement of the project's tieback list as an undoable action. The constructor
 * snapshots every tieback from the service as the old list and clones the bound collection as the
 * new one. Execute and undo both rebuild model objects from the two lists and call
 * SetTieBacksList, differing only in argument order.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace ParatiePlus.Command
{
    public class ModifyTieBackTOListAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyTieBackTOListAction));
        
        private readonly List<TieBackTO> newTieBackTOList;
        private readonly List<TieBackTO> oldTieBackTOList;

        public ModifyTieBackTOListAction(ObservableCollection<TieBackTO> TieBackTOList)
        {
            StageId = -1;

            // The old snapshot covers every tieback in the project, not just the edited ones.
            List<TieBack> tieBackList = ServiceLocator.TieBackService.GetAllTieBacksInProject();

            oldTieBackTOList = TieBackTO.CreateTOList(tieBackList);
            // The TOs are cloned, so later edits to the bound objects do not change the recorded
            // new state.
            newTieBackTOList = TieBackTOList.Select(TieBackTO.Clone).ToList();

            Name = "ModifyTieBackTOListAction";
        }

        public override string Name { get; set; }
        
        public override bool IsInvalidatingAnalysis()
        {
            return true;
        }

        public override int IsInvalidatingAnalysisStratigraphy()
        {
            return 0;
        }

        public override bool HasDataChanged()
        {
            if (ContentListComparer.AreEqualByContents(oldTieBackTOList, newTieBackTOList))
                return false;
            else
                return true;
        }

        public override int IsInvalidatingFiltration()
        {
            return 0;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return true;
        }

        protected override void ExecuteCore()
        {
            // Both lists are rebuilt as model objects on each run. SetTieBacksList receives the
            // new list first and the old list second.
            List<TieBack> newTieBackList = TieBackTO.CreateMOList(newTieBackTOList);
            List<TieBack> oldTieBackList = TieBackTO.CreateMOList(oldTieBackTOList);

            ServiceLocator.TieBackService.SetTieBacksList(newTieBackList, oldTieBackList);
        }

        protected override void UnExecuteCore()
        {
            List<TieBack> newTieBackList = TieBackTO.CreateMOList(newTieBackTOList);
            List<TieBack> oldTieBackList = TieBackTO.CreateMOList(oldTieBackTOList);

            // Undo swaps the arguments, passing the old list first and the new list second.
            ServiceLocator.TieBackService.SetTieBacksList(oldTieBackList, newTieBackList);
        }
    }
}
