/*
 * Groups the script-facing WebSocket client and server wrappers, which share one context, and
 * shuts down all of their connections. Close closes every server instance and then every client
 * instance.
 */
using Jint;
using Jint.Native;
using Jint.Native.Function;
using Jint.Native.Json;
using SuperSocket.ClientEngine;

namespace galrarix.Library.JintExtend
{
    public class IO_WebSocket
    {
        private Sys_Context context;
        public IO_WebSocketClient client;
        public IO_WebSocketServer server;

        public IO_WebSocket(Sys_Context context)
        {
            this.context = context;
            this.client = new IO_WebSocketClient(context);
            this.server = new IO_WebSocketServer(context);
        }
        public void Close()
        {
            try
            {
                if (this.context.instances.webSocketServer != null)
                {
                    this.context.instances.webSocketServer.CloseAll();
                }
            }
            catch
            {
            }
            // Separate try blocks keep a server failure from skipping the client shutdown.
            try
            {
                if (this.context.instances.webSocketClient != null)
                {
                    this.context.instances.webSocketClient.CloseAll();
                }
            }
            catch
            {
            }
        }
    }
}
