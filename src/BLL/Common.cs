using System.Linq;
using System.Net.NetworkInformation;

namespace BLL
{
    public static class Common
    {
        /// <summary>
        /// Endereço físico da primeira placa de rede ativa desta máquina, no formato XX-XX-XX-XX-XX-XX,
        /// ou "" quando não há nenhuma.
        /// </summary>
        public static string MAC_Address()
        {
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.NetworkInterfaceType == NetworkInterfaceType.Loopback || nic.OperationalStatus != OperationalStatus.Up)
                    continue;
                byte[] mac = nic.GetPhysicalAddress().GetAddressBytes();
                if (mac.Length == 0)
                    continue;
                return string.Join("-", mac.Select(b => b.ToString("X2")));
            }
            return "";
        }
    }
}
