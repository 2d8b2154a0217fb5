/*
 * Keeps a registry of Fleck WebSocket servers, each reached by a random GUID string handle.
 * Lookups by handle, or by the id of an accepted connection, first scan the list without the lock
 * and repeat the scan under the lock if the first pass throws. Add reuses the slot of a dead item
 * before appending. Remove only sets the dead flag, while Close and CloseAll also close every
 * accepted connection, clear the connection list and dispose the server.
 */
using Jint;
using Jint.Native;
using Jint.Native.Function;
using Jint.Native.Json;
using System;
using System.Collections.Generic;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;

namespace galrarix.Library.JintExtend
{
    /// <summary>
    /// One listening server and the connections it has accepted; the callbacks are script
    /// functions.
    /// </summary>
    public class IO_WebSocketServerInstanceItem
    {
        /// <summary>
        /// Disposed and then set to null by Close and CloseAll.
        /// </summary>
        public Fleck.WebSocketServer server;
        /// <summary>
        /// SocketIdGet accepts a null list and null entries in it.
        /// </summary>
        public List<Fleck.IWebSocketConnection> clients;
        public bool deadWood;
        /// <summary>
        /// HandleGet compares handles with ordinal, case-sensitive string equality, so "ab12…" does
        /// not match "AB12…".
        /// </summary>
        public string handle = Guid.NewGuid().ToString();
       
        /// <summary>
        /// Each callback takes the connection concerned and returns a script value.
        /// </summary>
        public Func<Fleck.IWebSocketConnection, JsValue> onOpen;
        public Func<Fleck.IWebSocketConnection, JsValue> onClose;
        public Func<Fleck.IWebSocketConnection, string, JsValue> onError;
        public Func<Fleck.IWebSocketConnection, string, JsValue> onMessage;
        public Func<Fleck.IWebSocketConnection, byte[], JsValue> onBinary;
        /// <summary>
        /// onPing and onPong take the raw payload bytes of the control frame.
        /// </summary>
        public Func<Fleck.IWebSocketConnection, byte[], JsValue> onPing;
        public Func<Fleck.IWebSocketConnection, byte[], JsValue> onPong;
    }
    public class IO_WebSocketServerInstanceList
    {
        /// <summary>
        /// Writers lock this list; readers scan it without the lock first.
        /// </summary>
        public List<IO_WebSocketServerInstanceItem> items = new List<IO_WebSocketServerInstanceItem>();
        /// <summary>
        /// Dead items are not skipped here, unlike in SocketIdGet, so a closed server's handle
        /// still resolves until Add reuses its slot.
        /// </summary>
        public IO_WebSocketServerInstanceItem HandleGet(string handle)
        {
            try
            {
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].handle.Equals(handle))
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
                        if (items[i].handle.Equals(handle))
                        {
                            return items[i];
                        }
                    }
                }
            }
            catch { }
            // Reached for an unknown handle, or when both passes throw.
            return null;
        }
        /// <summary>
        /// Finds the server that owns a connection by its connection id. Dead servers are skipped,
        /// and the lookup is retried under the lock as in HandleGet.
        /// </summary>
        public IO_WebSocketServerInstanceItem SocketIdGet(Guid id)
        {
            try
            {
                for (int i = 0; i < items.Count; i++)
                {
                    // A server marked dead no longer claims its connections, even before its
                    // connection list is cleared.
                    if (!items[i].deadWood && items[i].clients != null)
                    {
                        for (int k = 0; k < items[i].clients.Count; k++)
                        {
                            if (items[i].clients[k] != null && items[i].clients[k].ConnectionInfo != null)
                            {
                                if (items[i].clients[k].ConnectionInfo.Id.Equals(id))
                                {
                                    // Returns the owning server item, not the connection; callers
                                    // must locate the connection themselves.
                                    return items[i];
                                }
                            }
                        }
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
                        if (!items[i].deadWood && items[i].clients != null)
                        {
                            for (int k = 0; k < items[i].clients.Count; k++)
                            {
                                if (items[i].clients[k] != null && items[i].clients[k].ConnectionInfo != null)
                                {
                                    if (items[i].clients[k].ConnectionInfo.Id.Equals(id))
                                    {
                                        return items[i];
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch { }
            return null;
        }
        /// <summary>
        /// A dead slot is overwritten in place, so list positions are reused; there is no CleanUp
        /// on the server list.
        /// </summary>
        public string Add(IO_WebSocketServerInstanceItem i)
        {
            // Holding the lock across both the scan and the append stops two concurrent Adds from
            // claiming the same dead slot.
            lock (items)
            {
                try
                {
                    for (int k = 0; k < items.Count; k++)
                    {
                        if (items[k].deadWood)
                        {
                            // Example: with [A live, B dead, C live], Add(D) gives [A, D, C], and
                            // B's handle stops resolving.
                            items[k] = i;
                            return i.handle;
                        }
                    }
                }
                catch { }
                items.Add(i);
                return i.handle;
            }
        }
        /// <summary>
        /// Connections stay open and the server is not disposed.
        /// </summary>
        public void Remove(IO_WebSocketServerInstanceItem i)
        {
            i.deadWood = true;
        }
        public void CloseAll()
        {
            try
            {
                lock (items)
                {
                    for (int k = 0; k < items.Count; k++)
                    {
                        IO_WebSocketServerInstanceItem i = items[k];
                        // The flag is set before any disposal, so the slot is reusable by Add even
                        // if a later step throws.
                        i.deadWood = true;
                        // Each client close is guarded on its own, so one failing connection does
                        // not stop the others.
                        for (int j = 0; j < i.clients.Count; j++)
                        {
                            try
                            {
                                i.clients[j].Close();
                            }
                            catch { }
                        }
                        // Once the list is cleared, SocketIdGet finds nothing for this server's
                        // old connection ids.
                        i.clients.Clear();
                        // The server is set to null after disposal, so a later Close on this item
                        // throws inside its try block and does nothing.
                        if (i.server != null)
                        {
                            i.server.Dispose();
                        }
                        i.server = null;
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Runs the same steps as CloseAll for a single item, without taking the list lock.
        /// </summary>
        public void Close(IO_WebSocketServerInstanceItem i)
        {
            try
            {
                i.deadWood = true;
                for (int j = 0; j < i.clients.Count; j++)
                {
                    try
                    {
                        i.clients[j].Close();
                    }
                    catch { }
                }
                i.clients.Clear();
                // On an item already closed, the server is null, so this throws and the catch ends
                // the method after the list was cleared again.
                i.server.Dispose();
                i.server = null;
            }
            catch { }
        }
    }
}
