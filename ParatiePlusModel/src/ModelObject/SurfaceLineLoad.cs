/*
 * Line load on the ground surface at position X with two force components and a permanence flag.
 * Its display flags default on first read and are refreshed from Show.ShowVisible after
 * deserialization.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Runtime.Serialization;

namespace ParatiePlusModel.Model.ModelObject
{
    public class SurfaceLineLoad : BaseModelObject, IDeserializationCallback
    {
        private MyBool _isVisible;
        private bool? _showVisible;
        public SurfaceLineLoad()
        {
        }

        public SurfaceLineLoad(int id) : this()
        {
            Id = id;
        }

        public string Name { get; set; }
        public PhysicalLength X { get; set; }
        public PhysicalForce Px { get; set; }
        public PhysicalForce Py { get; set; }
        public bool IsLoadPermanent { get; set; }

        public MyBool IsVisible
        {
            get
            {
                // The first read stores a true flag, so the getter never returns null.
                if (_isVisible is null)
                {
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
                // An unset value is taken from Show.ShowVisible on first read.
                if (!_showVisible.HasValue)
                {
                    _showVisible = Show.ShowVisible;
                }
                return _showVisible;
            }
            set => _showVisible = value;
        }

        public void OnDeserialization(object sender)
        {
            // Runs after deserialization and overwrites any restored value with the current
            // Show.ShowVisible.
            _showVisible = Show.ShowVisible;
        }


        public override string ToString()
        {
            // Shows the full type name after the name, e.g. "[SurfaceLineLoad - Name:L1
            // obj:ParatiePlusModel.Model.ModelObject.SurfaceLineLoad]".
            return "[SurfaceLineLoad - Name:" + Name + " obj:" + base.ToString() + "]";
        }
    }
}
