/*
 * Creates a PKCS#11 adapter for the library at a given path; the result is disposable.
 */
namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.InternalInterfaces
{
    public interface IPkcs11AdapterFactory
    {
        IPkcs11Adapter Get(string dllPath);
    }
}
