/*
 * Holds one lazily created ServiceLocator that owns three IRemoteService implementations, each
 * built once when the locator is constructed. The RemoteService property hands out only the
 * network-backed one.
 */
namespace SyteNex.Service
{
    class ServiceLocator
    {
        private static ServiceLocator? instance;
        IRemoteService remoteService = new Impl.RemoteService();
        IRemoteService remoteServiceNoNetwork = new Impl.RemoteServiceNoNetwork();
        IRemoteService remoteServicedDummy = new Impl.RemoteServiceDummy();

        private ServiceLocator()
        {
        }

        public static ServiceLocator Instance
        {

            get
            {
                // The instance is created on the first read of Instance; later reads return that
                // same object. The check takes no lock.
                if (instance == null)
                {
                    instance = new ServiceLocator();
                }
                return instance;
            }
        }

        /// <summary>
        /// Returns the Impl.RemoteService instance, which talks to the server over the network.
        /// </summary>
        public IRemoteService RemoteService { get => remoteService; }
    }
}
