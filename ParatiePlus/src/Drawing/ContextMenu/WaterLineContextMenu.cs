/*
 * Builds the right-click menu for water line figures and runs its commands. A custom water line
 * gets one item that adds a point where the menu was opened. A water line part gets four items:
 * one sets the part's elevation to the cut's lowest point minus the lowering value, and three copy
 * the part's elevation to earlier, later or all stages of its design section. Each command turns
 * its change into an action passed to CommandManager.RegisterActionRequest instead of editing the
 * model directly. The previousSteps and nextSteps flags are set by the clicked command and read by
 * ApplyToSteps to pick the stages.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using Shape = System.Windows.Shapes.Shape;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.ContextMenu;

public class WaterLineContextMenu
{
    /// <summary>
    /// These flags choose which stages ApplyToSteps changes: earlier stages when previousSteps is
    /// true, later stages when nextSteps is true, and both when both are true.
    /// </summary>
    private bool previousSteps;
    private bool nextSteps;
    public WaterLineContextMenu(BaseFigure figure)
        : this(figure, null)
    { }

    /// <summary>
    /// The menu is attached to the given shape, or to the figure's first shape when shape is null.
    /// Figures of any other type get no menu. The new ContextMenu replaces whatever menu the target
    /// already had.
    /// </summary>
    public WaterLineContextMenu(BaseFigure figure, Shape shape)
    {
        Figure = figure;

        if (figure is WaterCustomLineFigure)
        {
            MenuItem menuItemAddPointFigure = new MenuItem {
                Command = AddPointCommand,
                Header = WaterCustomLineFigureRes.AddPointCommand
            };

            if (shape == null)
            {
                Figure.ShapeList[0].ContextMenu = new System.Windows.Controls.ContextMenu();
                Figure.ShapeList[0].ContextMenu.Items.Add(menuItemAddPointFigure);
            }
            else
            {
                shape.ContextMenu = new System.Windows.Controls.ContextMenu();
                shape.ContextMenu.Items.Add(menuItemAddPointFigure);
            }
        }
        else if (figure is WaterLinePartFigure)
        {
            MenuItem menuItemLoweringFigure = new MenuItem
            {
                Command = AddLoweringCommand,
                Header = WaterLinePartFigureRes.ApplyLoweringCommand
            };

            MenuItem menuItemPreviousStepsFigure = new MenuItem
            {
                Command = PreviousStepsCommand,
                Header = WaterLinePartFigureRes.ApplyToPreviousSteps
            };

            MenuItem menuItemNextStepsFigure = new MenuItem
            {
                Command = NextStepsCommand,
                Header = WaterLinePartFigureRes.ApplyToNextSteps
            };

            MenuItem menuItemAllStepsFigure = new MenuItem
            {
                Command = AllStepsCommand,
                Header = WaterLinePartFigureRes.ApplyToAllSteps
            };

            if (shape == null)
            {
                Figure.ShapeList[0].ContextMenu = new System.Windows.Controls.ContextMenu();
                Figure.ShapeList[0].ContextMenu.Items.Add(menuItemLoweringFigure);
                Figure.ShapeList[0].ContextMenu.Items.Add(menuItemPreviousStepsFigure);
                Figure.ShapeList[0].ContextMenu.Items.Add(menuItemNextStepsFigure);
                Figure.ShapeList[0].ContextMenu.Items.Add(menuItemAllStepsFigure);
            }
            else
            {
                shape.ContextMenu = new System.Windows.Controls.ContextMenu();
                shape.ContextMenu.Items.Add(menuItemLoweringFigure);
                shape.ContextMenu.Items.Add(menuItemPreviousStepsFigure);
                shape.ContextMenu.Items.Add(menuItemNextStepsFigure);
                shape.ContextMenu.Items.Add(menuItemAllStepsFigure);
            }

            // Both flags start false, and each step command sets them again before calling
            // ApplyToSteps.
            previousSteps = false;
            nextSteps = false;
        }
    }

    ~WaterLineContextMenu()
    {}

    public BaseFigure Figure { get; set; }

    private RelayCommand _addPointCommand;
    /// <summary>
    /// The command is created on first access and reused afterwards, so the menu item and any later
    /// reader share one instance.
    /// </summary>
    public RelayCommand AddPointCommand => _addPointCommand ?? (_addPointCommand = new RelayCommand(ExecuteAddPointCommand));

    private void ExecuteAddPointCommand()
    {
        WaterCustomLineFigure waterCustomLineFigure = (WaterCustomLineFigure)Figure;
        System.Windows.Point p = waterCustomLineFigure.GetMouseXY();
        System.Windows.Point e = System.Windows.Input.Mouse.GetPosition(null);
        // t is the point from GetMouseXY minus the current mouse position from GetPosition(null).
        // For example, (300,120) minus (40,20) gives (260,100), and this difference is what
        // ConvertToXZ maps to model X and Z.
        System.Windows.Point t = new(p.X - e.X, p.Y - e.Y);
        PointXZ point = waterCustomLineFigure.ConvertToXZ(t);

        // The point is added to the figure's own stage. If the model object is not a Water, the as
        // cast passes null.
        CommandManager.RegisterActionRequest(new AddWaterLinePointAction(waterCustomLineFigure.ModelObject as Water, waterCustomLineFigure.stage, point));
    }

    private RelayCommand _addLoweringCommand;
    public RelayCommand AddLoweringCommand => _addLoweringCommand ?? (_addLoweringCommand = new RelayCommand(ExecuteAddLoweringCommand));

    /// <summary>
    /// Sets this part's elevation from the deepest point of the downhill cut. It acts only for
    /// linear water without filtration analysis that has a lowering value; in every other case it
    /// registers nothing.
    /// </summary>
    private void ExecuteAddLoweringCommand()
    {
        WaterLinePart waterLinePart = (WaterLinePart)((WaterLinePartFigure)Figure).ModelObject;
        Stage stage = ServiceLocator.WaterLineService.GetStageByWaterLinePartId(waterLinePart.Id);
        Water water = stage.Water;
        if (!water.UseFiltrationAnalysis && water.WaterType == WaterTypeEnum.LINEAR && water.WaterLoweringValue != null)
        {
            if (water.WaterLoweringValue.Value.HasValue)
            {
                DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByWaterLinePartId(waterLinePart.Id);
                List<Wall> walls = new List<Wall>();
                // Only enabled walls are considered, so a design section can contribute its left
                // wall, its right wall, both or neither.
                if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
                {
                    walls.Add(designSection.WallLeft);
                }
                if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
                {
                    walls.Add(designSection.WallRight);
                }
                foreach (Wall wall in walls)
                {
                    // The lowering is applied only when this part is the water line part on that
                    // wall's downhill side. A part that is downhill of neither wall gets no
                    // action.
                    if (ParatiePlusModelAnalyzer.ModelAnalyzer.GetWaterLinePartForWallOnDownhillSide(stage, wall).Id == waterLinePart.Id)
                    {
                        TopLinePart topLinePart = ParatiePlusModelAnalyzer.ModelAnalyzer.GetTopLinePartForWallOnDownhillSide(stage, wall);
                        PointXZ pCutLowest = topLinePart.Points[0];
                        // pCutLowest keeps the point with the smallest Z, which is
                        // the deepest point of the cut.
                        for(int i=1; i < topLinePart.Points.Count; i++)
                        {
                            if(pCutLowest.Z > topLinePart.Points[i].Z)
                            {
                                pCutLowest = topLinePart.Points[i];
                            }
                        }
                        WaterLinePartTO waterLinePartTO = WaterLinePartTO.CreateTO(waterLinePart);
                        // For example, a cut whose lowest Z is -6 and a lowering of 0.5 give an
                        // elevation of -6.5. If both walls share this part as their downhill part,
                        // one action is registered per wall.
                        waterLinePartTO.Elevation = new PhysicalLength(pCutLowest.Z - water.WaterLoweringValue);

                        CommandManager.RegisterActionRequest(new ModifyWaterLinePartTOAction(waterLinePartTO, null));
                    }
                }
            }
        }
    }

    private RelayCommand _previousStepsCommand;
    public RelayCommand PreviousStepsCommand => _previousStepsCommand ?? (_previousStepsCommand = new RelayCommand(ExecutePreviousStepsCommand));

    private void ExecutePreviousStepsCommand()
    {
        previousSteps = true;
        nextSteps = false;
        ApplyToSteps();
    }

    private RelayCommand _nextStepsCommand;
    public RelayCommand NextStepsCommand => _nextStepsCommand ?? (_nextStepsCommand = new RelayCommand(ExecuteNextStepsCommand));

    private void ExecuteNextStepsCommand()
    {
        nextSteps = true;
        previousSteps = false;
        ApplyToSteps();
    }

    private RelayCommand _allStepsCommand;
    public RelayCommand AllStepsCommand => _allStepsCommand ?? (_allStepsCommand = new RelayCommand(ExecuteAllStepsCommand));

    private void ExecuteAllStepsCommand()
    {
        nextSteps = true;
        previousSteps = true;
        ApplyToSteps();
    }

    /// <summary>
    /// Copies this part's elevation to the matching part in other stages of the same design
    /// section. For each enabled wall it checks the downhill side (i = 0) and the uphill side (i =
    /// 1). Where this part is the part on that side, the part on the same side in each chosen stage
    /// receives this part's elevation.
    /// </summary>
    private void ApplyToSteps()
    {
        WaterLinePart waterLinePart = (WaterLinePart)((WaterLinePartFigure)Figure).ModelObject;
        Stage stage = ServiceLocator.WaterLineService.GetStageByWaterLinePartId(waterLinePart.Id);
        Water water = stage.Water;
        DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByWaterLinePartId(waterLinePart.Id);
        List<Wall> walls = new List<Wall>();
        if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
        {
            walls.Add(designSection.WallLeft);
        }
        if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
        {
            walls.Add(designSection.WallRight);
        }

        foreach (Wall wall in walls)
        {
            for (int i = 0; i < 2; i++)
            {
                WaterLinePart wLinePart;
                if (i == 0)
                {
                    wLinePart = ParatiePlusModelAnalyzer.ModelAnalyzer.GetWaterLinePartForWallOnDownhillSide(stage, wall);
                }
                else
                {
                    wLinePart = ParatiePlusModelAnalyzer.ModelAnalyzer.GetWaterLinePartForWallOnUphillSide(stage, wall);
                }
                if (wLinePart.Id == waterLinePart.Id)
                {
                    for (int j = 0; j < designSection.StageList.Count; j++)
                    {

                        // Stages are chosen by their list position relative to the current stage.
                        // With stages [S0,S1,S2,S3] and S2 current, previous picks S0 and S1, next
                        // picks S3, and all picks S0, S1 and S3, leaving the current stage
                        // unchanged. If the stage is not in the list, IndexOf returns -1, so
                        // previous picks nothing and next picks every stage.
                        if ((previousSteps == true && j < designSection.StageList.IndexOf(stage))
                            || (nextSteps == true && j > designSection.StageList.IndexOf(stage)))
                        {
                            Stage stageToModify = designSection.StageList[j];
                            Water waterToModify = designSection.StageList[j].Water;
                            // A target stage whose water is not linear is skipped completely.
                            if(waterToModify.WaterType == WaterTypeEnum.LINEAR)
                            {
                                // When a target stage has its lowering flag set, an action that
                                // clears the flag is registered before the elevation action for
                                // that stage.
                                if (waterToModify.WaterLoweringFlag == true)
                                {
                                    WaterTO waterTO = WaterTO.CreateTO(waterToModify);
                                    waterTO.WaterLoweringFlag = false;
                                    CommandManager.RegisterActionRequest(new ModifyWaterTOAction(waterTO, stageToModify));
                                }
                                WaterLinePart wLinePartToModify;
                                if (i == 0)
                                {
                                    wLinePartToModify = ParatiePlusModelAnalyzer.ModelAnalyzer.GetWaterLinePartForWallOnDownhillSide(stageToModify, wall);
                                }
                                else
                                {
                                    wLinePartToModify = ParatiePlusModelAnalyzer.ModelAnalyzer.GetWaterLinePartForWallOnUphillSide(stageToModify, wall);
                                }

                                WaterLinePartTO waterLinePartTO = WaterLinePartTO.CreateTO(wLinePartToModify);
                                // A new PhysicalLength is built from the value, so the target part
                                // does not share this part's elevation object.
                                waterLinePartTO.Elevation = new PhysicalLength(waterLinePart.Elevation.Value);

                                CommandManager.RegisterActionRequest(new ModifyWaterLinePartTOAction(waterLinePartTO, stageToModify));
                            }
                        }
                    }
                }
            }
        }
    }
}
