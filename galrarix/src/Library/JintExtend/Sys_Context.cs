/*
 * Holds the per-engine state every host helper reads: folders, run flags, the abort flag, trust,
 * callbacks and the lists of live timers and connections in Sys_ContextInstance. Sys_Context is
 * built once by Setup and handed to Basics, Sys_Lib and each IO helper, so a change made through
 * one is seen by all. File access is checked by PathAccessCheck, which applies
 * restrictAccessToFolder through Files.FolderAccessAllowed.
 */
using Jint;
using galrarix.Library;
using System;

namespace galrarix.Library.JintExtend
{
    /// <summary>
    /// Any list may be null when nothing of its kind was created; Kill and RequiresKill skip null
    /// lists.
    /// </summary>
    public class Sys_ContextInstance
    {
        public IO_WebSocketServerInstanceList webSocketServer;
        public IO_WebSocketClientInstanceList webSocketClient;
        public IO_SocketInstanceList socketInstances;
        public IO_SocketListenInstanceList socketListenInstances;
        public IO_MqttClientInstanceList mqttClient;
        public IO_MqttServerInstanceList mqttServer;
        public IO_FtpClientInstanceList ftpClient;
        public TimerInstanceList timer;
        /// <summary>
        /// Closes every kind of resource in turn; each call has its own try so a failure in one
        /// kind still lets the rest be closed.
        /// </summary>
        public void Kill()
        {
            try
            {
                if (timer != null) timer.CloseAll();
            }
            catch { }
            try
            {
                if (webSocketServer != null) webSocketServer.CloseAll();
            }
            catch { }
            try
            {
                if (webSocketClient != null) webSocketClient.CloseAll();
            }
            catch { }
            try
            {
                if (socketInstances != null) socketInstances.CloseAll();
            }
            catch { }
            try
            {
                if (socketListenInstances != null) socketListenInstances.CloseAll();
            }
            catch { }
            try
            {
                if (mqttClient != null) mqttClient.CloseAll();
            }
            catch { }
            try
            {
                if (mqttServer != null) mqttServer.CloseAll();
            }
            catch { }
            try
            {
                if (ftpClient != null) ftpClient.CloseAll();
            }
            catch { }
        }
    }
    public class Sys_Context
    {
        public bool testMode = false;

        public string restrictAccessToFolder = "";
        public string tempFolder = "";
        public string instanceIdNo = "";
        public string instanceCode = "";
        public string instanceDescription = "";

        public object logConsoleTextBox;
        public string defaultFolder = "";
        public Jint.Engine jsEngine;
        /// <summary>
        /// Defaults to true, but the constructor always overwrites it with the caller's value.
        /// </summary>
        public bool silentRunning = true;
        public bool sqlAccessDenied = false;
        public Sys_ContextInstance instances = new Sys_ContextInstance();
        public galrarix.Types.Scheduler.TaskResourceList taskResourceList;

        /// <summary>
        /// Set by Sys_Lib.Abort and IO.Kill and never cleared here; the timer, sleep, alert and
        /// message box helpers check it through Aborted before doing any work.
        /// </summary>
        public bool abort = false;
        public bool Aborted()
        {
            if (!abort) return false;
            return true;
        }
        /// <summary>
        /// Only reachable through TrustedSet and IsTrusted; false until Setup is given trusted.
        /// </summary>
        private bool _trusted = false;
        public SetupCallbacks setupCallbacks;

        public void TrustedSet(bool state)
        {
            _trusted = state;
        }
        public bool IsTrusted()
        {
            return _trusted;
        }

        public Sys_Context(Jint.Engine jsEngine, string defaultFolder, string restrictAccessToFolder, bool sqlAccessDenied, bool testMode, bool silentRunning, object logConsoleTextBox, galrarix.Types.Scheduler.TaskResourceList taskResourceList, SetupCallbacks setupCallbacks)
        {
            this.jsEngine = jsEngine;
            this.testMode = testMode;
            this.silentRunning = silentRunning;
            this.sqlAccessDenied = sqlAccessDenied;
            this.defaultFolder = defaultFolder;
            this.taskResourceList = taskResourceList;
            this.setupCallbacks = setupCallbacks;

            // The folder is trimmed and given a trailing backslash unless it already ends in one
            // or in a colon, so "D:\Data" becomes "D:\Data\" while "D:" and "D:\Data\" stay as
            // they are; an empty value leaves the field "".
            restrictAccessToFolder = restrictAccessToFolder.Trim();
            if (restrictAccessToFolder.Length > 0)
            {
                if (restrictAccessToFolder.EndsWith("\\"))
                {
                    this.restrictAccessToFolder = restrictAccessToFolder;
                }
                else if (restrictAccessToFolder.EndsWith(":"))
                {
                    this.restrictAccessToFolder = restrictAccessToFolder;
                }
                else
                {
                    this.restrictAccessToFolder = restrictAccessToFolder + "\\";
                }
            }

            this.logConsoleTextBox = logConsoleTextBox;

            // Instance details are copied only when the app instance is active, but tempFolder is
            // always derived from its idNo.
            if (galrarix.App.instance.Active())
            {
                instanceIdNo = galrarix.App.instance.idNo;
                instanceCode = galrarix.App.instance.code;
                instanceDescription = galrarix.App.instance.description;
            }
            this.tempFolder = Files.TempFolderGet(App.instance.idNo, false, "");
        }
        /// <summary>
        /// Uses strict mode and asks for an error to be raised; this is the form require uses
        /// before reading a file.
        /// </summary>
        public bool PathAccessCheck(string path)
        {
            return PathAccessCheck(path, true, true);
        }
        public bool PathAccessCheck(string path, bool strictMode, bool raiseError)
        {
            return Files.FolderAccessAllowed(App.instance.idNo, path, restrictAccessToFolder, strictMode, raiseError);
        }
    }
}
