namespace ParatiePlusModel.Model.ModelObject
{
    public enum SpringTypeEnum
    {
        /// <summary>
        /// A lateral spring is a spring that applies a proportional force on a dimension element
        /// </summary>
        LATERAL,

        /// <summary>
        /// A vertical spring acts in a second way than a lateral spring. The spring stiffness applies a proportional force on a dimension element in relation to the area of influance of an element.
        /// </summary>
        VERTICAL
    }
}
