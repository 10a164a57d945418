/*
 * Models a dimension annotation between two points, with a measuring type and a height. Visibility
 * follows the Leader pattern: IsVisible lazily becomes a true MyBool, ShowVisible takes
 * Show.ShowVisible on first read, and OnDeserialization reloads it from Show.ShowVisible,
 * discarding any deserialized value.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Runtime.Serialization;

namespace ParatiePlusModel.Model.ModelObject
{
    public class Measure : BaseModelObject, IDeserializationCallback
    {
        private MyBool _isVisible;
        private bool? _showVisible;

        public Measure()
        {
        }

        public Measure(int id)
        {
            Id = id;
        }

        public MeasuringEnum MeasureType { get; set; }

        public PointXZ FirstPoint { get; set; }

        public PointXZ SecondPoint { get; set; }

        public PhysicalLength Height { get; set; }

        public MyBool IsVisible
        {
            get
            {
                // Assigning null is allowed; the next read replaces it with a new true MyBool.
                if (_isVisible == null)
                    _isVisible = new MyBool(true);
                return _isVisible;
            }
            set { _isVisible = value; }
        }

        public bool? ShowVisible
        {
            get
            {
                if (!_showVisible.HasValue) { _showVisible = Show.ShowVisible; }
                return _showVisible;
            }
            set { _showVisible = value; }
        }

        public void OnDeserialization(object sender)
        {
            _showVisible = Show.ShowVisible;
        }
    }
}
