/*
 * Holds only a system message type, set through the constructor or the property; the parameterless
 * constructor leaves the enum's default value.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ParatiePlus.TransferObject
{
    public class SystemMessageTO
    {
        #region Constructors

        public SystemMessageTO()
        {
        }

        public SystemMessageTO(SystemMessageEnum type)
        {
            SystemMessageType = type;
        }

        #endregion Constructors

        #region Instance Properties

        public SystemMessageEnum SystemMessageType { get; set; }

        #endregion Instance Properties
    }
}
