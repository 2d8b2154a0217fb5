/*
 * Is the object scripts see as lib_sys, grouping the io, net, interop, excel, domain, azureGraph,
 * microsoftTeams, urlContent and odata helpers over one shared Sys_Context. Abort stops the
 * context and closes its resources, isAborted reports the flag, and RequiresKill tells the host
 * whether connection resources are still open after cleanup.
 */
using Jint;
using galrarix.Library;

namespace galrarix.Library.JintExtend
{
    public class Sys_Lib
    {
        private Sys_Context context;
        public IO io;
        public Net_Network net;
        public Interop interop;
        public Excel excel;
        public Net_Domain domain;
        public AzureGraph azureGraph;
        public MicrosoftTeams microsoftTeams;
        public UrlContent urlContent;
        public OData odata;

        public Sys_Lib(Sys_Context context)
        {
            this.context = context;
            io = new IO(context);
            net = new Net_Network(context);
            interop = new Interop(context);
            excel = new Excel(context);
            domain = new Net_Domain(context);
            azureGraph = new AzureGraph(context);
            microsoftTeams = new MicrosoftTeams(context);
            urlContent = new UrlContent(context);
            odata = new OData(context);
        }

        /// <summary>
        /// Same steps as IO.Kill; the flag is never reset here, so the context stays aborted.
        /// </summary>
        public void Abort()
        {
            context.abort = true;
            context.instances.Kill();
        }
        public bool isAborted
        {
            get
            {
                return context.abort;
            }
        }

        /// <summary>
        /// Returns true as soon as any socket, listening socket, websocket client, websocket
        /// server, MQTT client or MQTT server list still holds entries after cleanup; timers and
        /// FTP clients are not considered. Any exception makes it return false.
        /// </summary>
        public bool RequiresKill()
        {
            try
            {
                /// Multiply cleanup to try and ensure no lost operations etc;
                try
                {
                    // The five lists with a CleanUp call here are cleaned twice, and once more
                    // below before each count is read.
                    for (int c = 1; c <= 2; c++)
                    {
                        if (context.instances.socketInstances != null)
                        {
                            context.instances.socketInstances.CleanUp();
                        }
                        if (context.instances.socketListenInstances != null)
                        {
                            context.instances.socketListenInstances.CleanUp();
                        }
                        if (context.instances.webSocketClient != null)
                        {
                            context.instances.webSocketClient.CleanUp();
                        }
                        if (context.instances.mqttClient != null)
                        {
                            context.instances.mqttClient.CleanUp();
                        }
                        if (context.instances.mqttServer != null)
                        {
                            context.instances.mqttServer.CleanUp();
                        }
                    }
                }
                catch { }

                // Checks run in a fixed order and stop at the first list still holding entries, so
                // later lists are not cleaned once one is found open.
                if (context.instances.socketInstances != null)
                {
                    context.instances.socketInstances.CleanUp();
                    if (context.instances.socketInstances.items.Count > 0)
                    {
                        return true;
                    }
                }
                if (context.instances.socketListenInstances != null)
                {
                    context.instances.socketListenInstances.CleanUp();
                    if (context.instances.socketListenInstances.items.Count > 0)
                    {
                        return true;
                    }
                }
                if (context.instances.webSocketClient != null)
                {
                    context.instances.webSocketClient.CleanUp();
                    if (context.instances.webSocketClient.items.Count > 0)
                    {
                        return true;
                    }
                }
                // The websocket server list is counted without a CleanUp call first, so any entry
                // in it counts as open.
                if (context.instances.webSocketServer != null && context.instances.webSocketServer.items.Count > 0)
                {
                    return true;
                }
                if (context.instances.mqttClient != null)
                {
                    context.instances.mqttClient.CleanUp();
                    if (context.instances.mqttClient.items.Count > 0)
                    {
                        return true;
                    }
                }
                if (context.instances.mqttServer != null)
                {
                    context.instances.mqttServer.CleanUp();
                    if (context.instances.mqttServer.items.Count > 0)
                    {
                        return true;
                    }
                }
            }
            catch { }
            return false;
        }
    }
}
