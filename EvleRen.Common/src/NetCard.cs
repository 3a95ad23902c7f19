using System.Net.NetworkInformation;

namespace EvleRen.Common
{
    /// <summary>
    /// 网卡信息
    /// </summary>
    public class NetCard
    {
        /// <summary>
        /// 取本机第一块已启用且非回环网卡的MAC地址,如"00163E0A1B2C";没有则返回空串
        /// </summary>
        public static string GetLocalMac()
        {
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (adapter.OperationalStatus == OperationalStatus.Up
                    && adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                {
                    return adapter.GetPhysicalAddress().ToString();
                }
            }
            return string.Empty;
        }
    }
}
