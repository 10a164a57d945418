/*
 * Records an undoable change of active flags, where each flag ties a model object to a stage. The
 * constructor copies the requested flags into a new list. It also builds an old list by reading
 * each object's current flag from the current design section, so the two lists line up index by
 * index. Execute and undo pass one list or the other to the main model service.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.Messaging;

namespace ParatiePlus.Command
{
    /// <summary>
    /// Holds an object, a stage, and the active state the object should have in that stage.
    /// </summary>
    public class StageActiveFlag
    {
        public object Object { get; set; }
        public Stage Stage { get; set; }
        public bool Active { get; set; }
    }
    public class ModifyStageDependentDataAction : ParatiePlusAction
    {
        private List<StageActiveFlag> newList;
        private List<StageActiveFlag> oldList;
        DesignSection _designSection;
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyStageDependentDataAction));

        public List<StageActiveFlag> NewList
        {
            get
            {
                return this.newList;
            }
        }

        public ModifyStageDependentDataAction(List<StageActiveFlag> list)
        {
            _designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            newList = new List<StageActiveFlag>();
            oldList = new List<StageActiveFlag>();

            foreach (var item in list)
            {
                // The object's runtime type selects the container in the design section. That
                // container is then indexed at run time through dynamic, first by the object and
                // then by the stage, to read the current flag.
                var type = item.Object.GetType();
                var convItem = Convert.ChangeType(item.Object, type);

                // New flag objects are created, so the action keeps its own list rather than the
                // caller's.
                StageActiveFlag newStageActiveFlag = new StageActiveFlag { Object = item.Object, Stage = item.Stage, Active = item.Active };
                newList.Add(newStageActiveFlag);
                StageActiveFlag oldStageActiveFlag = new StageActiveFlag
                {
                    Object = item.Object,
                    Stage = item.Stage,
                    Active = ((dynamic)_designSection.GetContainerByType(type))[convItem][item.Stage].Active
                };
                oldList.Add(oldStageActiveFlag);
            }

            Name = nameof(ModifyStageDependentDataAction);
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

        public override int IsInvalidatingFiltration()
        {
            return 0;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return false;
        }

        public override bool HasDataChanged()
        {
            // The lists are compared by position, which works because both are filled in the same
            // loop. Any differing flag means a change, and an empty list means none.
            for (int i = 0; i < newList.Count; i++)
            {
                if (newList[i].Active != oldList[i].Active)
                {
                    return true;
                }
            }
            return false;
        }

        protected override void ExecuteCore()
        {
            // The whole new list goes to the model in one call, and undo sends the old list the
            // same way.
            ServiceLocator.MainModelService.ModifyStageActiveFlag(newList);
        }

        protected override void UnExecuteCore()
        {
            ServiceLocator.MainModelService.ModifyStageActiveFlag(oldList);
        }

    }
}
