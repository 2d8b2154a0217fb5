/*
 * Runs TCP listeners for scripts and passes their traffic to script callbacks.
 * IO_SocketListenInstanceItem owns one IPv4 server socket and its client list. AcceptCallback
 * wraps each accepted socket in an IO_SocketListenClientInstanceItem with its own buffer, calls
 * onOpen, starts a receive and re-issues BeginAccept. ReceiveCallback finds the client by socket,
 * hands each chunk to onMessage and onBinary, and re-arms the receive until the peer closes or
 * something throws; either case calls onClose and drops the client. CleanUp prunes clients flagged
 * deadWood or idle past timeoutSeconds, and IO_SocketListenInstanceList keeps listeners by handle
 * so CloseAll can stop them all.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using galrarix.Library.JintExtend;
using System.Net.Sockets;
using Jint.Native;
using Jint.Native.Object;

using System.Linq;
using Jint.Native.Array;

namespace galrarix.Library.JintExtend 
{
    /// <summary>
    /// One accepted connection: its socket, its receive buffer and the bookkeeping that CleanUp
    /// reads.
    /// </summary>
    public class IO_SocketListenClientInstanceItem
    {
        /// <summary>
        /// GUID string passed to the callbacks and matched by HandleGet, so a script can name this
        /// client later.
        /// </summary>
        public String handle = System.Guid.NewGuid().ToString();

        public System.Net.Sockets.Socket socket;
        /// <summary>
        /// Set by Close, Remove and CloseAll. The owning listener's CleanUp removes any entry with
        /// this flag on its next pass.
        /// </summary>
        public bool deadWood = false;
        public String tag2 = "";
        /// <summary>
        /// Sets the buffer length only at construction. The buffer is allocated in the constructor,
        /// so changing this field later does not resize it.
        /// </summary>
        public int bufferSize = 8000;
        public object tag = null;

        public byte[] buffer;

        /// <summary>
        /// Stamped at creation and on each receive completion. CleanUp compares it against now
        /// minus timeoutSeconds.
        /// </summary>
        public DateTime lastAccessed = DateTime.Now;



        public IO_SocketListenClientInstanceItem()
        {
            // Uses the field default of 8000 bytes, since this constructor takes no size.
            buffer = new byte[bufferSize];
            lastAccessed = DateTime.Now;
        }

        public IO_SocketListenClientInstanceItem(Socket socket, int bufferSize)
        {
            this.socket = socket;
            this.deadWood = false;
            this.bufferSize = bufferSize;
            this.buffer = new byte[bufferSize];
            this.lastAccessed = DateTime.Now;
        }

        /// <summary>
        /// Sets the flag first, so the entry is marked for removal even when Shutdown or Close
        /// throws. Every exception is swallowed, so a second call on a closed socket returns
        /// quietly.
        /// </summary>
        public void Close()
        {
            try
            {
                deadWood = true;
                socket.Shutdown(SocketShutdown.Both);
                socket.Close();
            }
            catch { }
        }
    }

    /// <summary>
    /// One listening socket, its script callbacks and its clients. Each callback receives this
    /// listener's handle, the client's handle and the client entry, plus the text or bytes for
    /// onMessage, onBinary and onError.
    /// </summary>
    public class IO_SocketListenInstanceItem
    {
        /// <summary>
        /// Guards CleanUp against re-entry: a call made while a pass is running returns at once.
        /// </summary>
        private bool _cleanUpActive = false;
        public string handle = Guid.NewGuid().ToString();
        /// <summary>
        /// Idle limit for clients in seconds. At 0, the default, or below, the idle check in
        /// CleanUp is off.
        /// </summary>
        public int timeoutSeconds = 0;
        public int bufferSize = 8000;
        public bool deadWood = false;

        public Func<string, string, IO_SocketListenClientInstanceItem, JsValue> onOpen = null;
        public Func<string, string, IO_SocketListenClientInstanceItem, JsValue> onClose = null;
        public Func<string, string, IO_SocketListenClientInstanceItem, String, JsValue> onError = null;

        public Func<string, string, IO_SocketListenClientInstanceItem, String, JsValue> onMessage = null;
        public Func<string, string, IO_SocketListenClientInstanceItem, byte[], JsValue> onBinary = null;

        public Socket serverSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        public List<IO_SocketListenClientInstanceItem> items = new List<IO_SocketListenClientInstanceItem>();


        public IO_SocketListenInstanceItem()
        { }

        public IO_SocketListenInstanceItem(int timeoutSeconds, int bufferSize)
        {
            this.timeoutSeconds = timeoutSeconds;
            this.bufferSize = bufferSize;
        }


        /// <summary>
        /// Tries three passes: a handle match without the lock, the same match under the lock, then
        /// a match on RemoteEndPoint. The first two swallow exceptions and move on. An exception in
        /// the last pass reaches the caller, and null comes back when nothing matches.
        /// </summary>
        public IO_SocketListenClientInstanceItem Find(System.Net.Sockets.Socket socket)
        {
            try
            {
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].socket.Handle.Equals(socket.Handle) == true)
                    {
                        return items[i];
                    }
                }
            }
            catch { }


            try
            {
                lock (items)
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i].socket.Handle.Equals(socket.Handle) == true)
                        {
                            return items[i];
                        }
                    }
                }
            }
            catch { }

            //try by ip address
            for (int i = 0; i < items.Count; i++)
            {
                // Compares remote address and port, for a socket whose OS handle matched no entry
                // above.
                if (items[i].socket.RemoteEndPoint.Equals(socket.RemoteEndPoint) == true)
                {
                    return items[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Order matters. Clients are flagged and closed first. The callbacks are then cleared, so
        /// late completions call no script code. CleanUp then drops every flagged client. The
        /// server socket closes last, which makes a pending EndAccept throw the
        /// ObjectDisposedException that AcceptCallback returns on.
        /// </summary>
        public void CloseAll()
        {
            try
            {
                lock (items)
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        IO_SocketListenClientInstanceItem item;
                        item = items[i];

                        item.deadWood = true;
                        try
                        {
                            item.socket.Shutdown(SocketShutdown.Both);
                        }
                        catch { }
                        try
                        {
                            item.socket.Close();
                        }
                        catch { }
                        item.socket.Dispose();
                    }
                }
            }
            catch { }

            
            try
            {
                onOpen = null;
                onClose = null;
                onMessage = null;
                onBinary = null;
                onError = null;

            }
            catch { }

            CleanUp();

            try
            {
                if(serverSocket!= null)
                {
                    serverSocket.Close();
                }
            }
            catch { }
        }

        /// <summary>
        /// Flags, closes and removes the client under the list lock; Close sets the flag again.
        /// </summary>
        public void Remove(IO_SocketListenClientInstanceItem client)
        {
            lock (items)
            {
                client.deadWood = true;
                client.Close();
                items.Remove(client);
            }
        }


        public void CleanUp()
        {
            if (_cleanUpActive == true) return;
            try
            {
                _cleanUpActive = true;
                // Cutoff for idle clients. With timeoutSeconds 60 and now 12:00:00 it is 11:59:00,
                // so a client last seen at 11:58:30 is closed and removed while one seen at
                // 11:59:30 stays.
                DateTime timeOut = DateTime.Now.AddSeconds(-timeoutSeconds);

                // Walks backwards so RemoveAt does not shift the entries still to be visited.
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    // Flagged entries are closed again and removed whatever their age. Close
                    // swallows errors from a socket that is already closed.
                    if (items[i].deadWood == true)
                    {
                        items[i].Close();
                        items.RemoveAt(i);
                        continue;
                    }

                    //remove if timeout
                    if (timeoutSeconds > 0 && items[i].lastAccessed < timeOut && items[i].lastAccessed.Year > 1901) //database initial value with date 1901
                    {
                        try
                        {
                            items[i].deadWood = true;
                            items[i].Close();
                            items.RemoveAt(i);
                        }
                        catch { }
                    }
                }
            }
            catch
            { }
            finally
            {
                // Reset in finally so an exception during a pass does not leave CleanUp
                // permanently returning early.
                _cleanUpActive = false;
            }
        }


        public void Add(IO_SocketListenClientInstanceItem client)
        {
            // CleanUp runs before the null check, so even a null client prunes the list. Null is
            // then ignored rather than added.
            CleanUp();

            lock (items)
            {
                if (client == null) return;
                items.Add(client);
            }
        }

        /// <summary>
        /// Same two-pass lookup by handle as the first passes of Find, without the address
        /// fallback. Returns null when no client has the handle.
        /// </summary>
        public IO_SocketListenClientInstanceItem HandleGet(string handle)
        {
            try
            {
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].handle.Equals(handle) == true)
                    {
                        return items[i];
                    }
                }
            }
            catch { }


            try
            {
                lock (items)
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i].handle.Equals(handle) == true)
                        {
                            return items[i];
                        }
                    }
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// The next BeginAccept is issued after the client is set up, even when that setup fails. A
        /// disposed server socket means the listener was closed, so the call returns quietly.
        /// </summary>
        public void AcceptCallback(IAsyncResult AR)
        {
            Socket socket;
            IO_SocketListenClientInstanceItem client = null;
            try
            {
                socket = serverSocket.EndAccept(AR);
            }
            catch (ObjectDisposedException) // I cannot seem to avoid this (on exit when properly closing sockets)
            {
                return;
            }
            try
            {
                CleanUp();
                // The client takes the listener's bufferSize, so every client of one listener gets
                // a buffer of the same length.
                client = new IO_SocketListenClientInstanceItem(socket, bufferSize);
                // Added straight to the list instead of through Add, whose CleanUp was just run on
                // the line above.
                items.Add(client);

                if (onOpen != null)
                {
                    // onOpen runs before the first receive is issued, so a script can set up state
                    // for the client before any data callback fires.
                    onOpen(handle, client.handle, client);
                }

                // The socket itself is the async state. ReceiveCallback reads it back from
                // AsyncState and uses it to find the client.
                socket.BeginReceive(client.buffer, 0, bufferSize, SocketFlags.None, new AsyncCallback(ReceiveCallback), socket);
            }
            catch
            {
                try
                {
                    if (onClose != null)
                    {
                        // client is still null when CleanUp or the client constructor threw, so
                        // onClose then gets null for both client arguments.
                        if (client == null)
                        {
                            onClose(handle, null, null);
                        }
                        else
                        {
                            onClose(handle, client.handle, client);
                        }
                    }
                }
                catch { }
            }

            try
            {
                // State is null here; AcceptCallback reads the listening socket from serverSocket
                // rather than from AsyncState.
                serverSocket.BeginAccept(new AsyncCallback(AcceptCallback), null);
            }
            catch { }
        }

        public void ReceiveCallback(IAsyncResult AR)
        {
            Socket socket = (Socket)AR.AsyncState;
            IO_SocketListenClientInstanceItem client = null;
            try
            {
                // The lookup and the lastAccessed stamp come before EndReceive, so even a
                // completion that ends in a close or an error counts as activity for CleanUp's
                // idle check.
                client = Find(socket);
                if (client != null)
                {
                    client.lastAccessed = DateTime.Now;
                }

                int received = socket.EndReceive(AR);

                // Zero bytes from EndReceive means the peer shut down its side. onClose runs, the
                // socket is closed and the client is removed, and no new receive is issued.
                if (received == 0)
                {
                    try
                    {
                        if (onClose != null)
                        {
                            onClose(handle, client.handle, client);
                        }
                    }
                    catch { }
                    
                    
                    try
                    {
                        socket.Shutdown(SocketShutdown.Both);
                        socket.Close();
                    }
                    catch { }

                    if (client != null)
                    {
                        client.Close();
                        Remove(client);
                    }
                    return;
                }

                byte[] receivedBytes = new byte[received];
                // Copies only the received bytes out of the client's buffer, which the next
                // BeginReceive below writes into again. Each chunk is one receive of at most
                // bufferSize bytes, not a message as the sender framed it.
                Array.Copy(client.buffer, receivedBytes, received);

                if (onMessage != null)
                {
                    string text = System.Text.Encoding.UTF8.GetString(receivedBytes);

                    // The text is cut at the first NUL character. The bytes for ok followed by two
                    // zero bytes reach onMessage as "ok", while onBinary below still gets all four
                    // bytes.
                    if(text.Contains("\0")==true)
                    {
                        //remove 0 byte
                        text = text.Substring(0, text.IndexOf("\0"));
                    }

                    onMessage(handle, client.handle, client, text);
                }

                // When both callbacks are set, onMessage runs first and onBinary second for the
                // same chunk.
                if (onBinary != null)
                {
                    onBinary(handle, client.handle, client, receivedBytes);
                }

                // The next receive is issued only after the callbacks return, so at most one
                // receive is pending per client and chunks arrive in order.
                socket.BeginReceive(client.buffer, 0, bufferSize, SocketFlags.None, new AsyncCallback(ReceiveCallback), socket);
            }
            catch
            {
                // Any exception ends up here, including one thrown by a script callback. The
                // connection is closed the same way as after a zero-byte read, followed by a
                // CleanUp pass.
                try
                {
                    if (onClose != null)
                    {
                        onClose(handle, client.handle, client);
                    }
                }
                catch { }

                try
                {
                    socket.Shutdown(SocketShutdown.Both);
                    socket.Close();
                }
                catch { }

                if (client != null)
                {
                    client.Close();
                    Remove(client);
                    CleanUp();
                }
            }
        }
    }

    /// <summary>
    /// Registry of listeners, looked up by their handle.
    /// </summary>
    public class IO_SocketListenInstanceList
    {
        public List<IO_SocketListenInstanceItem> items = new List<IO_SocketListenInstanceItem>();

        public IO_SocketListenInstanceList()
        {

        }

        /// <summary>
        /// Two passes by handle, first without the list lock and then with it. Returns null when no
        /// listener matches.
        /// </summary>
        public IO_SocketListenInstanceItem HandleGet(string handle)
        {
            try
            {
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].handle.Equals(handle) == true)
                    {
                        return items[i];
                    }
                }
            }
            catch { }


            try
            {
                lock (items)
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i].handle.Equals(handle) == true)
                        {
                            return items[i];
                        }
                    }
                }
            }
            catch { }

            return null;
        }


        /// <summary>
        /// Removes flagged listeners only; it neither closes them nor calls their CloseAll.
        /// </summary>
        public void CleanUp()
        {
            try
            {
                lock (items)
                {
                    for (int i = items.Count - 1; i >= 0; i--)
                    {
                        if (items[i].deadWood == true)
                        {
                            items.RemoveAt(i);
                            continue;
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Flags each listener and calls its CloseAll, swallowing each one's exception so the rest
        /// still close. Every listener is flagged, so the CleanUp at the end empties the list.
        /// </summary>
        public void CloseAll()
        {
            try
            {
                lock (items)
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        IO_SocketListenInstanceItem item;
                        item = items[i];

                        item.deadWood = true;
                        try
                        {
                            item.CloseAll();
                        }
                        catch { }
                    }
                }
            }
            catch { }

            CleanUp();
        }
    }
}
