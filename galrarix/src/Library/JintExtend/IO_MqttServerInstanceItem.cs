/*
 * Wraps one MQTT server so that script handlers can receive its events. It holds the factory,
 * server and options builder passed in, plus a random handle that identifies this instance in
 * every handler call. The server is expected to call OnConnectionValidatorCallback for each
 * connecting client and OnApplicationMessageReceivedCallback for each published message. Both
 * callbacks stop early when the shared context reports an abort. Sign-on behaviour is driven by
 * the public flags and credential fields, which must be set before clients connect.
 */
using System;
using Jint;
using Jint.Native;
using galrarix.Library;
using MQTTnet.Protocol;
using System.Text;
using MQTTnet.Server;
using MQTTnet;
using System.Security.Cryptography.X509Certificates;

namespace galrarix.Library.JintExtend
{
    /// <summary>
    /// md.Engine Instance:  mqttServer external service connector object for collecting realtime data from Mqtt Source
    /// </summary>
    public class IO_MqttServerInstanceItem
    {
        /// <summary>
        /// Script handlers that the callbacks invoke, each receiving the instance handle first. A
        /// null value means no handler is set. Within this class only onConnectionValidator,
        /// onError, onMessage and onBinary are ever called.
        /// </summary>
        public Func<string, string, string, string, string, MqttConnectionValidatorContext, JsValue> onConnectionValidator = null;
        public Func<string, string, string, JsValue> onClientUnsubscribedTopic = null;
        public Func<string, string, string, double, JsValue> onClientSubscribedTopic = null;
        public Func<string, string, JsValue> onClientConnected = null;
        public Func<string, string, JsValue> onClientDisconnected = null;
        public Func<string, string, JsValue> onError = null;
        public Func<string, string, string, string, double, bool, object, JsValue> onMessage = null;
        public Func<string, byte[], string, string, double, bool, object, JsValue> onBinary = null;

        /// <summary>
        /// Random per-instance id passed first to every handler and to the site validator, so one
        /// script can tell several server instances apart.
        /// </summary>
        public string handle = Guid.NewGuid().ToString();
        public bool autoReconnect = true;
        public int autoReconnectMilliseconds = 5000;
        public string serviceCode = "";
        public string signOnUsingSpecifyUserName = "";
        public string signOnUsingSpecifyUserPwd = "";

        private Sys_Context context;

        public bool deadWood = false;

        public MqttFactory factory;
        public IMqttServer server; 
        public bool connectionError = false;
        public MqttServerOptionsBuilder builderOptions;
        public IMqttServerOptions options = null;


        public bool userSignOnRequired = false;
        public bool signOnUsingSiteSetup = false;
        public bool signOnUsingSpecify = false;
        public bool clearHistory = false;

        public IO_MqttServerInstanceItem(Sys_Context context, string serviceCode, MqttFactory factory, IMqttServer server, MqttServerOptionsBuilder builderOptions)
        {
            this.context = context;
            this.serviceCode = Strings.CodeGroomForInvalidChars(serviceCode);
            this.factory = factory;
            this.server = server;
            this.builderOptions = builderOptions;
        }

        public void OnConnectionValidatorCallback(MqttConnectionValidatorContext e)
        {
            // Once the context is aborted, clients are refused as server-unavailable and no
            // sign-on check or handler runs.
            if (context.Aborted())
            {
                e.ReturnCode = MqttConnectReturnCode.ConnectionRefusedServerUnavailable;
                return;
            }

            try
            {
                bool signOnOk = false;
                // Clients are accepted by default; only userSignOnRequired changes this before the
                // script validator runs.
                e.ReturnCode = MqttConnectReturnCode.ConnectionAccepted;

                if (userSignOnRequired)
                {
                    // The client starts out refused, so it is rejected unless one of the checks
                    // below passes.
                    e.ReturnCode = MqttConnectReturnCode.ConnectionRefusedBadUsernameOrPassword;

                    // The fixed credentials are used only when a non-blank user name is
                    // configured. The name is compared case-insensitively and the password with
                    // the default ordinal Equals, so case matters for the password.
                    if (signOnUsingSpecify && signOnUsingSpecifyUserName.Trim().Length > 0)
                    {
                        if (e.Username != null && e.Username.Equals(signOnUsingSpecifyUserName, StringComparison.OrdinalIgnoreCase) && e.Password.Equals(signOnUsingSpecifyUserPwd))
                        {
                            signOnOk = true;
                            e.ReturnCode = MqttConnectReturnCode.ConnectionAccepted;
                        }
                        else
                        {
                            e.ReturnCode = MqttConnectReturnCode.ConnectionRefusedBadUsernameOrPassword;
                        }
                    }

                    // The site callback is a second chance, consulted only when the fixed check
                    // did not succeed; its answer decides the return code.
                    if (signOnUsingSiteSetup && !signOnOk && context.setupCallbacks.mqttServerUserValidateCallback != null)
                    {
                        if (context.setupCallbacks.mqttServerUserValidateCallback(handle, e.ClientId, e.Username, e.Password))
                        {
                            e.ReturnCode = MqttConnectReturnCode.ConnectionAccepted;
                        }
                        else
                        {
                            e.ReturnCode = MqttConnectReturnCode.ConnectionRefusedBadUsernameOrPassword;
                        }
                    }
                }

                // The script validator runs last and receives the context itself, so it can still
                // change whatever return code was set above.
                if (onConnectionValidator != null)
                {
                    onConnectionValidator(handle, e.ClientId, e.Username, e.Password, e.Endpoint, e);
                }
            }
            catch (Exception ec)
            {
                // Any exception refuses the client as identifier-rejected. The onError call is
                // wrapped so that a failing error handler cannot throw back into the server.
                e.ReturnCode = MqttConnectReturnCode.ConnectionRefusedIdentifierRejected;

                try
                {
                    if (onError != null)
                    {
                        onError(handle, "OnConnectionValidatorCallback:" + ec.Message);
                    }
                }
                catch
                {
                }
            }
        }

        public void OnApplicationMessageReceivedCallback(MqttApplicationMessageInterceptorContext e)
        {
            if (context.Aborted())
            {
                return;
            }

            // The QoS level is passed to scripts as a number, 0, 1 or 2, and stays 0 for any
            // unmatched level.
            double qos = 0;

            if (e.ApplicationMessage.QualityOfServiceLevel == MqttQualityOfServiceLevel.AtLeastOnce)
            {
                qos = 1;
            }
            else if (e.ApplicationMessage.QualityOfServiceLevel == MqttQualityOfServiceLevel.ExactlyOnce)
            {
                qos = 2;
            }
            else if (e.ApplicationMessage.QualityOfServiceLevel == MqttQualityOfServiceLevel.AtMostOnce)
            {
                qos = 0;
            }

            if (onMessage != null)
            {
                // A payload that fails to decode is delivered as an empty string, so the text
                // handler still runs.
                string message = "";
                try
                {
                    message = Encoding.UTF8.GetString(e.ApplicationMessage.Payload);
                }
                catch
                {
                }

                onMessage(handle, message, e.ClientId, e.ApplicationMessage.Topic, qos, e.ApplicationMessage.Retain, e);
            }

            // Both handlers can run for the same message: the decoded text first, then the raw
            // payload bytes.
            if (onBinary != null)
            {
                onBinary(handle, e.ApplicationMessage.Payload, e.ClientId, e.ApplicationMessage.Topic, qos, e.ApplicationMessage.Retain, e);
            }
        }
    }
}
