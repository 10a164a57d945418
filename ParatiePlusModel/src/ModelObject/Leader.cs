/*
 * Models a text annotation with a leading point, a tail point and an optional father object it is
 * attached to. Visibility is kept in two lazily filled fields: IsVisible defaults to a true
 * MyBool, and ShowVisible copies Show.ShowVisible on first read. After deserialization the show
 * flag is reset from Show.ShowVisible, so any stored value is replaced by the current one.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Runtime.Serialization;

namespace ParatiePlusModel.Model.ModelObject
{
    public class Leader : BaseModelObject, IDeserializationCallback
    {
        private MyBool _isVisible;
        private bool? _showVisible;

        public Leader()
        {
            Aspect = LeaderAspectEnum.DEFAULT;
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one does not set Aspect, so Aspect keeps the
        /// enum's default value.
        /// </summary>
        public Leader(int id)
        {
            Id = id;
        }

        public PointXZ LeadingPoint { get; set; }

        public PointXZ TailPoint { get; set; }

        public string Text { get; set; }

        public LeaderAspectEnum Aspect { get; set; }

        public BaseModelObject Father { get; set; }

        public FatherElementOriginEnum AttachmentPointNature { get; set; }

        public MyBool IsVisible
        {
            get
            {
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
                // Only an unset flag is refreshed; a value assigned through the setter, including
                // false, is kept.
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
