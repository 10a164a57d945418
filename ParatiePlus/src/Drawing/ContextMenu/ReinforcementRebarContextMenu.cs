/*
 * Builds the right-click menu for a rebar figure that belongs to a wall element, and binds each
 * item to a RelayCommand that is created the first time its property is read. The menu goes on the
 * given shape, or on the figure's first shape when no shape is given. The section type of the wall
 * element decides which rebar items appear. Each command reads the figure's model object as a
 * Rebar and then does one of two things: it registers an action with CommandManager, or it finds
 * the rebar's longitudinal reinforcement and adds details to it.
 */
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.ContextMenu
{
    internal class ReinforcementRebarContextMenu
    {
        /// <summary>
        /// Builds the menu once, at construction. Reading the command properties here is what
        /// creates the commands.
        /// </summary>
        public ReinforcementRebarContextMenu(ReinforcementRebarFigure figure, Shape? shape, BaseWallElement wallElement)
        {
            WallElement = wallElement;
            // A Solid section gets separate left and right rebar items. Any other section type
            // except None gets a single generic rebar item.
            var isCrossSection = wallElement.GetSection().ConcreteSectionType == ConcreteSectionTypeEnum.Solid;

            Figure = figure;

            var addDetailsMenuItem = new MenuItem
            {
                Command = AddDetailsCommand,
                Header = GlobalRes.AddDetailsCommand
            };

            // With a null shape the menu is attached to ShapeList[0], so the figure must already
            // hold at least one shape. Any earlier menu on the target is replaced by a new one.
            if (shape == null)
            {
                Figure.ShapeList[0].ContextMenu = new System.Windows.Controls.ContextMenu();
                // The details item is added only when EnableForVersion(19) returns true. Otherwise
                // the menu begins with the rebar items.
                if (ServiceLocator.ApplicationService.EnableForVersion(19))
                {
                    Figure.ShapeList[0].ContextMenu.Items.Add(addDetailsMenuItem);
                }
            }
            else
            {
                shape.ContextMenu = new System.Windows.Controls.ContextMenu();
                if (ServiceLocator.ApplicationService.EnableForVersion(19))
                {
                    shape.ContextMenu.Items.Add(addDetailsMenuItem);
                }
            }
            // Resulting menus: Solid gives details (if enabled), left, right, shear. Any other
            // type except None gives details, one add-rebar item, shear. None gives details and
            // shear only.
            if (isCrossSection)
            {
                var addLeftRebarMenuItem = new MenuItem
                {
                    Command = AddLeftRebarCommand,
                    Header = ReinforcementRebarFigureRes.AddLeftRebarCommand
                };
                if (shape == null)
                    Figure.ShapeList[0].ContextMenu.Items.Add(addLeftRebarMenuItem);
                else
                    shape.ContextMenu.Items.Add(addLeftRebarMenuItem);
                var addRightRebarMenuItem = new MenuItem
                {
                    Command = AddRightRebarCommand,
                    Header = ReinforcementRebarFigureRes.AddRightRebarCommand
                };
                if (shape == null)
                    Figure.ShapeList[0].ContextMenu.Items.Add(addRightRebarMenuItem);
                else
                    shape.ContextMenu.Items.Add(addRightRebarMenuItem);
            }
            else
            {
                // The single item reuses AddLeftRebarCommand under the generic AddRebar header, so
                // it also registers an AddLeftRebarAction.
                if (wallElement.GetSection().ConcreteSectionType != ConcreteSectionTypeEnum.None)
                {
                    var addLeftRebarMenuItem = new MenuItem
                    {
                        Command = AddLeftRebarCommand,
                        Header = ReinforcementRebarFigureRes.AddRebarCommand
                    };
                    if (shape == null)
                        Figure.ShapeList[0].ContextMenu.Items.Add(addLeftRebarMenuItem);
                    else
                        shape.ContextMenu.Items.Add(addLeftRebarMenuItem);
                }
            }

            // The shear item is added for every section type and always comes last.
            var addShearMenuItem = new MenuItem
            {
                Command = AddShearCommand,
                Header = ReinforcementRebarFigureRes.AddShearCommand
            };

            if (shape == null)
                Figure.ShapeList[0].ContextMenu.Items.Add(addShearMenuItem);
            else
                shape.ContextMenu.Items.Add(addShearMenuItem);
        }

        #region Fields
        /// <summary>
        /// Backing field for the lazily built AddLeftRebarCommand. The other commands keep their
        /// fields next to their properties.
        /// </summary>
        private RelayCommand? _addLeftRebarCommand;
        #endregion

        #region Resource

        /// <summary>
        /// Commands read Figure when they run, not when the menu is built, so setting this later
        /// changes which rebar they act on.
        /// </summary>
        public ReinforcementRebarFigure Figure { get; set; }
        /// <summary>
        /// Only the constructor reads this. The section type is taken from its GetSection() result.
        /// </summary>
        public BaseWallElement WallElement { get; private set; }

        #endregion Resource

        ~ReinforcementRebarContextMenu()
        {

        }

        #region Command

        /// <summary>
        /// Gets the AddLeftRebarCommand.
        /// </summary>
        public RelayCommand AddLeftRebarCommand =>
            _addLeftRebarCommand
            ?? (_addLeftRebarCommand = new RelayCommand(ExecuteAddLeftRebarCommand));

        /// <summary>
        /// Method to invoke when the AddLeftRebarCommand command is executed.
        /// </summary>
        private void ExecuteAddLeftRebarCommand()
        {
            // The action receives the model object cast with as. The null-forgiving operator adds
            // no runtime check.
            CommandManager.RegisterActionRequest(new AddLeftRebarAction((Figure.ModelObject as Rebar)!));
        }

        private RelayCommand? _addRightRebarCommand;

        /// <summary>
        /// Gets the AddRightRebarCommand.
        /// </summary>
        public RelayCommand AddRightRebarCommand =>
            _addRightRebarCommand
            ?? (_addRightRebarCommand = new RelayCommand(ExecuteAddRightRebarCommand));

        /// <summary>
        /// Method to invoke when the AddRightRebarCommand command is executed.
        /// </summary>
        private void ExecuteAddRightRebarCommand()
        {
            // Same as the left command, but registers the right-side action.
            CommandManager.RegisterActionRequest(new AddRightRebarAction((Figure.ModelObject as Rebar)!));
        }

        private RelayCommand? _addShearCommand;

        /// <summary>
        /// Gets the AddShearCommand.
        /// </summary>
        public RelayCommand AddShearCommand =>
            _addShearCommand
            ?? (_addShearCommand = new RelayCommand(ExecuteAddShearCommand));

        /// <summary>
        /// Method to invoke when the AddShearCommand command is executed.
        /// </summary>
        private void ExecuteAddShearCommand()
        {
            // Registered for every section type, matching the shear item that every menu receives.
            CommandManager.RegisterActionRequest(new AddShearReinforcementAction((Figure.ModelObject as Rebar)!));
        }

        private RelayCommand? _addDetailsCommand;

        /// <summary>
        /// Gets the AddDetailsCommand.
        /// </summary>
        public RelayCommand AddDetailsCommand =>
            _addDetailsCommand
            ?? (_addDetailsCommand = new RelayCommand(ExecuteAddDetailsCommand));

        /// <summary>
        /// Method to invoke when the AddDetailsCommand command is executed.
        /// </summary>
        private void ExecuteAddDetailsCommand()
        {
            // Looks up the longitudinal reinforcement that holds this rebar by the rebar's Id.
            // Details are then added to that reinforcement, not to the rebar itself.
            var l = ServiceLocator.MainModelService.GetLongitudinalReinforcementByRebarId((Figure.ModelObject as Rebar)!.Id);
            ServiceLocator.MainModelService.AddReinforcementDetails(l, true);
        }

        #endregion Command
    }
}
