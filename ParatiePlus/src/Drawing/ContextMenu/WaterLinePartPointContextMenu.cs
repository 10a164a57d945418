/*
 * Builds a one-item menu that deletes a point from a stage's water line, attached to the point
 * handle's shape or to a given shape. The stage is looked up from the handle's StageId twice, once
 * when the menu is built and again when the delete runs. The item is disabled when the handle's
 * point is the first or last of the stage's water line points.
 */
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using Line = System.Windows.Shapes.Line;
using Shape = System.Windows.Shapes.Shape;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.ContextMenu;

public class WaterLinePartPointContextMenu
{

    public WaterLinePartPointContextMenu(WaterLinePointHandle figure)
        : this(figure, null)
    { }

    public WaterLinePartPointContextMenu(WaterLinePointHandle figure, Shape shape)
    {
        Figure = figure;

        Stage stage = ServiceLocator.MainModelService.GetStageById(Figure.StageId);
        MenuItem menuItemDeletePoint = new MenuItem
        {
            Command = DeletePointCommand,
            Header = WaterCustomLineFigureRes.DeletePointCommand
        };
        if(shape == null)
        {
            Figure.Shape.ContextMenu = new System.Windows.Controls.ContextMenu();
            Figure.Shape.ContextMenu.Items.Add(menuItemDeletePoint);
        }
        else
        {
            shape.ContextMenu = new System.Windows.Controls.ContextMenu();
            shape.ContextMenu.Items.Add(menuItemDeletePoint);
        }
        if(stage != null && stage.Water.WaterLinePoints != null)
        {
            // When the stage or its point list is null, this check is skipped and the item stays
            // enabled.
            if (IsEdgePoint(stage.Water.WaterLinePoints, Figure.CenterP))
            {
                menuItemDeletePoint.IsEnabled = false;
            }
        }
    }

    ~WaterLinePartPointContextMenu()
    {}

    public WaterLinePointHandle Figure { get; set; }

    private RelayCommand _deletePointCommand;
    public RelayCommand DeletePointCommand => _deletePointCommand ?? (_deletePointCommand = new RelayCommand(ExecuteDeletePointCommand));

    private void ExecuteDeletePointCommand()
    {
        Stage stage = ServiceLocator.MainModelService.GetStageById(Figure.StageId);
        // The delete action carries the stage's water, the stage itself and the handle's point.
        CommandManager.RegisterActionRequest(new DeleteWaterLinePointAction(stage.Water, stage, Figure.CenterP));        
    }

    /// <summary>
    /// The point is found by IndexOf, which compares with the type's Equals. A point that is not
    /// found gives -1, which counts as an edge only for an empty list, where Count - 1 is also -1.
    /// </summary>
    private bool IsEdgePoint(List<PointXZ> points, PointXZ point)
    {
        if (points.IndexOf(point) == 0 || points.IndexOf(point) == points.Count - 1)
        {
            return true;
        }

        return false;
    }
}
