/*
 * A script-facing TCP listener. Create binds and starts listening on an
 * IO_SocketListenInstanceItem stored in the context's shared socketListenInstances list, then
 * returns its handle. Open then starts accepting through that item's AcceptCallback. Callbacks are
 * registered per listener by handle. Connected clients are found through the listener's own
 * HandleGet using a second, client handle, both for sending and for attaching per-client tags.
 * Closing by handle, or all at once, delegates to the item's or the list's CloseAll.
 */
using galrarix.Types;
using galrarix.Eval;
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using Jint.Native;

namespace galrarix.Library.JintExtend
{
    public class IO_SocketListen
    {

        Sys_Context context;

        public IO_SocketListen(Sys_Context context)
        {
            this.context = context;
        }

        //-------------------------------------------------------------------------- Instance List ----

        public IO_SocketListenInstanceItem HandleGet(string handle)
        {
            return context.instances.socketListenInstances.HandleGet(handle);
        }

        //----------------------------------------------------------------------------- Methods ----

        public string Create(string address, int port)
        {
            // The defaults are a timeout of 0, an 8000-byte buffer and a backlog of 10, all passed
            // to the five-argument Create.
            return Create(address, port, 0, 8000, 10);
        }

        public string Create(string address, int port, int timeoutSeconds)
        {
            return Create(address, port, timeoutSeconds, 8000, 10);
        }

        public string Create(string address, int port, int timeoutSeconds, int bufferSize)
        {
            return Create(address, port, timeoutSeconds, bufferSize, 10);
        }

        public string Create(string address, int port, int timeoutSeconds, int bufferSize, int backLog)
        {
            // The shared list is created on first use; HandleGet and the other handle methods read
            // it from context.instances.
            if (context.instances.socketListenInstances == null)
            {
                context.instances.socketListenInstances = new IO_SocketListenInstanceList();
            }

            IPAddress ipAddress = null;
            ipAddress = IPAddress.Parse(Security.ResolveDsnToIp(address));

            // A literal IP is parsed directly; a host name falls back to Security.ResolveDsnToIp.
            // Either result replaces the value resolved just above.
            try
            {
                //Creates a new instance of IPAddress using the specified address string.
                ipAddress = IPAddress.Parse(address);
            }
            catch
            {
                //grab the first IP is more than one stack is found
                ipAddress = IPAddress.Parse(Security.ResolveDsnToIp(address));
            }

            //Creates a network endpoint.
            IO_SocketListenInstanceItem newItem = new IO_SocketListenInstanceItem(timeoutSeconds, bufferSize);
            // Bind and Listen run at once, so the port is taken as soon as Create returns, before
            // Open; a bind failure throws out of Create.
            newItem.serverSocket.Bind(new IPEndPoint(ipAddress, port));
            // Only a negative backlog becomes 5; zero is passed to Listen unchanged.
            if (backLog < 0) backLog = 5;
            newItem.serverSocket.Listen(backLog);

            // Appended directly to items without taking the list lock; the returned handle is the
            // item's own.
            context.instances.socketListenInstances.items.Add(newItem);
            return newItem.handle;
        }

        public void Open(string handle)
        {
            IO_SocketListenInstanceItem item = null;
            if (handle == null || handle.Trim().Length == 0) return;
            item = HandleGet(handle);
            if (item == null) return;
            // Accepting starts here, not in Create. The state argument is null because
            // AcceptCallback is bound to the item itself.
            item.serverSocket.BeginAccept(new AsyncCallback(item.AcceptCallback), null);
        }

        public void Close()
        {
            try
            {
                if (context.instances.socketListenInstances != null)
                {
                    context.instances.socketListenInstances.CloseAll();
                }
            }
            catch { }
        }

        public void Close(string handle)
        {
            if (handle == null || handle.Trim().Length == 0) return;
            IO_SocketListenInstanceItem item = HandleGet(handle);
            if (item == null) return;
            // Delegates to the item's CloseAll; a blank or unknown handle does nothing.
            item.CloseAll();
        }

        public void OnOpen(string handle, Func<string, string, IO_SocketListenClientInstanceItem, JsValue> o)
        {
            IO_SocketListenInstanceItem item = HandleGet(handle);
            // The setters assign straight onto the looked-up item, so an unknown handle makes
            // HandleGet return null and the assignment throw.
            item.onOpen = o;
        }

        public void OnClose(string handle, Func<string, string, IO_SocketListenClientInstanceItem, JsValue> o)
        {
            IO_SocketListenInstanceItem item = HandleGet(handle);
            item.onClose = o;
        }

        public void OnError(string handle, Func<string, string, IO_SocketListenClientInstanceItem, string, JsValue> o)
        {
            IO_SocketListenInstanceItem item = HandleGet(handle);
            item.onError = o;
        }

        public void OnMessage(string handle, Func<string, string, IO_SocketListenClientInstanceItem, string, JsValue> o)
        {
            IO_SocketListenInstanceItem item = HandleGet(handle);
            item.onMessage = o;
        }

        public void OnBinary(string handle, Func<string, string, IO_SocketListenClientInstanceItem, byte[], JsValue> o)
        {
            IO_SocketListenInstanceItem item = HandleGet(handle);
            item.onBinary = o;
        }

        /// <summary>
        /// Each client carries two script tags: an arbitrary object in tag and text in tag2.
        /// Getters return null, and setters return false, when the listener or client handle is
        /// unknown.
        /// </summary>
        public object TagObjectGet(string handle, string clientHandle)
        {
            if (handle == null || handle.Trim().Length == 0) return null;
            IO_SocketListenInstanceItem item = HandleGet(handle);
            if (item == null) return null;
            IO_SocketListenClientInstanceItem client = item.HandleGet(clientHandle);
            if (client == null) return null;
            return client.tag;
        }

        public string TagTextGet(string handle, string clientHandle)
        {
            if (handle == null || handle.Trim().Length == 0) return null;
            IO_SocketListenInstanceItem item = HandleGet(handle);
            if (item == null) return null;
            IO_SocketListenClientInstanceItem client = item.HandleGet(clientHandle);
            if (client == null) return null;
            return client.tag2;
        }

        public bool TagObjectSet(string handle, string clientHandle, object tag)
        {
            if (handle == null || handle.Trim().Length == 0) return false;
            IO_SocketListenInstanceItem item = HandleGet(handle);
            if (item == null) return false;
            IO_SocketListenClientInstanceItem client = item.HandleGet(clientHandle);
            if (client == null) return false;
            client.tag = tag;
            return true;
        }

        public bool TagTextSet(string handle, string clientHandle, string tag)
        {
            if (handle == null || handle.Trim().Length == 0) return false;
            IO_SocketListenInstanceItem item = HandleGet(handle);
            if (item == null) return false;
            IO_SocketListenClientInstanceItem client = item.HandleGet(clientHandle);
            if (client == null) return false;
            client.tag2 = tag;
            return true;
        }

        public int SendText(string handle, string clientHandle, string content)
        {
            if (handle == null || handle.Trim().Length == 0) return 0;
            IO_SocketListenInstanceItem listener = HandleGet(handle);
            if (listener == null) return 0;
            IO_SocketListenClientInstanceItem client = listener.HandleGet(clientHandle);
            // The client lookup result is passed on unchecked; the client overload returns 0 when
            // it is null.
            return SendText(client, content, null);
        }

        public int SendText(string handle, string clientHandle, string content, string encoding)
        {
            if (handle == null || handle.Trim().Length == 0) return 0;
            IO_SocketListenInstanceItem listener = HandleGet(handle);
            if (listener == null) return 0;
            IO_SocketListenClientInstanceItem client = listener.HandleGet(clientHandle);
            return SendText(client, content, encoding);
        }

        public int SendText(IO_SocketListenClientInstanceItem client, string content)
        {
            return SendText(client, content, null);
        }

        public int SendText(IO_SocketListenClientInstanceItem client, string content, string encoding)
        {
            if (client == null) return 0;
            if (content == null || content.Length == 0) return 0;
            byte[] byteConvert;

            // No encoding, or "ASCII", uses ASCII; other names go through Strings.EncodingGet. The
            // byte count from Socket.Send is returned, and empty content returns 0 without
            // sending.
            if (encoding == null || encoding.Length == 0 || encoding.Equals("ASCII", StringComparison.OrdinalIgnoreCase))
            {
                byteConvert = Encoding.ASCII.GetBytes(content);
            }
            else
            {
                byteConvert = Strings.EncodingGet(encoding).GetBytes(content);
            }
            return client.socket.Send(byteConvert);
        }

        public int SendBytes(string handle, string clientHandle, byte[] bytes)
        {
            if (handle == null || handle.Trim().Length == 0) return 0;
            IO_SocketListenInstanceItem listener = HandleGet(handle);
            if (listener == null) return 0;
            IO_SocketListenClientInstanceItem client = listener.HandleGet(clientHandle);
            if (client == null) return 0;
            // Bytes are sent as given on the client's socket; an unknown listener or client
            // returns 0.
            return client.socket.Send(bytes);
        }

        public int SendBytes(IO_SocketListenClientInstanceItem client, byte[] bytes)
        {
            if (client == null) return 0;
            return client.socket.Send(bytes);
        }
    }

}
