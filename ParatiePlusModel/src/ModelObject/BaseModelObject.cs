/*
 * Root of the model objects: an integer Id drives equality and hashing, and two display flags fill
 * in defaults when first read. Id and both backing fields are data contract members, and
 * IsReference keeps an object shared by several owners as one referenced instance in the
 * serialized graph.
 */
using System;
using System.Xml.Serialization;
using log4net;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Runtime.Serialization;

namespace ParatiePlusModel.Model.ModelObject
{
    [DataContract(IsReference = true)]
    public abstract class BaseModelObject
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(BaseModelObject));

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        private MyBool _isVisible;

        public MyBool IsVisible
        {
            get
            {
                // Lazy default: a flag that is missing, including one absent from deserialized
                // data where no constructor ran, becomes a true MyBool on first read.
                if (_isVisible == null)
                {
                    _isVisible = new MyBool(true);
                }
                return _isVisible;
            }
            set => _isVisible = value;
        }

        [DataMember]
        private bool? _showVisible;
        public bool? ShowVisible
        {
            get
            {
                // Here an unset value defaults to false, whereas the subclasses with their own
                // ShowVisible use Show.ShowVisible.
                if (!_showVisible.HasValue)
                {
                    _showVisible = false;
                }
                return _showVisible;
            }
            set => _showVisible = value;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            // Any two model objects with the same Id are equal whatever their type or other
            // values; for example a Wall and a Rebar both with Id 3 compare equal. Otherwise it
            // falls back to reference equality.
            if (obj is BaseModelObject && Id == (obj as BaseModelObject).Id)
                return true;

            return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            // Equal objects hash alike because both rest on Id; changing Id while the object is
            // held in a hash set or dictionary key leaves it in the wrong bucket.
            return this.Id;
        }

        public static bool ignoreVisibility = false;
    }
}
