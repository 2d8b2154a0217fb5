// Stand-in for the MQTTnet v3 library: an MQTT 3.1.1 client over TCP, or over a WebSocket (subprotocol "mqtt"),
// with only the members galrarix.Library.JintExtend.IO_MqttClient calls; TLS over TCP when asked for.
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using MQTTnet.Protocol;

namespace MQTTnet.Client
{
    public interface IMqttClientOptions
    {
        string Server { get; }
        int Port { get; }
        string WebSocketUri { get; }
        string ClientId { get; }
        string Username { get; }
        string Password { get; }
        bool CleanSession { get; }
        TimeSpan CommunicationTimeout { get; }
        TimeSpan KeepAlivePeriod { get; }
        MqttApplicationMessage WillMessage { get; }
        MqttClientOptionsBuilderTlsParameters TlsOptions { get; }
    }

    public class MqttClientOptionsBuilderTlsParameters
    {
        public bool UseTls { get; set; }
        public IEnumerable<byte[]> Certificates { get; set; }
    }

    internal class MqttClientOptions : IMqttClientOptions
    {
        public string Server { get; set; }
        public int Port { get; set; } = 1883;
        public string WebSocketUri { get; set; }
        public string ClientId { get; set; } = Guid.NewGuid().ToString("N");
        public string Username { get; set; }
        public string Password { get; set; }
        public bool CleanSession { get; set; } = true;
        public TimeSpan CommunicationTimeout { get; set; } = TimeSpan.FromSeconds(10);
        public TimeSpan KeepAlivePeriod { get; set; } = TimeSpan.FromSeconds(15);
        public MqttApplicationMessage WillMessage { get; set; }
        public MqttClientOptionsBuilderTlsParameters TlsOptions { get; set; } = new MqttClientOptionsBuilderTlsParameters();
    }

    public class MqttClientOptionsBuilder
    {
        private readonly MqttClientOptions _options = new MqttClientOptions();

        public MqttClientOptionsBuilder WithTcpServer(string server, int port) { _options.Server = server; _options.Port = port; _options.WebSocketUri = null; return this; }
        public MqttClientOptionsBuilder WithWebSocketServer(string uri) { _options.WebSocketUri = uri; _options.Server = null; return this; }
        public MqttClientOptionsBuilder WithCleanSession(bool value) { _options.CleanSession = value; return this; }
        public MqttClientOptionsBuilder WithCommunicationTimeout(TimeSpan value) { _options.CommunicationTimeout = value; return this; }
        public MqttClientOptionsBuilder WithClientId(string value) { _options.ClientId = value; return this; }
        public MqttClientOptionsBuilder WithCredentials(string username, string password) { _options.Username = username; _options.Password = password; return this; }
        public MqttClientOptionsBuilder WithWillMessage(MqttApplicationMessage message) { _options.WillMessage = message; return this; }
        public MqttClientOptionsBuilder WithTls() { return WithTls(new MqttClientOptionsBuilderTlsParameters { UseTls = true }); }
        public MqttClientOptionsBuilder WithTls(MqttClientOptionsBuilderTlsParameters parameters) { _options.TlsOptions = parameters; return this; }

        public IMqttClientOptions Build()
        {
            if (_options.Server == null && _options.WebSocketUri == null) throw new InvalidOperationException("No server is set.");
            return _options;
        }
    }
}

namespace MQTTnet.Client
{
    public class MqttClientConnectedEventArgs : EventArgs { }
    public class MqttClientDisconnectedEventArgs : EventArgs
    {
        public Exception Exception { get; set; }
    }

    public interface IMqttClient : IDisposable
    {
        bool IsConnected { get; }
        event EventHandler<MqttClientConnectedEventArgs> Connected;
        event EventHandler<MqttClientDisconnectedEventArgs> Disconnected;
        event EventHandler<MqttApplicationMessageReceivedEventArgs> ApplicationMessageReceived;
        Task ConnectAsync(IMqttClientOptions options);
        Task SubscribeAsync(TopicFilter topicFilter);
        Task PublishAsync(MqttApplicationMessage message);
        Task DisconnectAsync();
    }

    internal class MqttClient : IMqttClient
    {
        private readonly object _writeLock = new object();
        private readonly ConcurrentDictionary<int, TaskCompletionSource<MqttPacket>> _pending = new ConcurrentDictionary<int, TaskCompletionSource<MqttPacket>>();
        private TaskCompletionSource<MqttPacket> _connAck;
        private IMqttClientOptions _options;
        private TcpClient _tcp;
        private ClientWebSocket _webSocket;
        private Stream _stream;
        private Timer _keepAlive;
        private int _nextId;
        private volatile bool _connected;

        public bool IsConnected { get { return _connected; } }
        public event EventHandler<MqttClientConnectedEventArgs> Connected;
        public event EventHandler<MqttClientDisconnectedEventArgs> Disconnected;
        public event EventHandler<MqttApplicationMessageReceivedEventArgs> ApplicationMessageReceived;

        public async Task ConnectAsync(IMqttClientOptions options)
        {
            _options = options;
            if (options.WebSocketUri != null)
            {
                string uri = options.WebSocketUri.Contains("://") ? options.WebSocketUri : (options.TlsOptions.UseTls ? "wss://" : "ws://") + options.WebSocketUri;
                _webSocket = new ClientWebSocket();
                _webSocket.Options.AddSubProtocol("mqtt");
                await WithTimeout(_webSocket.ConnectAsync(new Uri(uri), CancellationToken.None));
                _stream = new WebSocketStream(_webSocket);
            }
            else
            {
                _tcp = new TcpClient();
                await WithTimeout(_tcp.ConnectAsync(options.Server, options.Port));
                _stream = _tcp.GetStream();
                if (options.TlsOptions.UseTls)
                {
                    var certificates = new System.Security.Cryptography.X509Certificates.X509CertificateCollection();
                    foreach (byte[] certificate in options.TlsOptions.Certificates ?? new byte[0][])
                        certificates.Add(new System.Security.Cryptography.X509Certificates.X509Certificate2(certificate));
                    var ssl = new System.Net.Security.SslStream(_stream, false);
                    await WithTimeout(ssl.AuthenticateAsClientAsync(options.Server, certificates, System.Security.Authentication.SslProtocols.Tls12 | System.Security.Authentication.SslProtocols.Tls11 | System.Security.Authentication.SslProtocols.Tls, false));
                    _stream = ssl;
                }
            }

            var body = new MemoryStream();
            MqttPacket.WriteString(body, "MQTT");
            body.WriteByte(4);
            int flags = options.CleanSession ? 0x02 : 0;
            var will = options.WillMessage;
            if (will != null) flags |= 0x04 | ((int)will.QualityOfServiceLevel << 3) | (will.Retain ? 0x20 : 0);
            if (!string.IsNullOrEmpty(options.Username)) flags |= 0x80 | (options.Password != null ? 0x40 : 0);
            body.WriteByte((byte)flags);
            MqttPacket.WriteUInt16(body, (int)options.KeepAlivePeriod.TotalSeconds);
            MqttPacket.WriteString(body, options.ClientId);
            if (will != null)
            {
                MqttPacket.WriteString(body, will.Topic);
                MqttPacket.WriteBinary(body, will.Payload);
            }
            if ((flags & 0x80) != 0) MqttPacket.WriteString(body, options.Username);
            if ((flags & 0x40) != 0) MqttPacket.WriteString(body, options.Password);

            _connAck = new TaskCompletionSource<MqttPacket>();
            new Thread(ReceiveLoop) { IsBackground = true, Name = "MQTT client " + options.ClientId }.Start();
            MqttPacket.Write(_stream, _writeLock, PacketType.Connect, 0, body.ToArray());
            MqttPacket ack = await WithTimeout(_connAck.Task);
            var code = (MqttConnectReturnCode)ack.Body[1];
            if (code != MqttConnectReturnCode.ConnectionAccepted)
            {
                Close();
                // A refused connection throws InvalidOperationException here, where MQTTnet throws
                // its MqttConnectingFailedException carrying the return code.
                throw new InvalidOperationException("Connecting with MQTT server failed (" + code + ").");
            }
            _connected = true;
            var period = options.KeepAlivePeriod;
            // In this stub, a PINGREQ goes out every period whether or not other packets were
            // sent, and the receive loop drops the PINGRESP without anyone awaiting it. MQTTnet
            // instead waits for the PINGRESP and drops the connection when it does not arrive in
            // time.
            _keepAlive = new Timer(_ => Send(PacketType.PingReq, 0, new byte[0]), null, period, period);
            Connected?.Invoke(this, new MqttClientConnectedEventArgs());
        }

        public async Task SubscribeAsync(TopicFilter topicFilter)
        {
            int id = NextId();
            var body = new MemoryStream();
            MqttPacket.WriteUInt16(body, id);
            MqttPacket.WriteString(body, topicFilter.Topic);
            body.WriteByte((byte)topicFilter.QualityOfServiceLevel);
            MqttPacket ack = await Request(id, PacketType.Subscribe, 0x02, body.ToArray());
            if (ack.Body[2] == 0x80) throw new InvalidOperationException("The server refused the subscription to " + topicFilter.Topic + ".");
        }

        public async Task PublishAsync(MqttApplicationMessage message)
        {
            if (!_connected) throw new InvalidOperationException("The MQTT client is not connected.");
            int flags = MqttPacket.PublishFlags(message, message.Retain);
            if (message.QualityOfServiceLevel == MqttQualityOfServiceLevel.AtMostOnce)
            {
                Send(PacketType.Publish, flags, MqttPacket.PublishBody(message, 0));
                return;
            }
            int id = NextId();
            await Request(id, PacketType.Publish, flags, MqttPacket.PublishBody(message, id));
            if (message.QualityOfServiceLevel == MqttQualityOfServiceLevel.ExactlyOnce)
                await Request(id, PacketType.PubRel, 0x02, MqttPacket.IdBody(id));
        }

        public Task DisconnectAsync()
        {
            if (_connected)
            {
                try { Send(PacketType.Disconnect, 0, new byte[0]); } catch { }
            }
            Close();
            return Task.FromResult(0);
        }

        public void Dispose()
        {
            Close();
        }

        private void ReceiveLoop()
        {
            Exception error = null;
            try
            {
                MqttPacket packet;
                while ((packet = MqttPacket.Read(_stream)) != null)
                {
                    switch (packet.Type)
                    {
                        case PacketType.ConnAck:
                            _connAck.TrySetResult(packet);
                            break;
                        case PacketType.Publish:
                            int id;
                            var message = packet.ReadPublish(out id);
                            if (message.QualityOfServiceLevel == MqttQualityOfServiceLevel.AtLeastOnce) Send(PacketType.PubAck, 0, MqttPacket.IdBody(id));
                            else if (message.QualityOfServiceLevel == MqttQualityOfServiceLevel.ExactlyOnce) Send(PacketType.PubRec, 0, MqttPacket.IdBody(id));
                            ApplicationMessageReceived?.Invoke(this, new MqttApplicationMessageReceivedEventArgs(_options.ClientId, message));
                            break;
                        case PacketType.PubRel:
                            Send(PacketType.PubComp, 0, MqttPacket.IdBody(packet.ReadUInt16()));
                            break;
                        case PacketType.PubAck:
                        case PacketType.PubRec:
                        case PacketType.PubComp:
                        case PacketType.SubAck:
                        case PacketType.UnsubAck:
                            TaskCompletionSource<MqttPacket> waiter;
                            if (_pending.TryRemove(packet.ReadUInt16(), out waiter)) waiter.TrySetResult(packet);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                error = ex;
            }
            _connAck?.TrySetException(error ?? new IOException("The MQTT server closed the connection."));
            bool wasConnected = _connected;
            Close();
            if (wasConnected) Disconnected?.Invoke(this, new MqttClientDisconnectedEventArgs { Exception = error });
        }

        private async Task<MqttPacket> Request(int id, PacketType type, int flags, byte[] body)
        {
            var waiter = new TaskCompletionSource<MqttPacket>();
            _pending[id] = waiter;
            Send(type, flags, body);
            try
            {
                return await WithTimeout(waiter.Task);
            }
            finally
            {
                _pending.TryRemove(id, out waiter);
            }
        }

        private void Send(PacketType type, int flags, byte[] body)
        {
            var stream = _stream;
            if (stream == null) throw new InvalidOperationException("The MQTT client is not connected.");
            MqttPacket.Write(stream, _writeLock, type, flags, body);
        }

        private int NextId()
        {
            return Interlocked.Increment(ref _nextId) % 65535 + 1;
        }

        private async Task WithTimeout(Task task)
        {
            // An expired wait throws TimeoutException here, where MQTTnet throws its
            // MqttCommunicationTimedOutException.
            if (await Task.WhenAny(task, Task.Delay(_options.CommunicationTimeout)) != task) throw new TimeoutException("The MQTT operation timed out.");
            await task;
        }

        private async Task<T> WithTimeout<T>(Task<T> task)
        {
            await WithTimeout((Task)task);
            return task.Result;
        }

        private void Close()
        {
            _connected = false;
            _keepAlive?.Dispose();
            _keepAlive = null;
            try { _tcp?.Close(); } catch { }
            try { _webSocket?.Abort(); } catch { }
            _stream = null;
            foreach (var waiter in _pending.Values) waiter.TrySetException(new IOException("The MQTT connection was closed."));
        }
    }

    /// <summary>Binary WebSocket messages seen as one byte stream, as MQTT over WebSocket sends packets.</summary>
    internal class WebSocketStream : Stream
    {
        private readonly ClientWebSocket _socket;

        public WebSocketStream(ClientWebSocket socket) { _socket = socket; }

        public override int Read(byte[] buffer, int offset, int count)
        {
            var result = _socket.ReceiveAsync(new ArraySegment<byte>(buffer, offset, count), CancellationToken.None).Result;
            return result.MessageType == WebSocketMessageType.Close ? 0 : result.Count;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            _socket.SendAsync(new ArraySegment<byte>(buffer, offset, count), WebSocketMessageType.Binary, true, CancellationToken.None).Wait();
        }

        public override bool CanRead { get { return true; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
    }
}
