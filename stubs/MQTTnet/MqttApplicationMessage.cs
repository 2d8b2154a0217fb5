// Stand-in for the MQTTnet v3 library (only 5.x is served, with another API): the shared message and topic types
// that galrarix.Library.JintExtend and galrarix.Query.ProcessSystem use.
using System;
using MQTTnet.Protocol;

namespace MQTTnet
{
    public class MqttFactory
    {
        public MQTTnet.Server.IMqttServer CreateMqttServer() { return new MQTTnet.Server.MqttServer(); }
        public MQTTnet.Client.IMqttClient CreateMqttClient() { return new MQTTnet.Client.MqttClient(); }
    }

    public class MqttApplicationMessage
    {
        public string Topic { get; set; }
        public byte[] Payload { get; set; }
        public MqttQualityOfServiceLevel QualityOfServiceLevel { get; set; }
        public bool Retain { get; set; }
    }

    public class TopicFilter
    {
        public string Topic { get; set; }
        public MqttQualityOfServiceLevel QualityOfServiceLevel { get; set; }

        /// <summary>MQTT 3.1.1 section 4.7: '+' matches one level, a trailing '#' the rest.</summary>
        internal static bool Matches(string filter, string topic)
        {
            string[] f = filter.Split('/'), t = topic.Split('/');
            for (int i = 0; i < f.Length; i++)
            {
                if (f[i] == "#") return true;
                if (i >= t.Length) return false;
                if (f[i] != "+" && f[i] != t[i]) return false;
            }
            return f.Length == t.Length;
        }
    }

    public class TopicFilterBuilder
    {
        private readonly TopicFilter _filter = new TopicFilter { QualityOfServiceLevel = MqttQualityOfServiceLevel.AtMostOnce };

        public TopicFilterBuilder WithTopic(string topic) { _filter.Topic = topic; return this; }
        public TopicFilter Build()
        {
            if (string.IsNullOrEmpty(_filter.Topic)) throw new ArgumentException("Topic is not set.");
            return _filter;
        }
    }

    public class MqttApplicationMessageReceivedEventArgs : EventArgs
    {
        public MqttApplicationMessageReceivedEventArgs(string clientId, MqttApplicationMessage message)
        {
            ClientId = clientId;
            ApplicationMessage = message;
        }
        public string ClientId { get; }
        public MqttApplicationMessage ApplicationMessage { get; }
    }
}

namespace MQTTnet.Protocol
{
    public enum MqttQualityOfServiceLevel
    {
        AtMostOnce = 0,
        AtLeastOnce = 1,
        ExactlyOnce = 2
    }

    /// <summary>CONNACK return codes of MQTT 3.1.1 section 3.2.2.3.</summary>
    public enum MqttConnectReturnCode
    {
        ConnectionAccepted = 0,
        ConnectionRefusedUnacceptableProtocolVersion = 1,
        ConnectionRefusedIdentifierRejected = 2,
        ConnectionRefusedServerUnavailable = 3,
        ConnectionRefusedBadUsernameOrPassword = 4
    }
}
