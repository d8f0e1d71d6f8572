/*
 * Exposes an online flag and a ConnectionType, whose values combine, separate or lack cellular and
 * Wi-Fi.
 */
namespace Norrilin.Core.Services
{
    public enum ConnectionType
    {
        Cellular_Wifi,
        WiFi,
        Cellular,
        None
    }

    public interface IConnectivityService
    {
        bool IsOnline { get; }
        ConnectionType ConnectionType { get; }
    }
}
