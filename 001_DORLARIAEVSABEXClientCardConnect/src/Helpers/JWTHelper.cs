/*
 * Decodes a JWT into T: finds exactly one certificate by a fixed serial number in the local
 * machine's personal store, verifies the token with its RSA public key through jose-jwt, then
 * deserializes the payload JSON with Newtonsoft.Json.
 */
namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Helpers
{
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using Jose;
    using Newtonsoft.Json;
    using Properties;

    public static class JWTHelper
    {
        private const string serialNumber = "0d5fbfef97f5f901";

        public static T DecodeJWTToken<T>(string token)
        {
            var cert509 = new X509Certificate2();

            var store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            store.Open(OpenFlags.OpenExistingOnly);

            // validOnly false lets expired or untrusted certificates match as well.
            var cert = store.Certificates.Find(X509FindType.FindBySerialNumber, serialNumber, false);

            store.Close();

            if (cert.Count == 1)
            {
                cert509 = cert[0];
            }
            else
            {
                // Zero or several matches both end here; the resource message receives the count
                // and the serial number.
                throw new CryptographicException(
                    string.Format(Properties.Resources.NumberOfCertificates, cert.Count, serialNumber));
            }

            var rsa = cert509.PublicKey.Key as RSACryptoServiceProvider;

            var jsonPayload = JWT.Decode(token, rsa);

            return JsonConvert.DeserializeObject<T>(jsonPayload);
        }
    }
}
