using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Pairs the selected model object with an optional non-model object, for example a list;
    /// GenericObject stays null with the one-argument constructor.
    /// </summary>
    public class CurrentSelection
    {
        public CurrentSelection( BaseModelObject modelObject)
        {
            this.ModelObject = modelObject;
        }

        public CurrentSelection(BaseModelObject modelObject, object genericObject)
        {
            this.ModelObject = modelObject;
            this.GenericObject = genericObject;
        }

        /// <summary>
        /// the modelObject
        /// </summary>
        public BaseModelObject ModelObject { get; set; }

        /// <summary>
        /// the generic list or objects (not a model object)
        /// </summary>
        public object GenericObject { get; set; }
    }
}
