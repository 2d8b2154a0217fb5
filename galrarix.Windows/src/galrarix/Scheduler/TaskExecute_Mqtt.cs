using System;
using System.IO;
using galrarix.Library;
using galrarix.Library.JintExtend;
using galrarix.Types.Scheduler;
using Jint.Native;

namespace galrarix.Scheduler
{
    public partial class TaskExecute
    {
        /// <summary>
        /// Starts the broker the editor sets up (service code, protocol, port, backlog, timeout, clear history and the
        /// sign-on options) through the scripting host's IO_MqttServer. Its script context is held in the
        /// ManagementPool under the id a JavaScript action takes, so the broker serves after the action returns, while
        /// ThreadedTasksStillActive reports the run as active, until ManagementPool.Kill stops it (the editor's Abort).
        /// </summary>
        public bool ExecuteMqttServer(TaskExecuteState state, out string errorMessage)
        {
            errorMessage = "";
            TaskActionItem action = state.actionItem;
            string serviceCode = action.targetCode.Trim();
            string port = action.other.Trim();
            if (!state.ResolveParmComb(ref serviceCode, out errorMessage) || !state.ResolveParmComb(ref port, out errorMessage))
                return false;

            Jint.Engine jintEngine = new Jint.Engine();
            SetupCallbacks callbacks = new SetupCallbacks();
            // Site Setup sign-on checks each client's user name and password through MqttServerUserValidate.
            callbacks.MqttServerUserValidaqteCallback(MqttServerUserValidate);
            Setup s = new Setup(jintEngine, state.taskItem.folderDefault, _restrictServerSideToFolder, false, _sqlAccessDenied, testMode, _gateway.silentRunning, state.logConsoleTextBox, state.taskItem.resources, callbacks);
            IO_MqttServer server = s.basics.lib_sys.io.mqtt.server;

            string handle = server.Create(serviceCode, action.media, Data.ValInt(port), Data.ValInt(action.parameters.FindValue("_MqttServerCommsTimeout", "")), Data.ValInt(action.parameters.FindValue("_MqttServerConnectionBacklog", "")));
            IO_MqttServerInstanceItem instance = server.HandleGet(handle);
            instance.userSignOnRequired = action.program.Contains("[UserSignOn]");
            instance.signOnUsingSiteSetup = action.program.Contains("[UserSiteSetup]");
            instance.signOnUsingSpecify = action.program.Contains("[UserSpecify]");
            instance.signOnUsingSpecifyUserName = action.parameters.FindValue("_MqttServerUserSpecifyUserName", "");
            instance.signOnUsingSpecifyUserPwd = action.parameters.FindValue("_MqttServerUserSpecifyUserPwd", "");
            instance.clearHistory = Data.IsYes(action.parameters.FindValue("_MqttServerClearHistory", "False"));
            string startError = "";
            instance.onError = (h, message) => { startError = message; return JsValue.Undefined; };

            try
            {
                server.Open(handle);
            }
            catch (Exception ex)
            {
                startError = ex.Message;
                instance.connectionError = true;
            }
            if (instance.connectionError)
            {
                server.Close();
                errorMessage = "MQTT Server " + serviceCode + " port " + port + " failed to start: " + startError;
                return false;
            }

            string managementPoolID = state.taskItem.codeUnique;
            if (!testMode && !state.taskItem.preventDoubleRun)
            {
                managementPoolID += ":" + state.startGuid.ToString();
            }
            ManagementPool.Add(managementPoolID, jintEngine, 0);
            mqttServerExecuted = true;
            return true;
        }

        /// <summary>
        /// Sends the action's message (arguments; task resources and &lt;file=&gt; blocks read in) to the topic in media
        /// of the broker at the URL in targetCode (host:port/tcp, or a WebSocket address) through the scripting host's
        /// IO_MqttClient, with the client id in other, the QoS and timeout parameters and [Retain]. [UserSiteSetup] signs
        /// on as the task's run-as user, [UserSpecify] with the user name and password the action keeps.
        /// </summary>
        public bool ExecuteMqttClient(TaskExecuteState state, out string errorMessage)
        {
            errorMessage = "";
            TaskActionItem action = state.actionItem;
            string url = action.targetCode.Trim();
            string topic = action.media.Trim();
            string clientId = action.other.Trim();
            string message = action.arguments;
            string userName = "";
            string userPwd = "";
            if (action.program.Contains("[UserSiteSetup]"))
            {
                userName = _runAsUser;
                userPwd = _runAsPassword;
            }
            if (action.program.Contains("[UserSpecify]"))
            {
                userName = action.parameters.FindValue("_MqttClientUserSpecifyUserName", "");
                userPwd = action.parameters.FindValue("_MqttClientUserSpecifyUserPwd", "");
            }
            if (!state.ResolveParmComb(ref url, out errorMessage) || !state.ResolveParmComb(ref topic, out errorMessage)
                || !state.ResolveParmComb(ref clientId, out errorMessage) || !state.taskItem.resources.ResolveResourceLinks(ref message, out errorMessage))
                return false;
            string block, fileName;
            for (int x = 0; x < 100 && Strings.FindBlock("<file=", ">", ref message, out block, out fileName); x++)
            {
                fileName = fileName.Trim();
                if (!ResolveFilePath(state, "", ref fileName, out errorMessage))
                    return false;
                if (fileName.Length > 0 && !File.Exists(fileName))
                {
                    errorMessage = "MQTT message file path not found " + fileName;
                    return false;
                }
                message = message.Replace(block, fileName.Length > 0 ? File.ReadAllText(fileName) : "");
            }
            if (!state.ResolveParmComb(ref message, out errorMessage))
                return false;

            int timeout = Data.ValInt(action.parameters.FindValue("_MqttClientCommsTimeout", ""));
            Setup s = new Setup(new Jint.Engine(), state.taskItem.folderDefault, _restrictServerSideToFolder, false, _sqlAccessDenied, testMode, _gateway.silentRunning, state.logConsoleTextBox, state.taskItem.resources);
            IO_MqttClient client = s.basics.lib_sys.io.mqtt.client;
            string handle = client.Create(url, topic, clientId, userName, userPwd, timeout);
            string clientError = "";
            client.OnError(handle, (h, e) => { clientError = e; return JsValue.Undefined; });
            try
            {
                if (!client.Open(handle, timeout > 0 ? timeout : 10000))
                {
                    errorMessage = "MQTT Client " + url + " failed to connect: " + clientError;
                    return false;
                }
                System.Threading.Tasks.Task send = client.SendText(handle, message, topic, Data.ValInt(action.parameters.FindValue("_MqttClientQos", "0")), action.program.Contains("[Retain]"));
                if (send == null || !send.Wait(timeout > 0 ? timeout : 10000))
                {
                    errorMessage = "MQTT Client " + url + " did not send to " + topic;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorMessage = "MQTT Client " + url + " failed to send to " + topic + ": " + (ex.InnerException ?? ex).Message;
                return false;
            }
            finally
            {
                client.Close();
            }
            return true;
        }
    }
}
