/*
 * Tab entry pairing an id and name with a StageView; only Name raises change notification, so
 * later Id or StageView changes don't refresh bindings.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ParatiePlus.Drawing.View;

namespace ParatiePlus.UI.Component.View
{
    public class StageTab : ObservableObject
    {
        private int _id;

        public int Id { get => _id; set => _id = value; }

        private string _name;

        public string Name { get => _name; set => SetProperty(ref _name, value); }

        public StageView StageView { get; set; }

    }

}
