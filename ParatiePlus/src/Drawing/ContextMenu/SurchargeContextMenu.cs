/*
 * Copies a surcharges object into other construction stages: those before its own stage, those
 * after it, or both. The three menu items set the two bool fields and then call ApplyToSteps.
 * ApplyToSteps reads those fields as shared instance state to choose the target stages. Each copy
 * gets a new Id and is registered as a ModifySurchargesTOAction for its target stage.
 */
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.ContextMenu
{
    public class SurchargeContextMenu
    {
        public SurchargesPartFigure Figure { get; set; }

        /// <summary>
        /// Set by each Execute method just before ApplyToSteps runs. When both fields are true, the
        /// copy goes to every stage except the current one.
        /// </summary>
        bool previousSteps;
        bool nextSteps;

        public SurchargeContextMenu(SurchargesPartFigure figure) : this(figure, null)
        {

        }

        public SurchargeContextMenu(SurchargesPartFigure figure, Shape shape)
        {
            Figure = figure;
            // Create the individual MenuItems.
            MenuItem m1 = new MenuItem { Command = PreviousStepsCommand, Header = ParatiePlusLocalization.SurchargesPartFigureRes.ApplyToPreviousSteps };
            MenuItem m2 = new MenuItem { Command = NextStepsCommand, Header = ParatiePlusLocalization.SurchargesPartFigureRes.ApplyToNextSteps };
            MenuItem m3 = new MenuItem { Command = AllStepsCommand, Header = ParatiePlusLocalization.SurchargesPartFigureRes.ApplyToAllSteps };

            if (shape == null)
            {
                Figure.ShapeList[0].ContextMenu = new System.Windows.Controls.ContextMenu();
                Figure.ShapeList[0].ContextMenu.Items.Add(m1);
                Figure.ShapeList[0].ContextMenu.Items.Add(m2);
                Figure.ShapeList[0].ContextMenu.Items.Add(m3);
            }
            else
            {
                shape.ContextMenu = new System.Windows.Controls.ContextMenu();
                shape.ContextMenu.Items.Add(m1);
                shape.ContextMenu.Items.Add(m2);
                shape.ContextMenu.Items.Add(m3);
            }
            // Both start false, and each command sets both fields before use, so no earlier choice
            // carries over.
            previousSteps = false;
            nextSteps = false;
        }

        ~SurchargeContextMenu()
        {

        }
        
        private RelayCommand _previousStepsCommand;
        public RelayCommand PreviousStepsCommand
        {
            get
            {
                return _previousStepsCommand ?? (_previousStepsCommand =
                                          new RelayCommand(ExecutePreviousStepsCommand));
            }
        }

        private void ExecutePreviousStepsCommand()
        {
            // Both fields are written every time because they persist between calls. For example,
            // Previous after All would otherwise still copy forward.
            nextSteps = false;
            previousSteps = true;
            ApplyToSteps();
        }

        private RelayCommand _nextStepsCommand;
        public RelayCommand NextStepsCommand
        {
            get
            {
                return _nextStepsCommand ?? (_nextStepsCommand =
                                          new RelayCommand(ExecuteNextStepsCommand));
            }
        }

        private void ExecuteNextStepsCommand()
        {
            nextSteps = true;
            previousSteps = false;
            ApplyToSteps();
        }

        private RelayCommand _allStepsCommand;
        public RelayCommand AllStepsCommand
        {
            get
            {
                return _allStepsCommand ?? (_allStepsCommand =
                                          new RelayCommand(ExecuteAllStepsCommand));
            }
        }

        private void ExecuteAllStepsCommand()
        {
            nextSteps = true;
            previousSteps = true;
            ApplyToSteps();
        }

        /// <summary>
        /// Expects Figure.ModelObject to be a Surcharges. The source stage is looked up from the
        /// surcharges Id, not from the application's current stage.
        /// </summary>
        private void ApplyToSteps()
        {
            // Get surcharges model object
            Surcharges surchargesModel = (Surcharges)Figure.ModelObject;
            // Get corresponding stage
            Stage currentStage = ServiceLocator.SurchargesService.GetStageBySurchargesId(surchargesModel.Id);
            // Get design section
            ParatiePlusModel.Model.ModelObject.DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();

            // Create new surcharges for next/previous/all stages
            for (int j = 0; j < designSection.StageList.Count; ++j)
            {
                // The comparisons are strict, so the source stage itself is never rewritten. With
                // 4 stages and the source at index 1, Previous gives j=0, Next gives j=2 and 3,
                // and All gives j=0, 2 and 3.
                if ((previousSteps && j < designSection.StageList.IndexOf(currentStage)) || (nextSteps && j > designSection.StageList.IndexOf(currentStage)))
                {
                    Stage stage = designSection.StageList[j];
                    // Create new surcharges

                    TransferObject.SurchargesTO surchargesTO = TransferObject.SurchargesTO.CreateTO(surchargesModel);
                    // Each target stage gets its own fresh Id, so the copies are separate objects
                    // from the source and from each other.
                    surchargesTO.Id = ParatiePlusModel.Model.GuidGenerator.GenerateNewGuid();
                    // One action is registered per target stage, so All on 4 stages queues three
                    // requests.
                    Command.ModifySurchargesTOAction modifyAction = new Command.ModifySurchargesTOAction(surchargesTO, stage);
                    Command.CommandManager.RegisterActionRequest(modifyAction);
                }
            }
        }
    }
}
