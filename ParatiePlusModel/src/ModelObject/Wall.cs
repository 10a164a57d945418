/*
 * Wall with a placement, an X position, an exit cosine defaulting to 1 and an enabled flag
 * defaulting to true; all three constructors share those defaults by chaining. Display flags
 * default on first read and take Show.ShowVisible again after deserialization.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Runtime.Serialization;

namespace ParatiePlusModel.Model.ModelObject
{
    public class Wall : BaseModelObject, IDeserializationCallback
    {
        private MyBool _isVisible;
        private bool? _showVisible;
        public Wall() : base()
        {
            IsEnabled = true;
            ExitCosine = new PhysicalPure(1);
        }
        public Wall(int id) : this()
        {
            Id = id;
        }

        public Wall(string name) : this()
        {
            // Only the name is set and Id stays 0; since Equals compares Ids, walls built this way
            // all equal each other until they get distinct Ids.
            Name = name;
        }

        public string Name { get; set; }
        public WallPlacementEnum WallPlacement { get; set; }
        public PhysicalLength X { get; set; }
        public PhysicalPure ExitCosine { get; set; }
        public bool IsEnabled { get; set; }

        public MyBool IsVisible
        {
            get
            {
                if (_isVisible is null)
                {
                    // The first read stores a true flag, so the getter never returns null.
                    _isVisible = new MyBool(true);
                }
                return _isVisible;
            }
            set => _isVisible = value;
        }

        public bool? ShowVisible
        {
            get
            {
                if (!_showVisible.HasValue)
                {
                    // An unset value is taken from Show.ShowVisible on first read.
                    _showVisible = Show.ShowVisible;
                }
                return _showVisible;
            }
            set => _showVisible = value;
        }

        public void OnDeserialization(object sender)
        {
            // Runs after deserialization and replaces any restored value with the current
            // Show.ShowVisible.
            _showVisible = Show.ShowVisible;
        }
    }
}
