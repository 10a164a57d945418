using System.Runtime.CompilerServices;

namespace ParatiePlusModel.Model.ModelObject
{
    public enum PropertyType
    {
        /// <summary>
        /// A is zero, so it is the default value.
        /// </summary>
        A,              // paratie normativa
        M,              // falde
        R               // geostudio normativa
    }
}
