using System;

namespace Contract
{
    /// <summary>
    /// Holds the COM identities shared by the class and its interface. ServerClassGuid is parsed
    /// from ServerClass, so the two always stay equal.
    /// </summary>
    internal sealed class Constants
    {
        /// <summary>
        ///  class GUID.
        /// </summary>
        public readonly static Guid ServerClassGuid = Guid.Parse(ServerClass);

        /// <summary>
        ///  class GUID in string form.
        /// </summary>
        public const string ServerClass = "13D5019F-5DCB-4600-840A-1338098741BF";

        /// <summary>
        ///  interface GUID in string form.
        /// </summary>
        public const string ServerInterface = "7CD39767-AC1A-40FC-809F-466DA81D6D24";

        /// <summary>
        /// name of the exported TLB.
        /// </summary>
        public const string TypeLibraryName = "Server.Contract.tlb";
    }
}
