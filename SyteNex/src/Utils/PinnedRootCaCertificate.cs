using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace SyteNex.Utils
{
    /// <summary>
    /// Questa classe crea il "comportamento"/metodo per poter effettuare il check validity del certificato SSL presentato dal server
    /// </summary>
    internal class PinnedRootCaCertificate
    {
        private readonly string[] _rootCaPublicKeys;
        public PinnedRootCaCertificate(string[] rootCaPublicKeys)
        {
            _rootCaPublicKeys = rootCaPublicKeys;
        }

        /// <summary>
        /// Accepts the certificate only when the platform found no policy error at all and the chain's root public key is one of the pinned keys.
        /// </summary>
        public bool Valid(object sender, X509Certificate? certificate, X509Chain? chain, SslPolicyErrors sslpolicyerrors)
        {
            if (sslpolicyerrors != SslPolicyErrors.None || chain == null)
                return false;
            try
            {
                // The pinned keys are Base64, as RemoteConstants.PinnedCaKeys holds them.
                var rootKey = Convert.ToBase64String(SelfSignedCertificate(chain).PublicKey.EncodedKeyValue.RawData);
                return _rootCaPublicKeys.Contains(rootKey);
            }
            catch (Exception)
            {
                return false;
            }
        }

        //Prendo il self signed certificate se presente nel chain. Se non c'è lancio un'eccezione, la gestione potrà avvenire successivamente
        private X509Certificate2 SelfSignedCertificate(X509Chain chain)
        {
            // Returns the first chain element whose subject equals its issuer. Throws if none
            // does, so callers must expect an exception.
            foreach (var cert in chain.ChainElements)
            {
             
                if (cert.Certificate.SubjectName.Name == cert.Certificate.IssuerName.Name)
                {
                   
                    return cert.Certificate;
                }
            }

            throw new Exception("Self-signed certificate not found.");
        }
    }
}
