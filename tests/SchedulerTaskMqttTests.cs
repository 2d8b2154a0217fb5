using System;
using System.Collections.Concurrent;
using System.Text;
using System.Threading;
using galrarix.Library.JintExtend;
using galrarix.Types.Scheduler;
using MQTTnet;
using MQTTnet.Client;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>
    /// The scheduler's MQTT actions run through /task's path: the MQTT Server action's broker on a free loopback port,
    /// which serves after its run has returned until the ManagementPool kills the task's entry (as the editor's Abort),
    /// and an MQTT Client action publishing to it.
    /// </summary>
    public partial class SchedulerTaskTests
    {
        static int _mqttPort;

        // As the editor stores it: service code, TCP, port, backlog, timeout, clear history, sign-on by Site Setup users.
        static TaskItem MqttServerTask()
        {
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            _mqttPort = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var task = new TaskItem("Tests", "MqttServer", "MQTT broker");
            var server = Action("S1", TaskActionItem.Type.MqttServer, "Plant", "");
            server.media = "TCP";
            server.other = _mqttPort.ToString();
            server.program = "[UserSignOn][UserSiteSetup]";
            server.parameters.ValueSet("_MqttServerConnectionBacklog", "5");
            server.parameters.ValueSet("_MqttServerCommsTimeout", "5000");
            server.parameters.ValueSet("_MqttServerClearHistory", "True");
            task.actions.items.Add(server);
            return task;
        }

        // Signed on as the task's run-as user (Site Setup), the message sent retained with QoS 1.
        static TaskItem MqttClientTask()
        {
            var task = new TaskItem("Tests", "MqttClient", "MQTT publish");
            var client = Action("C1", TaskActionItem.Type.MqttClient, "127.0.0.1:" + _mqttPort + "/tcp", "21.5");
            client.media = "plant/7/temp";
            client.other = "task-publisher";
            client.program = "[UserSiteSetup][Retain]";
            client.parameters.ValueSet("_MqttClientQos", "1");
            client.parameters.ValueSet("_MqttClientCommsTimeout", "5000");
            task.actions.items.Add(client);
            return task;
        }

        static int _mqttScriptPort;

        // A JavaScript action's own broker, its sign-on by Site Setup users set on the instance the script creates.
        static TaskItem MqttScriptTask()
        {
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            _mqttScriptPort = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var task = new TaskItem("Tests", "MqttScript", "MQTT broker script") { preventDoubleRun = true };
            task.actions.items.Add(Action("J1", TaskActionItem.Type.JavaScript, "", "var mqtt = lib_sys.io.mqtt, h = mqtt.server.Create('Script', 'tcp', "
                + _mqttScriptPort + "); var i = mqtt.server.HandleGet(h); i.userSignOnRequired = true; i.signOnUsingSiteSetup = true; mqtt.server.Open(h);"));
            return task;
        }

        // A subscriber of plant/# on the broker, signed on as the given user; what it receives goes in as topic=message.
        static IMqttClient MqttSubscriber(string user, string password, ConcurrentQueue<string> received, int port = 0)
        {
            var client = new MqttFactory().CreateMqttClient();
            client.ApplicationMessageReceived += (sender, e) => received.Enqueue(e.ApplicationMessage.Topic + "=" + Encoding.UTF8.GetString(e.ApplicationMessage.Payload));
            client.ConnectAsync(new MqttClientOptionsBuilder().WithTcpServer("127.0.0.1", port == 0 ? _mqttPort : port).WithCredentials(user, password).Build()).Wait(5000);
            client.SubscribeAsync(new TopicFilterBuilder().WithTopic("plant/#").Build()).Wait(5000);
            return client;
        }

        [Fact]
        public void DeployedMqttServer_SignsOnSiteSetupUsers_RefusesAWrongPassword()
        {
            Assert.True(Run("Tests.MqttServer", out string error), error);
            try
            {
                var refused = Assert.ThrowsAny<Exception>(() => MqttSubscriber("ana", "wrong-Pass", new ConcurrentQueue<string>()));
                Assert.Contains("BadUsernameOrPassword", refused.ToString());
                Assert.True(MqttSubscriber("ana", "s3cret-Pass", new ConcurrentQueue<string>()).IsConnected);
            }
            finally
            {
                ManagementPool.Kill("Tests.MqttServer", true);
            }
        }

        [Fact]
        public void DeployedScriptBroker_SignsOnSiteSetupUsersThroughTheScheduler_RefusesAWrongPassword()
        {
            Assert.True(Run("Tests.MqttScript", out string error), error);
            try
            {
                var refused = Assert.ThrowsAny<Exception>(() => MqttSubscriber("ana", "wrong-Pass", new ConcurrentQueue<string>(), _mqttScriptPort));
                Assert.Contains("BadUsernameOrPassword", refused.ToString());
                Assert.True(MqttSubscriber("ana", "s3cret-Pass", new ConcurrentQueue<string>(), _mqttScriptPort).IsConnected);
            }
            finally
            {
                ManagementPool.Kill("Tests.MqttScript", true);
            }
        }

        [Fact]
        public void DeployedMqttClient_SendsItsMessageToASubscriberOfTheServerActionsBroker()
        {
            Assert.True(Run("Tests.MqttServer", out string error), error);
            try
            {
                var received = new ConcurrentQueue<string>();
                var subscriber = MqttSubscriber("ana", "s3cret-Pass", received);
                Assert.True(Run("Tests.MqttClient", out error), error);
                for (int i = 0; i < 50 && received.IsEmpty; i++) Thread.Sleep(100);
                Assert.Equal(new[] { "plant/7/temp=21.5" }, received.ToArray());
                subscriber.DisconnectAsync().Wait();
            }
            finally
            {
                ManagementPool.Kill("Tests.MqttServer", true);
            }
        }
    }
}
