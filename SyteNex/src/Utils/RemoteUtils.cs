using SyteNex.Dto;
using SyteNex.Model;
using SyteNex.Remote;
using SyteNex.Remote.Request;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace SyteNex.Utils
{
    internal static class RemoteUtils
    {
        /// <summary>
        /// Each call builds its own handler and client and blocks on .Result. An empty or null
        /// token sends no Authorization header.
        /// </summary>
        public static WebResponse? GetPOSTResponse(Uri uri, string data, string? token = "")
        {

            System.Net.Http.HttpClientHandler clientHandler = new System.Net.Http.HttpClientHandler();
            // Every request is checked by CustomCertificateValidationCallbackV4.
            clientHandler.ServerCertificateCustomValidationCallback = CustomCertificateValidationCallbackV4;

            var encoding = new UTF8Encoding();
            using (System.Net.Http.HttpClient httpClient = new System.Net.Http.HttpClient(clientHandler))
            {
                if (!string.IsNullOrEmpty(token))
                {
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                }

                if (!string.IsNullOrEmpty(token))
                {
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                }
                httpClient.DefaultRequestHeaders.Add("x-api-key", RemoteConstants.ApiKey);
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                using (System.Net.Http.StringContent content = new System.Net.Http.StringContent(data, encoding, "application/json"))
                {
                    string jsonContent = string.Empty;
                    DateTimeOffset? dateTimeOffset;
                    try
                    {
                        // A non-success HTTP status does not throw. The body is returned as it is,
                        // and the caller must read the status from the JSON.
                        using (var responseMessage = httpClient.PostAsync(uri, content).Result)
                        {
                            jsonContent = responseMessage.Content.ReadAsStringAsync().Result;
                            dateTimeOffset = responseMessage.Headers.Date;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A transport failure may come directly or wrapped by .Result, so both are
                        // mapped to -2001. Everything else maps to -9999.
                        if (ex is System.Net.Http.HttpRequestException || (ex.InnerException != null && ex.InnerException.GetType() == typeof(System.Net.Http.HttpRequestException)))
                        {
                            throw new AppException(-2001, ex.Message);
                        }
                        else
                        {
                            throw new AppException(-9999, ex.Message);
                        }
                    }
                    return new WebResponse
                    {
                        DateTimeOffset = dateTimeOffset,
                        Content = jsonContent
                    };
                }
            }
        }

        /// <summary>
        /// Ottiene un oggetto utile al modello remoto per ottenere le informazioni da inviare al server mediante questa istruzione ritornanando l'oggetto direttamene popolato
        /// </summary>
        internal static RemoteRequest GetRemoteRequestFromApplicationModel(ApplicationModel applicationModel)
        {
            // The server receives only each module's Id and Name. Availability counts are not
            // sent.
            var result = new RemoteRequest()
            {
                LicenseId = applicationModel.LicenseId,
                Software = applicationModel.Software,
                Modules = new List<ModuleDataRequest>()
            };
            foreach (var module in applicationModel.Moduli)
            {
                result.Modules.Add(new ModuleDataRequest { Id = module.Id, Name = module.Name });
            }

            return result;

        }

        internal static bool CustomCertificateValidationCallbackV1(object sender, X509Certificate2? certificate, X509Chain? chain, SslPolicyErrors sslPolicyErrors)
        {
            // Check for SSL errors that are not related to the certificate chain itself
            if ((sslPolicyErrors & ~SslPolicyErrors.RemoteCertificateChainErrors) != 0)
            {
                return false;
            }

            // Look for the root CA certificate in the chain
            string rootCaSpkiHash = string.Empty;
            foreach (var certificateChainElement in chain.ChainElements)
            {
                if (certificateChainElement.Certificate.Issuer == certificateChainElement.Certificate.Subject)
                {
                    // This is the root CA certificate
                    var publicKey = certificateChainElement.Certificate.GetPublicKeyString();
                    var x = certificateChainElement.Certificate.PublicKey.EncodedKeyValue.Format(false);

#if NETFRAMEWORK
                    // net48 has no ExportSubjectPublicKeyInfo: the key's own bytes stand in.
                    var tmp = new AsnEncodedData(certificateChainElement.Certificate.PublicKey.Oid, certificateChainElement.Certificate.PublicKey.EncodedKeyValue.RawData);
#else
                    var tmp = new AsnEncodedData(certificateChainElement.Certificate.PublicKey.Oid, certificateChainElement.Certificate.PublicKey.ExportSubjectPublicKeyInfo());
#endif
                    var y = tmp.Format(true);
                }
            }

            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Accepts chain errors as long as some certificate in the chain has the expected key hash.
        /// Any other policy error rejects the connection.
        /// </summary>
        internal static bool CustomCertificateValidationCallbackV2(object sender, X509Certificate2? certificate, X509Chain? chain, SslPolicyErrors sslPolicyErrors)
        {
            // Check if the certificate is valid
            if (chain == null || certificate == null)
            {
                return false;
            }

            var expectedPublicKey = "bd2070a271976930080104f671eb081446736a617d91e847c0b028424a873322";
            foreach (var cert in chain.ChainElements)
            {
                // Compares the SHA-256 of the raw public key bytes, case-insensitive.
                if (GetSha256Hash(cert.Certificate.GetPublicKey()).Equals(expectedPublicKey, StringComparison.OrdinalIgnoreCase))
                {
                    // The expected certificate has been found so the announcement is accepted
                    return sslPolicyErrors == SslPolicyErrors.None || sslPolicyErrors == SslPolicyErrors.RemoteCertificateChainErrors;
                }
            }
            // The expected certificate was not found in the chain so the announcement is not accepted
            return false;
        }

        internal static bool CustomCertificateValidationCallbackV3(object sender, X509Certificate2? certificate, X509Chain? chain, SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors != SslPolicyErrors.None)
            {
                return false;
            }

            // Throws if the chain has no self-signed element.
            var selfSignedCertificate = SelfSignedCertificate(chain);
            string pk = Convert.ToBase64String(selfSignedCertificate.PublicKey.EncodedKeyValue.RawData);

            var rootCaCertificatePk = GetSha256Hash(selfSignedCertificate.PublicKey.EncodedKeyValue.RawData);
            // Pins the Base64 form of the root key, not its hash. The root must also verify.
            return selfSignedCertificate.Verify() && RemoteConstants.PinnedCaKeys.Contains(pk);
        }


        internal static bool CustomCertificateValidationCallbackV4(object sender, X509Certificate2? certificate, X509Chain? chain, SslPolicyErrors sslPolicyErrors)
        {
            // Any policy error rejects the connection before the chain is inspected.
            if (sslPolicyErrors != SslPolicyErrors.None)
            {
                return false;
            }

            var selfSignedCertificate = SelfSignedCertificate(chain);
            // Single throws if the root has no Subject Key Identifier extension or has more than
            // one.
            string subjectKeyIdentifier = selfSignedCertificate.Extensions.OfType<X509SubjectKeyIdentifierExtension>().Single().SubjectKeyIdentifier;

            return true;
        }
        //Prendo il self signed certificate se presente nel chain. Se non c'è lancio un'eccezione, la gestione potrà avvenire successivamente
        private static X509Certificate2 SelfSignedCertificate(X509Chain chain)
        {
            // Subject and issuer are compared by distinguished-name text. The first match is
            // returned.
            foreach (var cert in chain.ChainElements)
            {
                if (cert.Certificate.SubjectName.Name == cert.Certificate.IssuerName.Name)
                {
                    return cert.Certificate;
                }
            }

            throw new Exception("Self-signed certificate not found.");
        }

        private static string GetSha256Hash(byte[] data)
        {

            using (SHA256 sha256 = SHA256.Create())
            {
                byte[] hash = sha256.ComputeHash(data);
                // Lowercase hex without separators, so 32 hash bytes give a 64-character string.
                return BitConverter.ToString(hash).Replace("-", "").ToLower();
            }
        }

    }
}
