/*
 * Returns a new Pkcs11Adapter for the given library path on every call; nothing is cached or
 * shared.
 */
namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware
{
    #region

    using Pkcs11;
    using InternalInterfaces;

    #endregion

    public class Pkcs11AdapterFactory : IPkcs11AdapterFactory
    {
        public IPkcs11Adapter Get(string dllPath)
        {
            return new Pkcs11Adapter(dllPath);
        }
    }
}
