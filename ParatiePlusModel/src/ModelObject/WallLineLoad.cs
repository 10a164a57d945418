/*
 * Line load acting on a wall at an elevation, with two load components and a moment, flags for a
 * slave-node connection and for live load. Display flags default on first read and are refreshed
 * from Show.ShowVisible after deserialization.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Runtime.Serialization;

namespace ParatiePlusModel.Model.ModelObject
{
    public class WallLineLoad : BaseModelObject, IBaseLoadOnWall, IDeserializationCallback
    {
        private MyBool _isVisible;
        private bool? _showVisible;
        public WallLineLoad()
        {
        }

        public WallLineLoad(int id) : this()
        {
            Id = id;
        }

        public string Name { get; set; }
        public Wall Wall { get; set; }
        public PhysicalLength Elevation { get; set; }
        public PhysicalLoad Px { get; set; }
        public PhysicalLoad Pz { get; set; }
        public PhysicalMomentPerUnit M { get; set; }
        public bool IsConnectedToSlaveNode { get; set; }
        public bool IsLiveLoad { get; set; }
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
            // Runs after deserialization and overwrites any restored value with Show.ShowVisible.
            _showVisible = Show.ShowVisible;
        }

        public override string ToString()
        {
            // Shows the full type name after the name, e.g. "[WallLineLoad - Name:W1
            // obj:ParatiePlusModel.Model.ModelObject.WallLineLoad]"; a null Name prints as empty.
            return "[WallLineLoad - Name:" + Name + " obj:" + base.ToString() + "]";
        }
    }

}
