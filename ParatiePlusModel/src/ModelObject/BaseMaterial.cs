/*
 * Abstract base for materials that adds a name, two text fields and display flags to
 * BaseModelObject, and leaves the elastic modulus and a type label to subclasses. Its own
 * IsVisible and ShowVisible use separate backing fields from the BaseModelObject members of the
 * same name, so which pair runs depends on the static type of the reference.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Runtime.Serialization;

namespace ParatiePlusModel.Model.ModelObject
{
    public abstract class BaseMaterial : BaseModelObject, IDeserializationCallback
    {
        private MyBool _isVisible;
        private bool? _showVisible;
        public string Name { get; set; }

        public string Birthdate { get; set; }
        public string SourceJob { get; set; }

        /// <summary>
        /// Hashing by Id matches BaseModelObject.Equals, which treats objects with the same Id as
        /// equal.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Id;
        }

        public MyBool IsVisible
        {
            get
            {
                // The first read stores a true flag, so the getter never returns null.
                if (_isVisible == null)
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
            // Runs once the object graph is deserialized and replaces any restored value with the
            // current Show.ShowVisible.
            _showVisible = Show.ShowVisible;
        }

        public abstract PhysicalPressure Elastic { get; set; }
        public abstract string MaterialType { get; }
    }
}
