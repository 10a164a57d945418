/*
 * Wraps a ModelExplorerItem tree in a matching tree of view-model nodes, each child built
 * recursively with a reference back to its parent. Most properties read straight through to the
 * wrapped item. Setting IsVisible writes to the item, may switch off wall interaction when a wall
 * of the current design section is hidden, and then sends a visibility MODIFY event through the
 * weak-reference messenger. A static flag shared by every instance suppresses that event, so a
 * caller changing many items at once can set it to avoid one event per item.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Event;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace ParatiePlus.Drawing.ViewModel
{
    public class ModelExplorerItemViewModel : ObservableRecipient
    {
        private ObservableCollection<ModelExplorerItemViewModel> _children;
        private ModelExplorerItemViewModel _parent;
        private ModelExplorerItem _item;
        private bool _isExpanded;
        private string _sourceIcon;

        // log per tenere traccia delle informazioni
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ApplicationService));

        public ModelExplorerItemViewModel(ModelExplorerItem item) : this(item, null)
        {
        }

        /// <summary>
        /// The whole subtree is built here at construction, so Children holds view models for the
        /// children the item had at that moment.
        /// </summary>
        private ModelExplorerItemViewModel(ModelExplorerItem item, ModelExplorerItemViewModel parent)
        {
            _item = item;
            _parent = parent;

            _children = new ObservableCollection<ModelExplorerItemViewModel>(
                _item.Children
                    .Select(child => new ModelExplorerItemViewModel(child, this))
                    .ToList()
                );

        }

        public ObservableCollection<ModelExplorerItemViewModel> Children
        {
            get { return _children; }
            set { _children = value; }
        }

        public ModelExplorerItemViewModel Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        public ModelExplorerItem Item
        {
            get { return _item; }
            set { _item = value; }
        }

        public string Name
        {
            get { return _item.Name; }
        }

        public bool IsNotUsed
        {
            get { return _item.IsNotUsed; }
        }
        public bool IsSelected
        {
            get { return _item.IsSelected; }
        }

        public bool IsVisible
        {
            get { return _item.IsVisible.Value.Value; }
            set
            {
                // The item is updated before the wall check and the event, so handlers of the
                // event read the new visibility.
                _item.IsVisible.Value = value;
                DisableWallInteractionIfHiddenWall(value);
                // When the shared flag is true, the item and wall-interaction changes still happen
                // and only the event is skipped.
                if (!ShowAllItemsInProgress)
                {
                    UserRequestTO transferObject = new(UserRequestTypeEnum.VISIBILITY);

                    // DEBUG logging
                    logger.Debug("EVENT SND - UserRequestTO (VISIBILITY) - MODIFY");

                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, transferObject));
                }

            }
        }

        public bool ShowVisible
        {
            get { return _item.ShowVisible.Value; }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                SetProperty(ref _isExpanded, value, IsExpanded);
            }
        }

        public string SourceIcon
        {
            get { return _item.SourceIcon; }
        }

        // Shared flag of visibility
        private static bool _ShowAllItemsInProgress = false;
        public static bool ShowAllItemsInProgress
        {
            get { return _ShowAllItemsInProgress; }
            set { _ShowAllItemsInProgress = value; }
        }

        /// <summary>
        /// Matches by name only, against WallElement entries in the section's structural element
        /// list; a null section gives false.
        /// </summary>
        private bool IsCurrentItemWallElement(DesignSection currentDS)
        {
            if (currentDS == null) return false;
            return currentDS.StructuralElementList
                .OfType<WallElement>()
                .Any(w => w.Name == _item.Name);
        }

        /// <summary>
        /// Acts only when hiding: it returns early if the item becomes visible, if there is no
        /// current stage, design section or analysis property, or if wall interaction is already
        /// off. Hiding a wall while interaction is on shows the warning, sets the flag false and
        /// marks the model modified; showing the wall again does not turn it back on.
        /// </summary>
        private void DisableWallInteractionIfHiddenWall(bool newVisibilityValue)
        {
            if (newVisibilityValue) return;
            var stage = ServiceLocator.ApplicationService.CurrentStage;
            // The design section is taken as the current stage's Parent.
            var currentDS = stage?.Parent;
            if (currentDS?.AnalysisProperty == null) return;
            if (!currentDS.AnalysisProperty.EnableWallInteraction) return;
            if (IsCurrentItemWallElement(currentDS))
            {
                MessageBox.Show(AnalysisPropertyRes.EnableWallInteraction_warningMessage4, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                currentDS.AnalysisProperty.EnableWallInteraction = false;
                ServiceLocator.MainModelService.SetModelModified(true);
            }
        }
    }
}
