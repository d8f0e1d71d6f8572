/*
 * Tracks whether the device is online and what kind of link it uses, through the Connectivity
 * plugin where it is supported. The constructor reads the first values and subscribes to the
 * plugin's events, which then keep IsOnline and ConnectionType current. Dispose unsubscribes and
 * disposes the plugin instance. Where the plugin is unsupported, the service always reports online
 * over Cellular_Wifi.
 */
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using PluginConnectionType = Plugin.Connectivity.Abstractions.ConnectionType;

namespace Norrilin.Core.Services
{
    public class ConnectivityService : IConnectivityService, IDisposable
    {
        /// <summary>
        /// Stays null when the plugin is unsupported, which is why Dispose checks it.
        /// </summary>
        private IConnectivity _connectivity;
        public ConnectivityService()
        {
            if (CrossConnectivity.IsSupported)
            {
                _connectivity = CrossConnectivity.Current;
                _connectivity.ConnectivityChanged += _connectivity_ConnectivityChanged;
                _connectivity.ConnectivityTypeChanged += _connectivity_ConnectivityTypeChanged;
                IsOnline = _connectivity.IsConnected;
                CheckConnectionType(_connectivity.ConnectionTypes);
            }
            else
            {
                IsOnline = true;
                ConnectionType = ConnectionType.Cellular_Wifi;
            }

        }

        public bool IsOnline { get; private set; }

        public ConnectionType ConnectionType { get; private set; }

        private void _connectivity_ConnectivityTypeChanged(object sender, ConnectivityTypeChangedEventArgs e)
        {
            CheckConnectionType(e.ConnectionTypes);
        }

        /// <summary>
        /// WiFi and Desktop both count as WiFi, and adding Cellular raises that to Cellular_Wifi.
        /// For example, [Cellular, WiFi] gives Cellular_Wifi, [Desktop] gives WiFi and [Cellular]
        /// gives Cellular. An empty or unmatched list leaves the previous value in place.
        /// </summary>
        private void CheckConnectionType(IEnumerable<PluginConnectionType> connections)
        {
            if (connections.Any(c => c == PluginConnectionType.WiFi || c == PluginConnectionType.Desktop))
            {
                ConnectionType = ConnectionType.WiFi;
                if (connections.Any(c => c == PluginConnectionType.Cellular))
                    ConnectionType = ConnectionType.Cellular_Wifi;
            }
            else if (connections.Any(c => c == PluginConnectionType.Cellular))
            {
                ConnectionType = ConnectionType.Cellular;
            }
        }

        private void _connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            IsOnline = e.IsConnected;
        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// disposedValue makes repeated Dispose calls do nothing after the first.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // The handlers are removed before the plugin instance is disposed, so this
                    // service no longer receives its events.
                    if (_connectivity != null)
                    {
                        _connectivity.ConnectivityChanged -= _connectivity_ConnectivityChanged;
                        _connectivity.ConnectivityTypeChanged -= _connectivity_ConnectivityTypeChanged;
                        _connectivity.Dispose();
                    }
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
    }
}
