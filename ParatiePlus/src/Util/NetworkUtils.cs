/*
 * Checks connectivity by opening a read stream to a fixed web address. Any exception, whatever its
 * cause, yields false, and the call blocks until the request succeeds or fails.
 */
using log4net;
using System.Net;

namespace ParatiePlus.Util
{
    public class NetworkUtils
    {
        static ILog logger = LogManager.GetLogger(typeof(NetworkUtils));
        public static bool IsInternetAvailable()
        {
            try
            {
                using (var client = new WebClient())
                {
                    using (client.OpenRead("http://www.google.com"))
                    {
                        logger.Debug("IsInternetAvailable = true");
                        return true;
                    }
                }
            }
            catch
            {
                logger.Debug("IsInternetAvailable = false");
                return false;
            }
        }
    }
}
