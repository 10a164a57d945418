using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModelAnalyzer;

namespace ParatiePlus.Drawing.ContextMenu
{
    /// <summary>
    /// Builds the right-click menu for a top line segment: adding a point, and copying its points
    /// to earlier, later or all stages.
    /// </summary>
    class TopLinePartContextMenu
    {
        private RelayCommand? _addPointCommand;
        private RelayCommand? _previousStepsCommand;
        private RelayCommand? _nextStepsCommand;
        private RelayCommand? _allStepsCommand;

        /// <summary>
        /// A top line part figure.
        /// </summary>
        public TopLinePartFigure Figure { get; set; }

        /// <summary>
        /// Set by each command right before ApplyToSteps and read only there.
        /// </summary>
        bool previousSteps = false;
        bool nextSteps = false;

        /// <summary>
        /// Constructor, TopLinePartContextMenu version with shape nullable
        /// </summary>
        /// <param name="figure"></param>
        public TopLinePartContextMenu(TopLinePartFigure figure) : this(figure, null) { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="figure"></param>
        /// <param name="shape"></param>
        public TopLinePartContextMenu(TopLinePartFigure figure, Shape shape)
        {

            Figure = figure;

            MenuItem addPointMItem = new MenuItem { Command = AddPointCommand, Header = TopLinePartFigureRes.AddPointCommand };
            MenuItem previousStepsMItem = new MenuItem { Command = PreviousStepsCommand, Header = TopLinePartFigureRes.ApplyToPreviousSteps };
            MenuItem nextStepsMItem = new MenuItem { Command = NextStepsCommand, Header = TopLinePartFigureRes.ApplyToNextSteps };
            MenuItem allStepsMItem = new MenuItem { Command = AllStepsCommand, Header = TopLinePartFigureRes.ApplyToAllSteps };

            if (shape == null)
            {
                Figure.ShapeList[0].ContextMenu = new System.Windows.Controls.ContextMenu();
                Figure.ShapeList[0].ContextMenu.Items.Add(addPointMItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(previousStepsMItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(nextStepsMItem);
                Figure.ShapeList[0].ContextMenu.Items.Add(allStepsMItem);

            }
            else
            {
                shape.ContextMenu = new System.Windows.Controls.ContextMenu();
                shape.ContextMenu.Items.Add(addPointMItem);
                shape.ContextMenu.Items.Add(previousStepsMItem);
                shape.ContextMenu.Items.Add(nextStepsMItem);
                shape.ContextMenu.Items.Add(allStepsMItem);
            }
            
        }

        ~TopLinePartContextMenu() {; }

        /// <summary>
        /// AddPointCommand
        /// </summary>
        public RelayCommand AddPointCommand => _addPointCommand ??= new RelayCommand(ExecuteAddPointCommand);
        private void ExecuteAddPointCommand()
        {
            // Takes the cursor position in window coordinates away from the figure's mouse value
            // before the result is turned into X-Z coordinates.
            Point mouseXY = Figure.GetMouseXY();
            Point mousePosition = Mouse.GetPosition(null);
            Point position = new Point(mouseXY.X - mousePosition.X, mouseXY.Y - mousePosition.Y);
            PointXZ xzCoordinates = Figure.ConvertToXZ(position);
            ParatiePlus.Command.CommandManager.RegisterActionRequest(new AddTopLinePartPointAction(Figure.ModelObject as TopLinePart, xzCoordinates));
        }

        /// <summary>
        /// PreviousStepsCommand
        /// </summary>
        public RelayCommand PreviousStepsCommand => _previousStepsCommand ??= new RelayCommand(ExecutePreviousStepsCommand);
        /// <summary>
        /// Earlier stages only; the stage that holds the segment is left as it is.
        /// </summary>
        private void ExecutePreviousStepsCommand()
        {
            previousSteps = true;
            nextSteps = false;
            ApplyToSteps();
        }

        /// <summary>
        /// NextStepsCommand
        /// </summary>
        public RelayCommand NextStepsCommand => _nextStepsCommand ??= new RelayCommand(ExecuteNextStepsCommand);
        private void ExecuteNextStepsCommand()
        {
            nextSteps = true;
            previousSteps = false;
            ApplyToSteps();
        }

        /// <summary>
        /// AllStepsCommand
        /// </summary>
        public RelayCommand AllStepsCommand => _allStepsCommand ??= new RelayCommand(ExecuteAllStepsCommand);
        /// <summary>
        /// Both flags set means every stage except the one that holds the segment.
        /// </summary>
        private void ExecuteAllStepsCommand()
        {
            nextSteps = true;
            previousSteps = true;
            ApplyToSteps();
        }

        /// <summary>
        /// Applica la modifica della quota di banco agli altri stage.
        /// </summary>
        private void ApplyToSteps()
        {
            // The id and points come from either the transfer object or the model object; any
            // other type throws on the cast.
            int topLinePartId;
            List<PointXZ> points;

            // Legge l'id e i punti del topLinePart in base all'oggetto
            // presente nella figura.
            if (Figure.ModelObject is TopLinePartTO)
            {
                TopLinePartTO tlpTO = (TopLinePartTO)Figure.ModelObject;
                topLinePartId = tlpTO.Id;
                points = tlpTO.PointTOs;
            }
            else
            {
                TopLinePart tlp = (TopLinePart)Figure.ModelObject;
                topLinePartId = tlp.Id;
                points = tlp.Points;
            }

            // Estrae lo stage in cui si trova il topLinePart e la
            // designsection in cui e' presente.
            Stage currentStage = ServiceLocator.TopLineService.GetStageByTopLinePartId(topLinePartId);
            DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByTopLinePartId(topLinePartId);

            // Crea la WallList. Tiene conto anche dell'eventualita' che
            // la parte di wall sia deselezionata, cosi' da non modificare
            // quello che non sarebbe eventualmente visibile dall'utente.
            List<Wall> wallList = new List<Wall>();
            // Disabled walls are skipped so that hidden parts are not changed.
            if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
            {
                wallList.Add(designSection.WallLeft);
            }
            if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
            {
                wallList.Add(designSection.WallRight);
            }

            // Set once the segment is found, so the search stops after the first matching wall and
            // side.
            bool found = false;


            // Id del topLinePart applicato negli altri stage
            int lastAppliedTlpId;

            // Esegue il ciclo finche non trova il topLinePart e lo modifica per tutti
            // gli stages precedenti/successivi oppure finche non finisce la ricerca su 
            // tutte le walls.
            foreach (var currentWall in wallList)
            {
                // Su ciascun wall, controlla se nello stage corrente c'e'
                // il pezzo che e' appena stato modificato. Controlla
                // prima l'uphill e poi il downhill.
                bool uphill = true;
                // Two passes: the uphill side first, then the downhill side.
                for (int i = 0; i < 2; i++)
                {
                    // The analyzer is expected to return a segment for every wall, stage and side;
                    // a null result throws here.
                    lastAppliedTlpId = ModelAnalyzer
                                       .GetTopLinePartForWallOnUphillOrDownhillSide(currentStage, currentWall, uphill).Id;

                    // Se c'e'...
                    if (lastAppliedTlpId == topLinePartId)
                    {

                        // ...applica la modifica ai restanti stage...
                        for (int j = 0; j < designSection.StageList.Count; j++)
                        {
                            // ...controllando di non andare oltre all'ultimo stage...
                            if ((previousSteps && j < designSection.StageList.IndexOf(currentStage))
                               || (nextSteps && j > designSection.StageList.IndexOf(currentStage)))
                            {
                                Stage stage = designSection.StageList[j];

                                // ...e nel caso modificando ciascun stage con dei nuovi punti,
                                // chiamando la modifica delle TO.
                                TopLinePartTO tlpTO = TopLinePartTO.CreateTO(ModelAnalyzer
                                                                            .GetTopLinePartForWallOnUphillOrDownhillSide(stage, currentWall, uphill));

                                // Each point is copied into a new PointXZ so the target stages do
                                // not share point objects with the source segment.
                                tlpTO.PointTOs = new List<PointXZ>();

                                foreach (PointXZ point in points)
                                {
                                    tlpTO.PointTOs.Add(new PointXZ(point));
                                }

                                // One action is registered for each target stage, so with five
                                // stages and the current one at index 2, "all" registers four
                                // actions.
                                ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifyTopLinePartTOAction(tlpTO, stage));
                            }
                        }

                        // Poiche' l'operazione e' gia' stata fatta (in quanto il pezzo
                        // e' presente nella wall corrente, inutile continuare le due iterazioni
                        // e le successive sulla lista dei wall.
                        found = true;
                        break;
                    }
                    uphill = !uphill;
                }

                // Stops at the first wall whose side matched, so a segment is never applied twice.
                if (found)
                {
                    return;
                }
            }
        }
    }
}
