/*
 * Exposes MQTT client operations to script code, keeping each client as an
 * IO_MqttClientInstanceItem in the context's instance list and giving the script a string handle
 * for it. Create stores the broker, the topic and an option builder, OptionsWillMessage adds to
 * that builder, and Open builds the options, attaches event handlers once per instance and starts
 * a background connect. The connect, disconnect and message events subscribe to the stored topic
 * and pass events on to the script callbacks set through OnOpen, OnClose, OnError, OnMessage and
 * OnBinary. Most failures come back as null or false and as the deadWood and connectionError
 * flags, not as exceptions.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Remoting.Contexts;
using Jint.Native;
using MQTTnet;
using System.Threading.Tasks;
using MQTTnet.Client;
using Jint.Native.Function;
using MQTTnet.Protocol;

namespace galrarix.Library.JintExtend {
    public class IO_MqttClient {

        /// <summary>
        /// Shared script context; it holds the instance list that handles are looked up in and
        /// supplies the Aborted check that the main entry points run first.
        /// </summary>
        Sys_Context context;

        /// <summary>
        /// Marks instances whose client events already have handlers, so a second Open on the same
        /// handle does not attach them twice and fire each callback twice. Being a
        /// ConditionalWeakTable, its entries do not keep an instance alive.
        /// </summary>
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<IO_MqttClientInstanceItem, object> handlersAttached = new System.Runtime.CompilerServices.ConditionalWeakTable<IO_MqttClientInstanceItem, object>();

        public IO_MqttClient(Sys_Context context) {
            this.context = context;
        }

        /// <summary>
        /// Dereferences the context's list directly, so at least one Create must have run in this
        /// context first, because Create is where the list is made.
        /// </summary>
        public IO_MqttClientInstanceItem HandleGet(string handle) {
            return this.context.instances.mqttClient.HandleGet(handle);
        }

        /// <summary>
        /// The shorter overloads fill in defaults: no client id, no credentials, no timeout, clean
        /// session on, TLS off and no certificate.
        /// </summary>
        public string Create(string address, string topic){
            return this.Create(address, topic, null, null, null, 0);
        }

        public string Create(string address, string topic, string clientId) {
            return this.Create(address, topic, clientId, null, null, 0);
        }

        public string Create(string address, string topic, string clientId, string userName, string password) {
            return this.Create(address, topic, clientId, userName, password, 0, true, false, null);
        }

        public string Create(string address, string topic, string clientId, string userName, string password, int timeoutMillisec) {
            return this.Create(address, topic, clientId, userName, password, timeoutMillisec, true, false, null);
        }

        public string Create(string address, string topic, string clientId, string userName, string password, int timeoutMillisec, bool cleanSession) {
            return this.Create(address, topic, clientId, userName, password, timeoutMillisec, cleanSession, false, null);
        }

        /// <summary>
        /// Returns a handle string for the new client, or null if the context is aborted. Nothing
        /// connects here; Open does that. useTLS turns on TLS, and certBytes, when given, is passed
        /// as a certificate.
        /// </summary>
        public string Create(string address, string topic, string clientId, string userName, string password, int timeoutMillisec, bool cleanSession, bool useTLS, byte[] certBytes) {

            // An aborted context yields null instead of a handle, so callers must check the result
            // before passing it on.
            if (this.context.Aborted()) {
                return null;
            }

            var factory = new MqttFactory();
            var mqttClient = factory.CreateMqttClient();
            var builderOptions = new MqttClientOptionsBuilder();
            // Addresses containing "/tcp" go to a plain TCP server; anything else is handed whole
            // to WithWebSocketServer. For TCP, MidZ is given offset 0 and the index of the first
            // '/' to cut out the host part.
            if (address.Contains("/tcp")) {
                var address2 = galrarix.Library.Strings.MidZ(address, 0, address.IndexOf("/")).Trim();
                // Port 1883 is used when the host part has no colon; otherwise up to seven
                // characters after the colon are read with Data.ValInt, and the host is cut back
                // to the text before the colon.
                int port = 1883;
                if (address2.Contains(":")) {
                    port = Data.ValInt(galrarix.Library.Strings.MidZ(address2, address2.IndexOf(":") + 1, 7));
                    address2 = galrarix.Library.Strings.MidZ(address2, 0, address2.IndexOf(":")).Trim();
                }
                builderOptions.WithTcpServer(address2, port);
            } else {
                builderOptions.WithWebSocketServer(address);
            }
            builderOptions.WithCleanSession(cleanSession);
            // With a certificate given, TLS parameters carry it as the only entry in the
            // certificate list; an empty array counts as no certificate.
            if (useTLS) {
                if (certBytes != null && certBytes.Length > 0) {
                    builderOptions.WithTls(new MqttClientOptionsBuilderTlsParameters() { UseTls = true, Certificates = new List<byte[]> { certBytes } });
                } else {
                    builderOptions.WithTls();
                }
            }

            // Zero or a negative value leaves the library's default timeout. The value is in
            // milliseconds, so 5000 gives a five second TimeSpan.
            if (timeoutMillisec > 0) {
                builderOptions.WithCommunicationTimeout(new TimeSpan(0, 0, 0, 0, timeoutMillisec));
            }
            // An empty or null client id is not set, so the library's own id is used; credentials
            // are sent only when the user name is non-empty, and the password may then be null.
            if (clientId != null && clientId.Length > 0) {
                builderOptions.WithClientId(clientId);
            }
            if (userName != null && userName.Length > 0) {
                builderOptions.WithCredentials(userName, password);
            }

            // The builder is stored instead of built options, so OptionsWillMessage can still
            // change it until Open builds it.
            IO_MqttClientInstanceItem instance = new IO_MqttClientInstanceItem(factory, mqttClient, builderOptions, topic);

            // The list is created on the first Create in the context.
            if (this.context.instances.mqttClient == null) {
                this.context.instances.mqttClient = new IO_MqttClientInstanceList();
            }

            return this.context.instances.mqttClient.Add(instance);
        }

        public bool OptionsWillMessage(string handle, string topic, string message) {
            return this.OptionsWillMessage(handle, topic, message, 0, false);
        }

        public bool OptionsWillMessage(string handle, string topic, string message, int qos) {
            return this.OptionsWillMessage(handle, topic, message, qos, false);
        }

        /// <summary>
        /// A null message stays a null payload instead of being encoded.
        /// </summary>
        public bool OptionsWillMessage(string handle, string topic, string message, int qos, bool retain) {
            byte[] message2 = null;
            if (message != null) {
                message2 = Encoding.UTF8.GetBytes(message);
            }
            return this.OptionsWillMessage(handle, topic, message2, qos, retain);
        }

        public bool OptionsWillMessage(string handle, string topic, byte[] messageBytes) {
            return this.OptionsWillMessage(handle, topic, messageBytes, 0, false);
        }

        public bool OptionsWillMessage(string handle, string topic, byte[] messageBytes, int qos) {
            return this.OptionsWillMessage(handle, topic, messageBytes, qos, false);
        }

        public bool OptionsWillMessage(string handle, string topic, byte[] messageBytes, int qos, bool retain) {

            if (this.context.Aborted()) {
                return false;
            }
            if (handle == null || handle.Trim().Length == 0) {
                return false;
            }
            var instance = this.HandleGet(handle);
            if (instance == null) {
                return false;
            }
            // A client whose background connect failed is marked dead, and it is not reconfigured.
            if (instance.deadWood) {
                return false;
            }
            // Without the longer overloads the will message goes out at QoS 0 and is not retained.
            var message = new MQTTnet.MqttApplicationMessage() {
                Topic = topic,
                Payload = messageBytes,
                Retain = retain,
                QualityOfServiceLevel = this.QosGet(qos)
            };
            instance.builderOptions.WithWillMessage(message);

            return true;
        }

        public bool Open(string handle) {
            return this.Open(handle, 0);
        }

        public bool Open(string handle, int waitForConnectTimeOutMillSec) {

            if (this.context.Aborted()) {
                return false;
            }
            if (handle == null || handle.Trim().Length == 0) {
                return false;
            }
            var instance = this.HandleGet(handle);
            if (instance == null) {
                return false;
            }
            if (instance.deadWood) {
                return false;
            }
            // The options are built at open time, so a will message must be set before Open to
            // take effect. The handlers below are added only on the first Open call for a handle.
            instance.options = instance.builderOptions.Build();
            // Cleared so that an error from an earlier Open does not carry over into this attempt.
            instance.connectionError = false;

            bool attach = false;
            // Locked because the lookup and the Add are two steps, and Add on a key that is
            // already present throws.
            lock (handlersAttached) {
                object marker;
                if (!handlersAttached.TryGetValue(instance, out marker)) {
                    handlersAttached.Add(instance, new object());
                    attach = true;
                }
            }

            if (attach) {
            instance.client.Connected += async (s, e) => {
                try {
                    if (this.context.Aborted()) {
                        return;
                    }
                    // The subscribe runs on every Connected event, so each reconnect subscribes
                    // again to the topic given at Create; onOpen runs only after the subscribe
                    // succeeds.
                    await instance.client.SubscribeAsync(new TopicFilterBuilder().WithTopic(instance.topic).Build());
                    if (instance.onOpen != null) {
                        instance.onOpen(handle);
                    }
                } catch (Exception e2) {
                    if (instance.onError != null) {
                        instance.onError(handle, e2.Message);
                    }
                    // Set after onError, so IsConnectError reports a failed subscribe even while
                    // the client stays connected.
                    instance.connectionError = true;
                }
            };

            // Errors thrown by the script's close callback are swallowed so they cannot escape the
            // event.
            instance.client.Disconnected += async (s, e) => {
                try {
                    if (instance.onClose != null) {
                        instance.onClose(handle);
                    }
                } catch { }
            };

            instance.client.ApplicationMessageReceived += (s, e) => {
                try {
                    if (this.context.Aborted()) {
                        return;
                    }

                    // The level is given to the callbacks as a double; a level outside the three
                    // checked stays at 0.
                    double qos = 0;
                    if (e.ApplicationMessage.QualityOfServiceLevel == MqttQualityOfServiceLevel.AtLeastOnce) {
                        qos = 1;
                    } else if (e.ApplicationMessage.QualityOfServiceLevel == MqttQualityOfServiceLevel.ExactlyOnce) {
                        qos = 2;
                    } else if (e.ApplicationMessage.QualityOfServiceLevel == MqttQualityOfServiceLevel.AtMostOnce) {
                        qos = 0;
                    }

                    if (instance.onMessage != null) {
                        // If decoding fails, for example on a null payload, the text stays empty
                        // and onMessage still runs.
                        string message = "";
                        try {
                            message = System.Text.Encoding.UTF8.GetString(e.ApplicationMessage.Payload);
                        } catch { }
                        instance.onMessage(handle, message, e.ClientId, e.ApplicationMessage.Topic, qos, e.ApplicationMessage.Retain);
                    }
                    // Both callbacks can fire for the same message when both are set.
                    if (instance.onBinary != null) {
                        instance.onBinary(handle, e.ApplicationMessage.Payload, e.ClientId, e.ApplicationMessage.Topic, qos, e.ApplicationMessage.Retain);
                    }

                } catch (Exception e2) {
                    if (instance.onError != null) {
                        instance.onError(handle, e2.Message);
                    }
                }
            };
            }

            // Connect is async void and is not awaited, so Open carries on while the connection is
            // still being made.
            IO_MqttClient.Connect(handle, instance);

            // Polls every 100 ms until connected, dead or out of time. A wait of 1000 ms gives at
            // most ten checks; a wait below 100, such as 50, still gives one check and one 100 ms
            // sleep.
            if (waitForConnectTimeOutMillSec > 0) {
                for (int x = 0; x < waitForConnectTimeOutMillSec; x = x + 100) {

                    // deadWood is set by Connect's catch block, so a failed connect ends the wait
                    // early.
                    if (instance.deadWood) {
                        return false;
                    }
                    if (instance.client.IsConnected) {
                        break;
                    }

                    System.Threading.Thread.Sleep(100);
                }
            }

            // With no wait this reports the state at that moment, which can be false while the
            // connect is still running.
            return instance.client.IsConnected;
        }

        /// <summary>
        /// Any connect exception is caught here: it sets connectionError, calls onError with the
        /// callback's own errors swallowed, then sets deadWood so that later Open, IsConnected and
        /// OptionsWillMessage calls refuse this handle.
        /// </summary>
        public static async void Connect(string handle, IO_MqttClientInstanceItem instance) {
            try {
                instance.connectionError = false;
                await instance.client.ConnectAsync(instance.options);
            } catch (Exception e) {
                instance.connectionError = true;
                try {
                    if (instance.onError != null) {
                        instance.onError(handle, e.Message);
                    }
                } catch { }
                instance.deadWood = true;
            }
        }

        /// <summary>
        /// Closes every client in this context, not a single handle, and ignores any exception.
        /// </summary>
        public void Close() {
            try {
                if (this.context.instances.mqttClient != null) {
                    this.context.instances.mqttClient.CloseAll();
                }
            } catch { }
        }

        /// <summary>
        /// Every failed check answers false, so an unknown or dead handle reads as not connected.
        /// </summary>
        public bool IsConnected(string handle) {

            if (this.context.Aborted()) {
                return false;
            }
            if (handle == null || handle.Trim().Length == 0) {
                return false;
            }
            var instance = this.HandleGet(handle);
            if (instance == null) {
                return false;
            }
            if (instance.deadWood) {
                return false;
            }
            return instance.client.IsConnected;
        }

        /// <summary>
        /// Unlike IsConnected, every failed check here answers true, so an unknown or dead handle
        /// reads as an error; a live handle reports connectionError, which a failed connect or
        /// subscribe sets.
        /// </summary>
        public bool IsConnectError(string handle) {

            if (this.context.Aborted()) {
                return true;
            }
            if (handle == null || handle.Trim().Length == 0) {
                return true;
            }
            var instance = this.HandleGet(handle);
            if (instance == null) {
                return true;
            }
            if (instance.deadWood) {
                return true;
            }
            return instance.connectionError;
        }

        /// <summary>
        /// Defaults are QoS 1, no retain, and an empty topic, which falls back to the topic given
        /// at Create.
        /// </summary>
        public Task SendText(string handle, string message) {
            return this.SendText(handle, message, "", 1, false);
        }

        public Task SendText(string handle, string message, string topic) {
            return this.SendText(handle, message, topic, 1, false);
        }

        public Task SendText(string handle, string message, string topic, int qos) {
            return this.SendText(handle, message, topic, qos, false);
        }

        public Task SendText(string handle, string message, string topic, int qos, bool retain) {

            // Failed checks return a null Task instead of throwing, so a script awaiting the
            // result must test for null; nothing is queued while disconnected.
            if (this.context.Aborted()) {
                return null;
            }
            if (handle == null || handle.Trim().Length == 0) {
                return null;
            }
            var instance = this.HandleGet(handle);
            if (instance == null) {
                return null;
            }
            // There is no deadWood check here; the IsConnected test stands in for it.
            if (!instance.client.IsConnected) {
                return null;
            }
            if (topic == null || topic.Length == 0) {
                topic = instance.topic;
            }

            byte[] messageBytes = null;
            if (message != null) {
                messageBytes = Encoding.UTF8.GetBytes(message);
            }
            var instanceMessage = new MqttApplicationMessage() {
                Payload = messageBytes,
                Topic = topic,
                QualityOfServiceLevel = this.QosGet(qos),
                Retain = retain
            };

            // The publish Task is returned without being awaited, so errors from it surface only
            // to whoever awaits it.
            return instance.client.PublishAsync(instanceMessage);
        }

        /// <summary>
        /// Values other than 0, 1 and 2 fall back to AtLeastOnce; for example, 5 or -1 both give
        /// QoS 1.
        /// </summary>
        public MqttQualityOfServiceLevel QosGet(int qos) {
            var qos2 = MqttQualityOfServiceLevel.AtLeastOnce;
            if (qos == 1) {
                qos2 = MqttQualityOfServiceLevel.AtLeastOnce;
            } else if (qos == 0) {
                qos2 = MqttQualityOfServiceLevel.AtMostOnce;
            } else if (qos == 2) {
                qos2 = MqttQualityOfServiceLevel.ExactlyOnce;
            }
            return qos2;
        }

        /// <summary>
        /// Same defaults as SendText: QoS 1, no retain, and an empty topic meaning the Create
        /// topic.
        /// </summary>
        public Task SendBytes(string handle, byte[] messageBytes) {
            return this.SendBytes(handle, messageBytes, "", 1, false);
        }

        public Task SendBytes(string handle, byte[] messageBytes, string topic) {
            return this.SendBytes(handle, messageBytes, topic, 1, false);
        }

        public Task SendBytes(string handle, byte[] messageBytes, string topic, int qos) {
            return this.SendBytes(handle, messageBytes, topic, qos, false);
        }

        public Task SendBytes(string handle, byte[] messageBytes, string topic, int qos, bool retain) {

            if (this.context.Aborted()) {
                return null;
            }
            if (handle == null || handle.Trim().Length == 0) {
                return null;
            }
            var instance = this.HandleGet(handle);
            if (instance == null) {
                return null;
            }
            if (!instance.client.IsConnected) {
                return null;
            }
            if (topic == null || topic.Length == 0) {
                topic = instance.topic;
            }

            // The byte array is sent as the payload as it is, with no encoding step, and a null
            // array gives a null payload.
            var mqttMessage = new MqttApplicationMessage() {
                Payload = messageBytes,
                Topic = topic,
                QualityOfServiceLevel = this.QosGet(qos),
                Retain = retain
            };
            var task = instance.client.PublishAsync(mqttMessage);

            return task;
        }

        /// <summary>
        /// The handle must name an existing client, because the result is used without a null
        /// check. Callbacks are read from the instance when each event fires, so they can be set
        /// before or after Open.
        /// </summary>
        public void OnOpen(string handle, Func<string, Jint.Native.JsValue> callback) {
            this.HandleGet(handle).onOpen = callback;
        }
        public void OnClose(string handle, Func<string, Jint.Native.JsValue> callback) {
            this.HandleGet(handle).onClose = callback;
        }
        public void OnError(string handle, Func<string, string, Jint.Native.JsValue> callback) {
            this.HandleGet(handle).onError = callback;
        }
        public void OnMessage(string handle, Func<string, string, string, string, double, bool, Jint.Native.JsValue> callback) {
            this.HandleGet(handle).onMessage = callback;
        }
        public void OnBinary(string handle, Func<string, byte[], string, string, double, bool, Jint.Native.JsValue> callback) {
            this.HandleGet(handle).onBinary = callback;
        }

    }
}
