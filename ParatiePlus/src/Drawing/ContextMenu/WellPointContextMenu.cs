/*
 * Builds the menu for a well point figure with three items, add details, remove and copy, attached
 * to the given shape or to the figure's first shape. Remove asks for confirmation in a Yes/No
 * warning box and then registers a delete action. Copy registers an add action that places the
 * figure's well point in the application's current stage. Remove and copy do nothing unless the
 * figure's model object is a WellPoint.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using Shape = System.Windows.Shapes.Shape;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.ContextMenu;

public class WellPointContextMenu
{

    public WellPointContextMenu(WellPointFigure figure)
        : this(figure, null)
    { }

    public WellPointContextMenu(WellPointFigure figure, Shape shape)
    {
        Figure = figure;

        MenuItem menuItemAddDetailsFigure = new MenuItem
        {
            Command = AddDetailsCommand,
            Header = GlobalRes.AddDetailsCommand
        };

        MenuItem menuItemRemoveFigure = new MenuItem
        {
            Command = RemoveCommand,
            Header = GlobalRes.RemoveCommand
        };

        MenuItem menuItemCopyFigure = new MenuItem
        {
            Command = CloneCommand,
            Header = GlobalRes.Copy
        };

        // A new ContextMenu replaces any menu already on the target, and its items appear in the
        // order add details, remove, copy.
        if (shape == null)
        {
            Figure.ShapeList[0].ContextMenu = new System.Windows.Controls.ContextMenu();
            Figure.ShapeList[0].ContextMenu.Items.Add(menuItemAddDetailsFigure);
            Figure.ShapeList[0].ContextMenu.Items.Add(menuItemRemoveFigure);
            Figure.ShapeList[0].ContextMenu.Items.Add(menuItemCopyFigure);
        }
        else
        {
            shape.ContextMenu = new System.Windows.Controls.ContextMenu();
            shape.ContextMenu.Items.Add(menuItemAddDetailsFigure);
            shape.ContextMenu.Items.Add(menuItemRemoveFigure);
            shape.ContextMenu.Items.Add(menuItemCopyFigure);
        }
    }

    ~WellPointContextMenu()
    { }

    public WellPointFigure Figure { get; set; }

    private RelayCommand _removeCommand;
    public RelayCommand RemoveCommand => _removeCommand ?? (_removeCommand = new RelayCommand(ExecuteRemoveCommand));

    private void ExecuteRemoveCommand()
    {
        if (Figure.ModelObject is WellPoint)
        {
            WellPoint wellPoint = (WellPoint)Figure.ModelObject;
            // Only a Yes answer registers the deletion; a No answer leaves the model unchanged.
            if (System.Windows.MessageBox.Show(GlobalRes.MessageBox_DeleteElement,
                    GlobalRes.MessageBox_Warning, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Warning)
                == System.Windows.MessageBoxResult.Yes)
            {
                CommandManager.RegisterActionRequest(new DeleteWellpointAction(wellPoint));
            }
        }
    }

    private RelayCommand _cloneCommand;
    public RelayCommand CloneCommand => _cloneCommand ?? (_cloneCommand = new RelayCommand(ExecuteCloneCommand));

    private void ExecuteCloneCommand()
    {
        if (Figure.ModelObject is WellPoint)
        {
            WellPoint wellPoint = (WellPoint)Figure.ModelObject;
            // The target stage is whichever stage ApplicationService reports as current, not a
            // stage looked up from the well point.
            CommandManager.RegisterActionRequest(new AddWellPointAction(ServiceLocator.ApplicationService.CurrentStage, wellPoint)); 
        }
    }

    private RelayCommand _addDetailsCommand;
    public RelayCommand AddDetailsCommand => _addDetailsCommand ?? (_addDetailsCommand = new RelayCommand(ExecuteAddDetailsCommand));

    private void ExecuteAddDetailsCommand()
    {
        GeopileTO geopile = Figure.ModelObject as GeopileTO;
    }
}
