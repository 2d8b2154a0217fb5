// Stand-in for the MQTTnet v3 library: an MQTT 3.1.1 broker over TCP (and TLS with a certificate), with retained
// messages kept through IMqttServerStorage, with only the members galrarix.Library.JintExtend.IO_MqttServer calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using MQTTnet.Protocol;

namespace MQTTnet.Adapter
{
    public class MqttServerAdapterClientAcceptedEventArgs : EventArgs { }
}

namespace MQTTnet.Server
{
    public interface IMqttServerStorage
    {
        Task SaveRetainedMessagesAsync(IList<MqttApplicationMessage> messages);
        Task<IList<MqttApplicationMessage>> LoadRetainedMessagesAsync();
    }

    public class MqttConnectionValidatorContext
    {
        public string ClientId { get; internal set; }
        public string Username { get; internal set; }
        public string Password { get; internal set; }
        public string Endpoint { get; internal set; }
        public MqttConnectReturnCode ReturnCode { get; set; }
    }

    public class MqttApplicationMessageInterceptorContext
    {
        public string ClientId { get; internal set; }
        public MqttApplicationMessage ApplicationMessage { get; set; }
    }

    public class MqttServerTlsEndpointOptions
    {
        public bool IsEnabled { get; internal set; }
        public byte[] Certificate { get; internal set; }
        public IMqttServerCertificateCredentials CertificateCredentials { get; internal set; }
        public int Port { get; internal set; } = 8883;
    }

    public interface IMqttServerCertificateCredentials
    {
        string Password { get; }
    }

    public class MqttServerCertificateCredentials : IMqttServerCertificateCredentials
    {
        public string Password { get; set; }
    }

    public interface IMqttServerOptions
    {
        int DefaultEndpointPort { get; }
        int ConnectionBacklog { get; }
        MqttServerTlsEndpointOptions TlsEndpointOptions { get; }
        IMqttServerStorage Storage { get; }
        Action<MqttConnectionValidatorContext> ConnectionValidator { get; }
        Action<MqttApplicationMessageInterceptorContext> ApplicationMessageInterceptor { get; }
    }

    internal class MqttServerOptions : IMqttServerOptions
    {
        public int DefaultEndpointPort { get; set; } = 1883;
        public int ConnectionBacklog { get; set; } = 10;
        public MqttServerTlsEndpointOptions TlsEndpointOptions { get; } = new MqttServerTlsEndpointOptions();
        public IMqttServerStorage Storage { get; set; }
        public Action<MqttConnectionValidatorContext> ConnectionValidator { get; set; }
        public Action<MqttApplicationMessageInterceptorContext> ApplicationMessageInterceptor { get; set; }
    }

    public class MqttServerOptionsBuilder
    {
        private readonly MqttServerOptions _options = new MqttServerOptions();

        public MqttServerOptionsBuilder WithDefaultEndpointPort(int port) { _options.DefaultEndpointPort = port; return this; }
        public MqttServerOptionsBuilder WithConnectionBacklog(int backlog) { _options.ConnectionBacklog = backlog; return this; }
        public MqttServerOptionsBuilder WithEncryptedEndpoint() { _options.TlsEndpointOptions.IsEnabled = true; return this; }
        public MqttServerOptionsBuilder WithEncryptedEndpointPort(int port) { _options.TlsEndpointOptions.Port = port; return this; }
        public MqttServerOptionsBuilder WithEncryptionCertificate(byte[] certificate, IMqttServerCertificateCredentials credentials = null) { _options.TlsEndpointOptions.Certificate = certificate; _options.TlsEndpointOptions.CertificateCredentials = credentials; return this; }
        public MqttServerOptionsBuilder WithStorage(IMqttServerStorage storage) { _options.Storage = storage; return this; }
        public MqttServerOptionsBuilder WithConnectionValidator(Action<MqttConnectionValidatorContext> validator) { _options.ConnectionValidator = validator; return this; }
        public MqttServerOptionsBuilder WithApplicationMessageInterceptor(Action<MqttApplicationMessageInterceptorContext> interceptor) { _options.ApplicationMessageInterceptor = interceptor; return this; }
        public IMqttServerOptions Build() { return _options; }
    }

    public class MqttServerClientConnectedEventArgs : EventArgs
    {
        public string ClientId { get; internal set; }
    }

    public class MqttServerClientDisconnectedEventArgs : EventArgs
    {
        public string ClientId { get; internal set; }
    }

    public class MqttClientSubscribedTopicEventArgs : EventArgs
    {
        public string ClientId { get; internal set; }
        public TopicFilter TopicFilter { get; internal set; }
    }

    public class MqttClientUnsubscribedTopicEventArgs : EventArgs
    {
        public string ClientId { get; internal set; }
        public string TopicFilter { get; internal set; }
    }

    public interface IMqttServer
    {
        event EventHandler<MqttServerClientConnectedEventArgs> ClientConnected;
        event EventHandler<MqttServerClientDisconnectedEventArgs> ClientDisconnected;
        event EventHandler<MqttClientSubscribedTopicEventArgs> ClientSubscribedTopic;
        event EventHandler<MqttClientUnsubscribedTopicEventArgs> ClientUnsubscribedTopic;
        Task StartAsync(IMqttServerOptions options);
        Task StopAsync();
        Task PublishAsync(MqttApplicationMessage message);
    }

    internal class MqttServer : IMqttServer
    {
        private readonly List<TcpListener> _listeners = new List<TcpListener>();
        private readonly List<Session> _sessions = new List<Session>();
        private readonly List<MqttApplicationMessage> _retained = new List<MqttApplicationMessage>();
        private IMqttServerOptions _options;
        private X509Certificate2 _certificate;

        public event EventHandler<MqttServerClientConnectedEventArgs> ClientConnected;
        public event EventHandler<MqttServerClientDisconnectedEventArgs> ClientDisconnected;
        public event EventHandler<MqttClientSubscribedTopicEventArgs> ClientSubscribedTopic;
        public event EventHandler<MqttClientUnsubscribedTopicEventArgs> ClientUnsubscribedTopic;

        private class Session
        {
            public string ClientId;
            public Stream Stream;
            public TcpClient Tcp;
            public readonly object WriteLock = new object();
            public readonly List<TopicFilter> Subscriptions = new List<TopicFilter>();
            public MqttApplicationMessage Will;
            public int NextId;
        }

        /// <summary>The plain endpoint listens on DefaultEndpointPort, unless TLS is set on that same port.</summary>
        public async Task StartAsync(IMqttServerOptions options)
        {
            if (_listeners.Count > 0) throw new InvalidOperationException("The MQTT server is already started.");
            _options = options;
            if (options.Storage != null)
            {
                var loaded = await options.Storage.LoadRetainedMessagesAsync();
                lock (_retained)
                {
                    _retained.Clear();
                    if (loaded != null) _retained.AddRange(loaded.Where(m => m != null && m.Topic != null));
                }
            }
            var tls = options.TlsEndpointOptions;
            if (tls.IsEnabled)
            {
                _certificate = new X509Certificate2(tls.Certificate, tls.CertificateCredentials?.Password);
                Listen(tls.Port, true);
            }
            if (!tls.IsEnabled || tls.Port != options.DefaultEndpointPort) Listen(options.DefaultEndpointPort, false);
        }

        private void Listen(int port, bool secure)
        {
            var listener = new TcpListener(IPAddress.Any, port);
            listener.Start(_options.ConnectionBacklog);
            lock (_listeners) _listeners.Add(listener);
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient tcp;
                    try { tcp = listener.AcceptTcpClient(); }
                    catch { return; }
                    new Thread(() => Serve(tcp, secure)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true, Name = "MQTT server " + port }.Start();
        }

        public Task StopAsync()
        {
            lock (_listeners)
            {
                foreach (var listener in _listeners) try { listener.Stop(); } catch { }
                _listeners.Clear();
            }
            Session[] sessions;
            lock (_sessions) sessions = _sessions.ToArray();
            foreach (var session in sessions)
            {
                session.Will = null;
                try { session.Tcp.Close(); } catch { }
            }
            return Task.FromResult(0);
        }

        public Task PublishAsync(MqttApplicationMessage message)
        {
            Dispatch(message);
            return Task.FromResult(0);
        }

        private void Serve(TcpClient tcp, bool secure)
        {
            var session = new Session { Tcp = tcp };
            bool connected = false, clean = false;
            try
            {
                Stream stream = tcp.GetStream();
                if (secure)
                {
                    var ssl = new SslStream(stream, false);
                    ssl.AuthenticateAsServer(_certificate, false, SslProtocols.Tls12 | SslProtocols.Tls11 | SslProtocols.Tls, false);
                    stream = ssl;
                }
                session.Stream = stream;
                var connect = MqttPacket.Read(stream);
                if (connect == null || connect.Type != PacketType.Connect) return;
                if (!Connect(session, connect, tcp.Client.RemoteEndPoint)) return;
                connected = true;
                ClientConnected?.Invoke(this, new MqttServerClientConnectedEventArgs { ClientId = session.ClientId });

                MqttPacket packet;
                while ((packet = MqttPacket.Read(stream)) != null)
                {
                    if (packet.Type == PacketType.Disconnect) { clean = true; break; }
                    Handle(session, packet);
                }
            }
            catch
            {
            }
            finally
            {
                try { tcp.Close(); } catch { }
                if (connected)
                {
                    lock (_sessions) _sessions.Remove(session);
                    if (!clean && session.Will != null) Receive(session, session.Will);
                    ClientDisconnected?.Invoke(this, new MqttServerClientDisconnectedEventArgs { ClientId = session.ClientId });
                }
            }
        }

        /// <summary>CONNECT (MQTT 3.1.1 section 3.1): validates, answers CONNACK, and takes over an older session of the same client id.</summary>
        private bool Connect(Session session, MqttPacket connect, EndPoint remote)
        {
            string protocol = connect.ReadString();
            int level = connect.ReadByte();
            int flags = connect.ReadByte();
            int keepAlive = connect.ReadUInt16();
            var context = new MqttConnectionValidatorContext { ClientId = connect.ReadString(), Endpoint = remote?.ToString(), ReturnCode = MqttConnectReturnCode.ConnectionAccepted };
            if ((flags & 0x04) != 0)
            {
                session.Will = new MqttApplicationMessage { Topic = connect.ReadString(), Payload = connect.ReadBinary(), QualityOfServiceLevel = (MqttQualityOfServiceLevel)((flags >> 3) & 3), Retain = (flags & 0x20) != 0 };
            }
            if ((flags & 0x80) != 0) context.Username = connect.ReadString();
            if ((flags & 0x40) != 0) context.Password = connect.ReadString();

            if (protocol != "MQTT" || level != 4) context.ReturnCode = MqttConnectReturnCode.ConnectionRefusedUnacceptableProtocolVersion;
            else if (context.ClientId.Length == 0 && (flags & 0x02) == 0) context.ReturnCode = MqttConnectReturnCode.ConnectionRefusedIdentifierRejected;
            else
            {
                if (context.ClientId.Length == 0) context.ClientId = Guid.NewGuid().ToString("N");
                _options.ConnectionValidator?.Invoke(context);
            }
            session.ClientId = context.ClientId;
            MqttPacket.Write(session.Stream, session.WriteLock, PacketType.ConnAck, 0, new byte[] { 0, (byte)context.ReturnCode });
            if (context.ReturnCode != MqttConnectReturnCode.ConnectionAccepted) return false;

            if (keepAlive > 0) session.Tcp.ReceiveTimeout = keepAlive * 1500;
            Session previous;
            lock (_sessions)
            {
                previous = _sessions.FirstOrDefault(s => s.ClientId == session.ClientId);
                _sessions.Add(session);
            }
            if (previous != null) try { previous.Tcp.Close(); } catch { }
            return true;
        }

        private void Handle(Session session, MqttPacket packet)
        {
            switch (packet.Type)
            {
                case PacketType.Publish:
                    int id;
                    var message = packet.ReadPublish(out id);
                    if (message.QualityOfServiceLevel == MqttQualityOfServiceLevel.AtLeastOnce) MqttPacket.Write(session.Stream, session.WriteLock, PacketType.PubAck, 0, MqttPacket.IdBody(id));
                    else if (message.QualityOfServiceLevel == MqttQualityOfServiceLevel.ExactlyOnce) MqttPacket.Write(session.Stream, session.WriteLock, PacketType.PubRec, 0, MqttPacket.IdBody(id));
                    Receive(session, message);
                    break;
                case PacketType.PubRel:
                    MqttPacket.Write(session.Stream, session.WriteLock, PacketType.PubComp, 0, MqttPacket.IdBody(packet.ReadUInt16()));
                    break;
                case PacketType.PubRec:
                    MqttPacket.Write(session.Stream, session.WriteLock, PacketType.PubRel, 0x02, MqttPacket.IdBody(packet.ReadUInt16()));
                    break;
                case PacketType.Subscribe:
                    Subscribe(session, packet);
                    break;
                case PacketType.Unsubscribe:
                    int unsubscribeId = packet.ReadUInt16();
                    while (packet.More)
                    {
                        string topic = packet.ReadString();
                        lock (session.Subscriptions) session.Subscriptions.RemoveAll(f => f.Topic == topic);
                        ClientUnsubscribedTopic?.Invoke(this, new MqttClientUnsubscribedTopicEventArgs { ClientId = session.ClientId, TopicFilter = topic });
                    }
                    MqttPacket.Write(session.Stream, session.WriteLock, PacketType.UnsubAck, 0, MqttPacket.IdBody(unsubscribeId));
                    break;
                case PacketType.PingReq:
                    MqttPacket.Write(session.Stream, session.WriteLock, PacketType.PingResp, 0, new byte[0]);
                    break;
            }
        }

        private void Subscribe(Session session, MqttPacket packet)
        {
            int id = packet.ReadUInt16();
            var granted = new List<byte>(MqttPacket.IdBody(id));
            var added = new List<TopicFilter>();
            while (packet.More)
            {
                var filter = new TopicFilter { Topic = packet.ReadString(), QualityOfServiceLevel = (MqttQualityOfServiceLevel)Math.Min(packet.ReadByte() & 3, 2) };
                lock (session.Subscriptions)
                {
                    session.Subscriptions.RemoveAll(f => f.Topic == filter.Topic);
                    session.Subscriptions.Add(filter);
                }
                granted.Add((byte)filter.QualityOfServiceLevel);
                added.Add(filter);
            }
            MqttPacket.Write(session.Stream, session.WriteLock, PacketType.SubAck, 0, granted.ToArray());
            foreach (var filter in added)
            {
                ClientSubscribedTopic?.Invoke(this, new MqttClientSubscribedTopicEventArgs { ClientId = session.ClientId, TopicFilter = filter });
                MqttApplicationMessage[] retained;
                lock (_retained) retained = _retained.Where(m => TopicFilter.Matches(filter.Topic, m.Topic)).ToArray();
                foreach (var message in retained) Send(session, message, filter.QualityOfServiceLevel, true);
            }
        }

        /// <summary>A message from a client: the interceptor sees it first, then retained storage and the subscribers.</summary>
        private void Receive(Session session, MqttApplicationMessage message)
        {
            var interceptor = _options.ApplicationMessageInterceptor;
            if (interceptor != null)
            {
                var context = new MqttApplicationMessageInterceptorContext { ClientId = session.ClientId, ApplicationMessage = message };
                interceptor(context);
                message = context.ApplicationMessage;
                if (message == null) return;
            }
            Dispatch(message);
        }

        private void Dispatch(MqttApplicationMessage message)
        {
            if (message.Retain)
            {
                List<MqttApplicationMessage> snapshot;
                lock (_retained)
                {
                    _retained.RemoveAll(m => m.Topic == message.Topic);
                    if (message.Payload != null && message.Payload.Length > 0) _retained.Add(message);
                    snapshot = _retained.ToList();
                }
                _options?.Storage?.SaveRetainedMessagesAsync(snapshot);
            }
            Session[] sessions;
            lock (_sessions) sessions = _sessions.ToArray();
            foreach (var session in sessions)
            {
                TopicFilter[] matching;
                lock (session.Subscriptions) matching = session.Subscriptions.Where(f => TopicFilter.Matches(f.Topic, message.Topic)).ToArray();
                if (matching.Length == 0) continue;
                var qos = (MqttQualityOfServiceLevel)Math.Min((int)message.QualityOfServiceLevel, matching.Max(f => (int)f.QualityOfServiceLevel));
                Send(session, message, qos, false);
            }
        }

        private void Send(Session session, MqttApplicationMessage message, MqttQualityOfServiceLevel qos, bool retain)
        {
            var outgoing = new MqttApplicationMessage { Topic = message.Topic, Payload = message.Payload, QualityOfServiceLevel = qos, Retain = retain };
            int id = Interlocked.Increment(ref session.NextId) % 65535 + 1;
            try
            {
                MqttPacket.Write(session.Stream, session.WriteLock, PacketType.Publish, MqttPacket.PublishFlags(outgoing, retain), MqttPacket.PublishBody(outgoing, id));
            }
            catch
            {
                try { session.Tcp.Close(); } catch { }
            }
        }
    }
}
