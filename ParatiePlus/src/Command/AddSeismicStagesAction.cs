/*
 * Applies edited seismic options to a design section as a reversible action, appending seismic
 * stages after the existing ones. The constructor snapshots the current options and clones the new
 * ones. ExecuteCore adds, in order, a left-wall stage, a right-wall stage and an Earthquake stage
 * as the options require, stores their ids in the new options and writes them to the section.
 * UnExecuteCore deletes those stages by the stored ids, newest first, and writes back the old
 * options.
 */
using log4net;
using ParatiePlus.Service.Core;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ParatiePlus.Command
{
    public class AddSeismicStagesAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(AddSeismicStagesAction));

        private SeismicOptionsTO newSeismicOptionsTO;
        /// <summary>
        /// oldSeismicOptionsTO is the state restored on undo; newSeismicOptionsTO also collects the
        /// ids of stages created by ExecuteCore, which UnExecuteCore needs in order to find them.
        /// </summary>
        private SeismicOptionsTO oldSeismicOptionsTO;

        private DesignSection _designSection;

        private bool _invalidateAnalysis = false;

        public AddSeismicStagesAction(SeismicOptionsTO seismicOptionsTO, DesignSection designSection, bool invalidateAnalysis = false)
        {
            // The action is not bound to a single stage, so StageId is set to -1.
            this.StageId = -1;

            // dati del precedente Seismic options
            SeismicOptions oldseismicoptions = designSection.SeismicOptions;
            oldSeismicOptionsTO = SeismicOptionsTO.CreateTO(oldseismicoptions);

            // dati dei nuovi Seismic options dal dialog Edit Stages
            newSeismicOptionsTO = SeismicOptionsTO.Clone(seismicOptionsTO);

            _designSection = designSection;

            _invalidateAnalysis = invalidateAnalysis;

            this.Name = "AddSeismicStagesAction";

            // caso Seismic Presenteri -> non Seismic
            if (ServiceLocator.MainModelService.GetStageById(oldSeismicOptionsTO.LeftEarthquakeStageId.GetValueOrDefault()) != null ||
                ServiceLocator.MainModelService.GetStageById(oldSeismicOptionsTO.RightEarthquakeStageId.GetValueOrDefault()) != null)
            {
                // If either earthquake stage id in the old options resolves to an existing stage,
                // the analysis is invalidated whatever the caller passed; a null id is looked up
                // as 0.
                _invalidateAnalysis = true;
            }
        }


        #region Action Members

        public override string Name { get; set; }

        public override bool IsInvalidatingAnalysis()
        {
            return _invalidateAnalysis;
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
            // Options that EqualsByContent finds equal, with the false flag as given, report no
            // change.
            if (oldSeismicOptionsTO.EqualsByContent(newSeismicOptionsTO, false))
                return false;
            return true;
        }

        #endregion

        #region ParatiePlusAction Members

        protected override void ExecuteCore()
        {
            // index starts at the current stage count, so the milestone is the last existing
            // stage; the list must hold at least one stage, since otherwise index - 1 is -1.
            int index = _designSection.StageList.Count;

						// sposto il terremoto come ultimo step
						newSeismicOptionsTO.MilestoneStageId = _designSection.StageList[index-1].Id;

            // avviso se sposto il terremoto
            if (newSeismicOptionsTO.IncludeSeismicLoads)
            {
                // The warning appears only when seismic loads are on and StageId is nonzero, with
                // StageName replaced by the last existing stage's name.
                if (newSeismicOptionsTO.StageId != 0)
                    MessageBox.Show(SeismicOptionsRes.Warning_EarthquakeMoved.Replace("StageName", _designSection.StageList[index - 1].Name), SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK, MessageBoxImage.Warning);         
            }
            

            // N.B. il terremoto deve essere considerato come ultimo step di calcolo
            SeismicOptions seismicOptions;


            // creo gli stage seismici Presenteri
            if (newSeismicOptionsTO.KhLeftWall != null && (newSeismicOptionsTO.KhLeftWall.Value != null && newSeismicOptionsTO.KhLeftWall.Value != 0) || (newSeismicOptionsTO.KhAllWalls != null && newSeismicOptionsTO.KhAllWalls.Value != null && newSeismicOptionsTO.KhAllWalls.Value != 0))
            {
                // Because && binds tighter than ||, this stage is created when either the left kh
                // or the all-walls kh is nonzero, and kh_left prefers the all-walls value. For
                // example, KhAllWalls 0.15 gives the name "Leftwall kh=0.150".
                double kh_left = (newSeismicOptionsTO.KhAllWalls != null && (newSeismicOptionsTO.KhAllWalls.Value != null && newSeismicOptionsTO.KhAllWalls.Value != 0)) ? newSeismicOptionsTO.KhAllWalls.Value.Value : newSeismicOptionsTO.KhLeftWall.Value.Value;

                Stage stage = ServiceLocator.MainModelService.CreateNewStage(_designSection, index);
                stage.Name = "Leftwall kh=" + kh_left.ToString("F3");
                ServiceLocator.MainModelService.AddStageToDesignSection(stage, _designSection);

                // The new stage's id is read from position index, so AddStageToDesignSection must
                // place the stage there.
                newSeismicOptionsTO.LeftEarthquakeStageId = _designSection.StageList[index].Id;
            }

            // caso terremoto Presenteri destra
            if (newSeismicOptionsTO.KhRightWall != null && (newSeismicOptionsTO.KhRightWall.Value != null && newSeismicOptionsTO.KhRightWall.Value != 0) || (newSeismicOptionsTO.KhAllWalls != null && newSeismicOptionsTO.KhAllWalls.Value != null && newSeismicOptionsTO.KhAllWalls.Value != 0))
            {
                // index is read again because the left-wall stage may already have been appended:
                // starting from 5 stages, the left stage lands at 5 and the right at 6.
                index = _designSection.StageList.Count;

                // As on the left, a nonzero all-walls kh creates this stage and overrides the
                // right kh, so KhAllWalls alone yields both wall stages with the same value.
                double kh_right = (newSeismicOptionsTO.KhAllWalls != null && (newSeismicOptionsTO.KhAllWalls.Value != null && newSeismicOptionsTO.KhAllWalls.Value != 0)) ? newSeismicOptionsTO.KhAllWalls.Value.Value : newSeismicOptionsTO.KhRightWall.Value.Value;

                Stage stage = ServiceLocator.MainModelService.CreateNewStage(_designSection, index);
                stage.Name = "Rightwall kh=" + kh_right.ToString("F3");
                ServiceLocator.MainModelService.AddStageToDesignSection(stage, _designSection);

                newSeismicOptionsTO.RightEarthquakeStageId = _designSection.StageList[index].Id;
            }

            if (newSeismicOptionsTO.IncludeSeismicLoads)
            {
                index = _designSection.StageList.Count;

                Stage stage = ServiceLocator.MainModelService.CreateNewStage(_designSection, index);
                stage.Name = "Earthquake";
                ServiceLocator.MainModelService.AddStageToDesignSection(stage, _designSection);

                // The earthquake stage comes last; after 5 original stages and both wall stages it
                // sits at index 7, and its id is taken from the list's last entry.
                newSeismicOptionsTO.StageId = _designSection.StageList.Last().Id;
            }

            // The new options, now carrying the created stage ids, replace the section's options
            // only after all stages exist.
            seismicOptions = SeismicOptionsTO.CreateMO(newSeismicOptionsTO);
            ServiceLocator.MainModelService.ModifySeismicOptions(_designSection, seismicOptions);
        }

        protected override void UnExecuteCore()
        {
            // N.B. il terremoto deve essere considerato come ultimo step di calcolo

            // caso terremoto
            if (newSeismicOptionsTO.IncludeSeismicLoads)
            {
                // Stages are removed newest first, earthquake, right, then left, and each is
                // deleted only if its stored id still resolves to a stage.
                Stage stageEarthquake = ServiceLocator.MainModelService.GetStageById(newSeismicOptionsTO.StageId);                
                if (stageEarthquake != null)
                    ServiceLocator.MainModelService.DeleteStage(stageEarthquake);
            }
                
                
            // caso terremoto Presenteri destra
            if (newSeismicOptionsTO.KhRightWall != null && (newSeismicOptionsTO.KhRightWall.Value != null && newSeismicOptionsTO.KhRightWall.Value != 0) || (newSeismicOptionsTO.KhAllWalls != null && newSeismicOptionsTO.KhAllWalls.Value != null && newSeismicOptionsTO.KhAllWalls.Value != 0)) 
            {
                Stage stageEarthquakeRight = ServiceLocator.MainModelService.GetStageById(newSeismicOptionsTO.RightEarthquakeStageId.GetValueOrDefault());
                if (stageEarthquakeRight != null)
                    ServiceLocator.MainModelService.DeleteStage(stageEarthquakeRight);
            }

            // caso terremoto Presenteri sinistra
            if (newSeismicOptionsTO.KhLeftWall != null && (newSeismicOptionsTO.KhLeftWall.Value != null && newSeismicOptionsTO.KhLeftWall.Value != 0) || (newSeismicOptionsTO.KhAllWalls != null && newSeismicOptionsTO.KhAllWalls.Value != null && newSeismicOptionsTO.KhAllWalls.Value != 0))
            {
                Stage stageEarthquakeLeft = ServiceLocator.MainModelService.GetStageById(newSeismicOptionsTO.LeftEarthquakeStageId.GetValueOrDefault());
                if (stageEarthquakeLeft != null)
                    ServiceLocator.MainModelService.DeleteStage(stageEarthquakeLeft);
            }

            // The snapshot taken in the constructor is restored once the stages are gone.
            SeismicOptions seismicOptions = SeismicOptionsTO.CreateMO(oldSeismicOptionsTO);
            ServiceLocator.MainModelService.ModifySeismicOptions(_designSection, seismicOptions);
        }

        #endregion

    }
}
