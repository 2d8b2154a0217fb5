// Stand-in for the Fleck WebSocket server library (not served): a WebSocket server over TcpListener with the
// RFC 6455 handshake and framing, optionally under TLS. Only the members galrarix.Library.JintExtend calls.
using System;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace Fleck
{
    public class WebSocketServer : IDisposable
    {
        private readonly Uri _location;
        private TcpListener _listener;
        private Action<IWebSocketConnection> _config;
        private volatile bool _disposed;

        public X509Certificate2 Certificate { get; set; }
        public bool RestartAfterListenError { get; set; }

        /// <summary>location is ws://host:port or wss://host:port; host 0.0.0.0 listens on all addresses.</summary>
        public WebSocketServer(string location)
        {
            _location = new Uri(location);
        }

        public void Start(Action<IWebSocketConnection> config)
        {
            _config = config;
            IPAddress address;
            if (!IPAddress.TryParse(_location.Host, out address))
            {
                address = _location.IsLoopback ? IPAddress.Loopback : IPAddress.Any;
            }
            int port = _location.Port > 0 ? _location.Port : (_location.Scheme == "wss" ? 443 : 80);
            _listener = new TcpListener(address, port);
            _listener.Start();
            new Thread(AcceptLoop) { IsBackground = true, Name = "Fleck accept " + port }.Start();
        }

        private void AcceptLoop()
        {
            while (!_disposed)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch
                {
                    if (_disposed || !RestartAfterListenError) return;
                    try { _listener.Stop(); _listener.Start(); } catch { return; }
                    continue;
                }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            WebSocketConnection connection = null;
            try
            {
                System.IO.Stream stream = client.GetStream();
                if (_location.Scheme == "wss")
                {
                    var ssl = new SslStream(stream, false);
                    ssl.AuthenticateAsServer(Certificate, false, SslProtocols.Tls12 | SslProtocols.Tls11 | SslProtocols.Tls, false);
                    stream = ssl;
                }
                connection = new WebSocketConnection(client, stream);
                _config(connection);
                connection.Run();
            }
            catch (Exception ex)
            {
                if (connection != null) connection.Fail(ex);
                else try { client.Close(); } catch { }
            }
        }

        public void Dispose()
        {
            _disposed = true;
            try { _listener?.Stop(); } catch { }
        }
    }
}
