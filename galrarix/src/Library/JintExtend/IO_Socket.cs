/*
 * A script-facing TCP, UDP and raw socket client. Create resolves the address, builds a socket
 * with timeouts, registers an IO_SocketInstanceItem in the context's shared socketInstances list
 * and returns its handle. Scripts then attach callbacks by handle and call Open, which connects.
 * If onMessage is set, Open also starts a receive loop in which CallbackOnMessage re-arms
 * BeginReceive after each chunk. Sends and blocking receives are offered both by handle and by raw
 * Socket; the handle forms look up the item and delegate. Closing marks items deadWood and shuts
 * their sockets, and CleanUp drops them from the list.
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
    public class IO_SocketInstanceItem
    {
        public string handle = Guid.NewGuid().ToString();
        public bool deadWood;
        public Socket socket;
        public IPEndPoint remoteEP;
        /// <summary>
        /// Default receive buffer size, kept when the constructor gets zero or a negative size.
        /// </summary>
        public int bufferSize = 4096;
        /// <summary>
        /// Allocated when a receive loop starts; that loop reuses the same array for every chunk.
        /// </summary>
        public byte[] buffer;
        /// <summary>
        /// Every callback gets the item's handle and the item. onError and onMessage also get text,
        /// and onBinary gets a copy of the received bytes.
        /// </summary>
        public Func<string, IO_SocketInstanceItem, JsValue> onOpen;
        public Func<string, IO_SocketInstanceItem, JsValue> onClose;
        public Func<string, IO_SocketInstanceItem, string, JsValue> onError;
        public Func<string, IO_SocketInstanceItem, string, JsValue> onMessage;
        public Func<string, IO_SocketInstanceItem, byte[], JsValue> onBinary;

        public IO_SocketInstanceItem(IPEndPoint remoteEP, Socket socket, int bufferSize)
        {
            this.remoteEP = remoteEP;
            this.socket = socket;
            if (bufferSize > 0) this.bufferSize = bufferSize;
        }
    }

    public class IO_SocketInstanceList
    {
        public List<IO_SocketInstanceItem> items = new List<IO_SocketInstanceItem>();

        /// <summary>
        /// Scans once without the lock, swallowing errors from concurrent changes, then again under
        /// the lock. Returns null when the handle is unknown.
        /// </summary>
        public IO_SocketInstanceItem HandleGet(string handle)
        {
            try
            {
                for (int inx = 0; inx < items.Count; inx++)
                {
                    if (items[inx].handle.Equals(handle))
                        return items[inx];
                }
            }
            catch { }
            try
            {
                lock (items)
                {
                    for (int inx = 0; inx < items.Count; inx++)
                    {
                        if (items[inx].handle.Equals(handle))
                            return items[inx];
                    }
                }
            }
            catch { }
            return null;
        }

        public string Add(IO_SocketInstanceItem i)
        {
            // CleanUp empties marked slots first, so the reuse below only applies to items marked
            // after it ran. Otherwise the new item is appended.
            CleanUp();
            lock (items)
            {
                try
                {
                    for (int inx = 0; inx < items.Count; inx++)
                    {
                        if (items[inx].deadWood)
                        {
                            items[inx] = i;
                            return i.handle.ToString();
                        }
                    }
                }
                catch { }
                items.Add(i);
                return i.handle;
            }
        }

        /// <summary>
        /// Only marks the item; its socket is closed and the entry dropped at the next CleanUp.
        /// </summary>
        public void Remove(IO_SocketInstanceItem i)
        {
            i.deadWood = true;
        }

        public void CloseAll()
        {
            try
            {
                lock (items)
                {
                    for (int inx = 0; inx < items.Count; inx++)
                    {
                        IO_SocketInstanceItem i = items[inx];
                        i.deadWood = true;
                        // Shutdown and Close are guarded separately, so a failure in one does not
                        // skip the other.
                        try { i.socket.Shutdown(SocketShutdown.Both); } catch { }
                        try { i.socket.Close(); } catch { }
                        i.socket.Dispose();
                    }
                }
            }
            catch { }
            CleanUp();
        }

        public void Close(IO_SocketInstanceItem i)
        {
            try
            {
                i.deadWood = true;
                try { i.socket.Shutdown(SocketShutdown.Both); } catch { }
                try { i.socket.Close(); } catch { }
                i.socket.Dispose();
            }
            catch { }
            CleanUp();
        }

        public void CleanUp()
        {
            try
            {
                lock (items)
                {
                    // Walks backwards so RemoveAt does not skip entries. Each marked socket is
                    // closed and disposed again, with errors ignored, before removal.
                    for (int inx = items.Count - 1; inx >= 0; inx--)
                    {
                        if (items[inx].deadWood)
                        {
                            try
                            {
                                items[inx].socket.Close();
                                items[inx].socket.Dispose();
                            }
                            catch { }
                            items.RemoveAt(inx);
                        }
                    }
                }
            }
            catch { }
        }
    }

    public class IO_Socket
    {

        Sys_Context context;

        public IO_Socket(Sys_Context context)
        {
            this.context = context;
        }

        //---------------------------------------------------------------- Instance List ----

        public IO_SocketInstanceItem HandleGet(string handle)
        {
            return context.instances.socketInstances.HandleGet(handle);
        }

        //----------------------------------------------------------------------------- Methods ----

        public string Create(string address, int port)
        {
            // With only an address and port, the socket is TCP with a 1000 ms timeout and a
            // 4096-byte buffer, through the defaults applied further down.
            return Create(address, port, "Tcp", 0);
        }

        public string Create(string address, int port, string protocol)
        {
            return Create(address, port, protocol, 0, 0);
        }

        public string Create(string address, int port, string protocol, int timeOutMilliSec)
        {
            return Create(address, port, protocol, timeOutMilliSec, 0);
        }
        
        public string Create(string address, int port, string protocol, int timeOutMilliSec, int bufferSize)
        {
            // A null or blank address returns null instead of a handle.
            if (address == null || address.Trim().Length == 0) return null;
            IPAddress ipAddress;
            IPEndPoint remoteEP;
            Socket socket;
            ProtocolType prtocolType;

            // localhost is replaced by the address from Security.ComputerIpAddressGet when that
            // returns text; otherwise the name goes on to the resolution step below.
            if (address.Equals("localhost", StringComparison.OrdinalIgnoreCase))
            {
                string s = Security.ComputerIpAddressGet();
                if (s.Length > 0) address = s;
            }

            //Parses the IP address.
            ipAddress = null;
            // A literal IP parses directly. A host name makes Parse throw, and the code falls back
            // to Security.ResolveDsnToIp.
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
            remoteEP = new IPEndPoint(ipAddress, port);
            //Creates a new new instance of the tcp protocol.
            prtocolType = ProtocolType.Tcp;
            // Other protocol names are matched case-insensitively against the ProtocolType names,
            // so "udp" selects Udp. An unknown name keeps Tcp.
            if (protocol.Equals("tcp", StringComparison.OrdinalIgnoreCase) == false)
            {
                //Iterates through the whole enum data.
                foreach (ProtocolType type in Enum.GetValues(typeof(ProtocolType)))
                {
                    if (type.ToString().Equals(protocol, StringComparison.OrdinalIgnoreCase) == true)
                    {
                        prtocolType = type;
                        break;
                    }
                }
            }

            //Creates a new instance of the socket using the class structure.
            socket = new Socket(ipAddress.AddressFamily,
                prtocolType == ProtocolType.Tcp ? SocketType.Stream : (prtocolType == ProtocolType.Udp ? SocketType.Dgram : SocketType.Raw),
                prtocolType);
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            // Zero or negative timeouts become 1000 ms, applied to both blocking sends and
            // receives.
            if (timeOutMilliSec <= 0) timeOutMilliSec = 1000;
            socket.ReceiveTimeout = timeOutMilliSec;
            socket.SendTimeout = timeOutMilliSec;

            IO_SocketInstanceItem item = new IO_SocketInstanceItem(remoteEP, socket, bufferSize);
            // The shared list is created on the first Create. It lives in context.instances, so
            // handles are visible to every IO_Socket on the same context.
            if (context.instances.socketInstances == null) context.instances.socketInstances = new IO_SocketInstanceList();
            return context.instances.socketInstances.Add(item);
        }

        public void Open(string handle)
        {
            // A blank or unknown handle returns silently.
            if (handle == null || handle.Trim().Length == 0) return;
            IO_SocketInstanceItem socketItem = null;
            try
            {
                socketItem = HandleGet(handle);
                if (socketItem == null) return;
                // onOpen and onMessage are read only here, so they must be registered before Open.
                // Without onOpen the connect blocks and finishes before receiving starts. With
                // onOpen it is asynchronous, and receiving starts in CallbackOnOpen once the
                // connect completes.
                if (socketItem.onOpen == null)
                {
                    socketItem.socket.Connect(socketItem.remoteEP);
                }
                else
                {
                    socketItem.socket.BeginConnect(socketItem.remoteEP, new AsyncCallback(CallbackOnOpen), socketItem);
                }
                if (socketItem.onMessage != null && socketItem.onOpen == null)
                {
                    socketItem.buffer = new byte[socketItem.bufferSize];
                    socketItem.socket.BeginReceive(socketItem.buffer, 0, socketItem.bufferSize, SocketFlags.None, new AsyncCallback(CallbackOnMessage), socketItem);
                }
            }
            catch (Exception e)
            {
                // Errors from connecting or starting the receive go to onError when one is
                // registered; otherwise they are rethrown as a new exception with the same text.
                String err = "Error socket.Open " + e.Message;
                if (socketItem != null && socketItem.onError != null)
                {
                    socketItem.onError(socketItem.handle, socketItem, err);
                }
                else
                    throw new Exception(err);
            }
        }

        void CallbackOnOpen(IAsyncResult ar)
        {
            IO_SocketInstanceItem socketInstance = null;

            // A script abort stops the callback before EndConnect, so neither receiving nor onOpen
            // starts.
            if (context.Aborted()) return;

            try
            {
                socketInstance = (IO_SocketInstanceItem)ar.AsyncState;
                socketInstance.socket.EndConnect(ar);
                // Receiving is posted before onOpen runs, so data that arrives while the onOpen
                // handler executes is already being read.
                if (socketInstance.onMessage != null)
                {
                    socketInstance.buffer = new byte[socketInstance.bufferSize];
                    socketInstance.socket.BeginReceive(socketInstance.buffer, 0, socketInstance.bufferSize, SocketFlags.None, new AsyncCallback(CallbackOnMessage), socketInstance);
                }
                if (socketInstance.onOpen != null)
                {
                    socketInstance.onOpen(socketInstance.handle, socketInstance);
                }
            }
            catch (Exception e)
            {
                // Errors, including a failed EndConnect, go to onError if set; an exception thrown
                // by onError itself is swallowed.
                try
                {
                    String err = "Error socket.OnOpen " + e.Message;
                    if (socketInstance != null && socketInstance.onError != null)
                    {
                        socketInstance.onError(socketInstance.handle, socketInstance, err);
                    }
                }
                catch { }
            }
        }

        void CallbackOnMessage(IAsyncResult ar)
        {
            IO_SocketInstanceItem socketInstance = null;
            try
            {
                // Checking Aborted before EndReceive ends the loop: once the script is aborted, no
                // further BeginReceive is posted.
                if (context.Aborted()) return;
                socketInstance = (IO_SocketInstanceItem)ar.AsyncState;
                //Ends an pending asynchronous read.
                int bytesCount = socketInstance.socket.EndReceive(ar);
                // A zero-byte read means the remote side closed the connection, so the loop stops
                // without re-arming.
                if (bytesCount > 0)
                {
                    if (socketInstance.onMessage != null)
                    {
                        // A chunk goes to both handlers when both are set. onMessage gets it
                        // decoded as UTF-8, and onBinary gets a copy trimmed to bytesCount,
                        // because the next receive overwrites the shared buffer. For example, 10
                        // bytes in a 4096-byte buffer give a 10-byte array.
                        String message = System.Text.Encoding.UTF8.GetString(socketInstance.buffer, 0, bytesCount);
                        socketInstance.onMessage(socketInstance.handle, socketInstance, message);
                    }
                    if (socketInstance.onBinary != null)
                    {
                        byte[] bin = new byte[bytesCount];
                        Array.Copy(socketInstance.buffer, bin, bytesCount);
                        socketInstance.onBinary(socketInstance.handle, socketInstance, bin);
                    }
                    //Listen for more from the client again.
                    socketInstance.socket.BeginReceive(socketInstance.buffer, 0, socketInstance.bufferSize, SocketFlags.None,
                    new AsyncCallback(CallbackOnMessage), socketInstance);
                }
            }
            catch (Exception e)
            {
                // An error ends the loop, since BeginReceive is not posted again; it is reported
                // to onError if one is set.
                try
                {
                    String err = "Error socket.OnMessage " + e.Message;
                    if (socketInstance != null && socketInstance.onError != null)
                    {
                        socketInstance.onError(socketInstance.handle, socketInstance, err);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Closes every socket in the context's list; any error is ignored.
        /// </summary>
        public void Close()
        {
            try
            {
                if (context.instances.socketInstances != null)
                {
                    context.instances.socketInstances.CloseAll();
                }
            }
            catch { }
        }

        public void Close(string handle)
        {
            if (handle == null || handle.Trim().Length == 0) return;
            IO_SocketInstanceItem item = HandleGet(handle);
            if (item == null) return;
            // Marks the item, shuts down and disposes its socket, then CleanUp removes the entry.
            context.instances.socketInstances.Close(item);
        }

        /// <summary>
        /// Works on any socket, including ones not created here. Shutdown and close are tried
        /// independently, and their errors are ignored.
        /// </summary>
        public void Close(Socket socket)
        {
            if (socket == null) return;
            try
            {
                socket.Shutdown(SocketShutdown.Both);
            }
            catch { }
            try
            {
                socket.Close();
            }
            catch { }
        }

        /// <summary>
        /// The setters assign straight onto the looked-up item, so an unknown handle makes
        /// HandleGet return null and the assignment throw.
        /// </summary>
        public void OnOpen(string handle, Func<string, IO_SocketInstanceItem, JsValue> o)
        {
            IO_SocketInstanceItem item = HandleGet(handle);
            item.onOpen = o;
        }

        public void OnClose(string handle, Func<string, IO_SocketInstanceItem, JsValue> o)
        {
            IO_SocketInstanceItem item = HandleGet(handle);
            item.onClose = o;
        }

        public void OnError(string handle, Func<string, IO_SocketInstanceItem, string, JsValue> o)
        {
            IO_SocketInstanceItem item = HandleGet(handle);
            item.onError = o;
        }

        public void OnMessage(string handle, Func<string, IO_SocketInstanceItem, string, JsValue> o)
        {
            IO_SocketInstanceItem item = HandleGet(handle);
            item.onMessage = o;
        }

        public void OnBinary(string handle, Func<string, IO_SocketInstanceItem, byte[], JsValue> o)
        {
            IO_SocketInstanceItem item = HandleGet(handle);
            item.onBinary = o;
        }

        public bool IsConnected(System.Net.Sockets.Socket socket)
        {
            if (socket == null) return false;
            return socket.Connected;
        }

        public bool IsConnected(string handle)
        {
            if (handle == null || handle.Trim().Length == 0) return false;
            IO_SocketInstanceItem item = HandleGet(handle);
            if (item == null) return false;
            // Socket.Connected reflects the state as of the last send or receive, so it can stay
            // true after the remote end has gone.
            return item.socket.Connected;
        }


        public int SendText(string handle, string content)
        {
            // Returns 0 for a blank or unknown handle; otherwise it delegates with no encoding,
            // which means ASCII.
            if (handle == null || handle.Trim().Length == 0) return 0;
            IO_SocketInstanceItem item = HandleGet(handle);
            if (item == null) return 0;
            return SendText(item.socket, content);
        }

        public int SendText(System.Net.Sockets.Socket socket, string content)
        {
            return SendText(socket, content, null);
        }

        public int SendText(System.Net.Sockets.Socket socket, string content, string encoding)
        {
            if (socket == null) return 0;
            if (content == null || content.Length == 0) return 0;
            byte[] byteConvert;

            // No encoding, or "ASCII", uses ASCII, which turns non-ASCII characters into '?'; any
            // other name goes through Strings.EncodingGet. Empty content sends nothing and returns
            // 0; otherwise the byte count reported by Socket.Send is returned.
            if (encoding == null || encoding.Length == 0 || encoding.Equals("ASCII", StringComparison.OrdinalIgnoreCase))
            {
                byteConvert = Encoding.ASCII.GetBytes(content);
            }
            else
            {
                byteConvert = Strings.EncodingGet(encoding).GetBytes(content);
            }
            return socket.Send(byteConvert);
        }

        public int SendHex(string handle, string hexContent)
        {
            if (handle == null || handle.Trim().Length == 0) return 0;
            IO_SocketInstanceItem item = HandleGet(handle);
            if (item == null) return 0;
            return SendHex(item.socket, hexContent);
        }

        public int SendHex(System.Net.Sockets.Socket socket, string hexContent)
        {
            if (hexContent == null || hexContent.Length == 0) return 0;
            // The hex text is converted by Data.HexToArray and sent as raw bytes; a null socket
            // gives 0 through SendBytes.
            byte[] byteConvert = Data.HexToArray(hexContent);
            return SendBytes(socket, byteConvert);
        }

        public int SendBytes(string handle, byte[] bytes)
        {
            if (handle == null || handle.Trim().Length == 0) return 0;
            IO_SocketInstanceItem item = HandleGet(handle);
            if (item == null) return 0;
            return SendBytes(item.socket, bytes);
        }
        
        public int SendBytes(System.Net.Sockets.Socket socket, byte[] bytes)
        {
            if (socket == null) return 0;
            return socket.Send(bytes);
        }

        public String ReceiveText(string handle)
        {
            if (handle == null || handle.Trim().Length == 0) return null;
            IO_SocketInstanceItem item = HandleGet(handle);
            if (item == null) return null;
            return ReceiveText(item.socket, 0, null);
        }

        public String ReceiveText(string handle, int size)
        {
            if (handle == null || handle.Trim().Length == 0) return null;
            IO_SocketInstanceItem item = HandleGet(handle);
            if (item == null) return null;
            return ReceiveText(item.socket, size, null);
        }

        public String ReceiveText(string handle, int size, string encoding)
        {
            if (handle == null || handle.Trim().Length == 0) return null;
            IO_SocketInstanceItem item = HandleGet(handle);
            if (item == null) return null;
            return ReceiveText(item.socket, size, encoding);
        }
        
        public String ReceiveText(System.Net.Sockets.Socket socket)
        {
            return ReceiveText(socket, 0, null);
        }

        public String ReceiveText(System.Net.Sockets.Socket socket, int size)
        {
            return ReceiveText(socket, size, null);
        }

        public String ReceiveText(System.Net.Sockets.Socket socket, int size, string encoding)
        {
            if (socket == null) return null;
            // A single blocking Receive reads up to size bytes, or 1024 when size is zero or less.
            // A longer message may come back in parts, and a timeout throws a SocketException.
            // Decoding uses ASCII by default, as SendText does.
            if (size <= 0) size = 1024;
            byte[] buffer = new byte[size];
            //Receieves data into a bound Socket.
            int bytes = socket.Receive(buffer);
            string strResponse = "";
            if (encoding == null || encoding.Length == 0 || encoding.Equals("ASCII", StringComparison.OrdinalIgnoreCase))
            {
                strResponse = System.Text.Encoding.ASCII.GetString(buffer, 0, bytes);
            }
            else
            {
                strResponse = Strings.EncodingGet(encoding).GetString(buffer, 0, bytes);
            }
            return strResponse;
        }

        public byte[] ReceiveBytes(string handle)
        {
            if (handle == null || handle.Trim().Length == 0) return null;
            IO_SocketInstanceItem item = HandleGet(handle);
            if (item == null) return null;
            return ReceiveBytes(item.socket, 0);
        }

        public byte[] ReceiveBytes(string handle, int size)
        {
            if (handle == null || handle.Trim().Length == 0) return null;
            IO_SocketInstanceItem item = HandleGet(handle);
            if (item == null) return null;
            return ReceiveBytes(item.socket, size);
        }


        public byte[] ReceiveBytes(System.Net.Sockets.Socket socket)
        {
            return ReceiveBytes(socket, 0);
        }

        public byte[] ReceiveBytes(System.Net.Sockets.Socket socket, int size)
        {
            if (socket == null) return null;
            if (size <= 0) size = 1024;
            byte[] buffer = new byte[size];
            //Receieves data into a bound Socket.
            int bytes = socket.Receive(buffer);
            // The result is trimmed to what arrived. With size 0, a 1024-byte buffer and 300 bytes
            // received, a 300-byte array is returned.
            byte[] newBuffer = new byte[bytes];
            for (int i = 0; i < bytes; i++)
                newBuffer[i] = buffer[i];
            return newBuffer;
        }
    }
}
