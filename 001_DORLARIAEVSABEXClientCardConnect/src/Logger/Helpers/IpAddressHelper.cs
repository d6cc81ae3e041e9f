/*
 * Resolves the local host name and returns the last IPv4 address in the DNS result, or an empty
 * string when there is none.
 */
namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Logger.Helpers
{
    using System.Net;
    using System.Net.Sockets;

    public static class IpAddressHelper
    {
        public static string GetIpAdress()
        {
            string addressIp = string.Empty;

            foreach (var address in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
            {
                if (address.AddressFamily == AddressFamily.InterNetwork)
                {
                    // Later matches overwrite earlier ones.
                    addressIp = address.ToString();
                }
            }

            return addressIp;
        }
    }
}
