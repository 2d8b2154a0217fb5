/*
 * Wraps WebSocket4Net client connections behind string handles for scripts. Create builds an
 * unopened WebSocket, optionally with a client certificate, and registers it in the context's
 * shared IO_WebSocketClientInstanceList. The On* setters store script callbacks on the item, and
 * Open wires the socket's events to those callbacks before connecting. Send, close and lookup
 * calls then resolve the handle, or take the WebSocket that a callback received. The list reuses
 * or removes items once they are marked deadWood, working under a lock on its items.
 */
using Jint;
using Jint.Native;
using Jint.Native.Function;
using Jint.Native.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using WebSocket4Net;

namespace galrarix.Library.JintExtend
{
    public class IO_WebSocketClientInstanceItem
    {
        /// <summary>
        /// Set when the item is closed or removed; Add reuses such slots and CleanUp drops them.
        /// </summary>
        public bool deadWood;
        public WebSocket client;
        /// <summary>
        /// Random GUID string, used as the handle returned to scripts.
        /// </summary>
        public string handle = Guid.NewGuid().ToString();
        /// <summary>
        /// Script callbacks are read when each event fires, so they may be set before or after
        /// Open.
        /// </summary>
        public Func<WebSocket, JsValue> onOpen;
        public Func<WebSocket, JsValue> onClose;
        public Func<WebSocket, string, JsValue> onError;
        public Func<WebSocket, string, JsValue> onMessage;
        public Func<WebSocket, byte[], JsValue> onBinary;
    }
    public class IO_WebSocketClientInstanceList
    {
        public List<IO_WebSocketClientInstanceItem> items = new List<IO_WebSocketClientInstanceItem>() ;
        public IO_WebSocketClientInstanceItem HandleGet(string handle)
        {
            // The first scan runs without the lock; if the list changes under it and throws, the
            // scan is repeated under the lock. An unknown handle gives null.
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
            return null;
        }
        public string Add(IO_WebSocketClientInstanceItem i)
        {
            // Marked items are removed before the new one is placed; a slot still marked deadWood
            // inside the lock is then overwritten instead of growing the list.
            CleanUp();
            lock (items)
            {
                try
                {
                    for (int k = 0; k < items.Count; k++)
                    {
                        if (items[k].deadWood)
                        {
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
        public void Remove(IO_WebSocketClientInstanceItem i)
        {
            // Only marks the item; its socket is closed and the entry removed by the next CleanUp.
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
                        IO_WebSocketClientInstanceItem i = items[k];
                        i.deadWood = true;
                        i.client.Close();
                        i.client.Dispose();
                    }
                }
            }
            catch { }
            // CleanUp takes the lock itself and removes the items marked above.
            CleanUp();
        }
        public void Close(IO_WebSocketClientInstanceItem i)
        {
            try 
            {
				// Marking comes first, so even if Close or Dispose throws, CleanUp still drops the
				// item.
				i.deadWood = true;
                i.client.Close();
                i.client.Dispose();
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
                    // Walks backwards so that RemoveAt does not shift entries not yet visited.
                    for (int i = items.Count - 1; i >= 0; i--) 
                    {
						if (items[i].deadWood)
                        {
                            try
                            {
                                // Sockets may already be closed by Close or CloseAll; errors from
                                // closing them again are ignored.
                                items[i].client.Close();
                                items[i].client.Dispose();
                            }
                            catch { }
                            items.RemoveAt(i);
                        }
					}
                }
            }
            catch { }
        }
    }
    public class IO_WebSocketClient
    {
        private Sys_Context context;
        public IO_WebSocketClient(Sys_Context context)
        {
            this.context = context;
        }
        /// <summary>
        /// Returns null for an unknown handle; SocketGet and Close(handle) catch the resulting
        /// exception, the other callers do not.
        /// </summary>
        public IO_WebSocketClientInstanceItem HandleGet(string handle)
        {
            return this.context.instances.webSocketClient.HandleGet(handle);
        }
        public string Create(string address)
        {
            return this.Create(address, null, null);
        }
        public string Create(string address, string certificateFilePath, string certPwd)
        {
            if (this.context.Aborted())
            {
                return null;
            }
            if (address == null || address.Trim().Length == 0)
            {
                return null;
            }

            IO_WebSocketClientInstanceItem wsChild = new IO_WebSocketClientInstanceItem();
            if (wsChild.client == null)
            {
                // The socket is only constructed here; no connection is made until Open.
                wsChild.client = new WebSocket(address);

            }
            if (certificateFilePath != null && certificateFilePath.Trim().Length > 0)
            {
                // With a password the file is loaded as an X509Certificate2, which can read a
                // key-bearing file; without one, only the certificate is read from the file.
                wsChild.client.Security.Certificates.Add(certPwd != null ? new X509Certificate2(certificateFilePath, certPwd) : X509Certificate.CreateFromCertFile(certificateFilePath));
            }
            if (context.instances.webSocketClient == null)
            {
                context.instances.webSocketClient = new IO_WebSocketClientInstanceList();
            }
            return context.instances.webSocketClient.Add(wsChild);
        }
        public void OnOpen(string handle,  Func<WebSocket, JsValue> o)
        {
            this.HandleGet(handle).onOpen = o;
        }
        public void OnClose(string handle, Func<WebSocket, JsValue> o)
        {
            this.HandleGet(handle).onClose = o;
        }
        public void OnError(string handle, Func<WebSocket, string, JsValue> o)
        {
            this.HandleGet(handle).onError = o;
        }
        public void OnMessage(string handle, Func<WebSocket, string, JsValue> o)
        {
            this.HandleGet(handle).onMessage = o;
        }
        public void OnBinary(string handle, Func<WebSocket, byte[], JsValue> o)
        {
            this.HandleGet(handle).onBinary = o;
        }
        public void Open(string handle)
        {
            if (this.context.Aborted())
            {
                return;
            }
            IO_WebSocketClientInstanceItem wsInstance = HandleGet(handle);

            // Each call adds another set of handlers to the socket's events, and the handlers read
            // the item's callback fields when the event fires.
            wsInstance.client.Opened += delegate (object s, System.EventArgs e) 
            {
                WebSocket sc = (s as WebSocket);
                
                if(wsInstance.onOpen != null) {
                    wsInstance.onOpen(sc);
                }
            };
            wsInstance.client.Closed += delegate (object s, System.EventArgs e) 
            {
                WebSocket sc = (s as WebSocket);
                if (wsInstance.onClose != null)
                {
                    wsInstance.onClose(sc);
                }
            };
            wsInstance.client.Error += delegate (object s, SuperSocket.ClientEngine.ErrorEventArgs e) 
            {
                WebSocket sc = (s as WebSocket);
                if (wsInstance.onError != null)
                {
                    // Only the exception message reaches the script.
                    wsInstance.onError(sc, e.Exception.Message);
                }
            };
            wsInstance.client.MessageReceived += delegate (object s, MessageReceivedEventArgs e) 
            { 
                WebSocket sc = (s as WebSocket);
                if (wsInstance.onMessage != null)
                {
                    wsInstance.onMessage(sc, e.Message);
                }
            };
            wsInstance.client.DataReceived += delegate (object s, DataReceivedEventArgs e) 
            {
                WebSocket sc = (s as WebSocket);
                if (wsInstance.onBinary != null)
                {
                    // Binary frames arrive through DataReceived and text frames through
                    // MessageReceived.
                    wsInstance.onBinary(sc, e.Data);
                }
            };

            // Connection results are reported through the Opened, Error and Closed handlers
            // attached above.
            wsInstance.client.Open();
        }
        /// <summary>
        /// Returns null when the handle is unknown, because the exception from the failed lookup is
        /// caught.
        /// </summary>
        public WebSocket SocketGet(string handle)
        {
            try 
            {
                return HandleGet(handle).client;
            }
            catch { }
            return null;
        }
        /// <summary>
        /// Closes the socket but leaves the item unmarked, so it stays in the list until Remove,
        /// Close(item) or CloseAll marks it.
        /// </summary>
        public void Close(string handle)
        {
            try
            {
                HandleGet(handle).client.Close();
            }
            catch { }
        }
        public void Close(WebSocket socket)
        {
            try
            {
                socket.Close();
            }
            catch { }
        }
        /// <summary>
        /// The WebSocket overloads suit callbacks, which receive the socket rather than a handle.
        /// </summary>
        public void SendText(WebSocket socket, string message)
        {
            if (this.context.Aborted())
            {
                return;
            }
            if (message == null)
            {
                return;
            }
            // A string is sent as a text frame.
            socket.Send(message);
        }
        public void SendText(string handle, string message)
        {
            if (this.context.Aborted())
            {
                return;
            }
            if (message == null)
            {
                return;
            }
            HandleGet(handle).client.Send(message);
        }

        public void SendHex(WebSocket socket, string hexContent)
        {
            if (this.context.Aborted())
            {
                return;
            }
            if (hexContent == null || hexContent.Length == 0)
            {
                return;
            }
            // The hex text is converted by Data.HexToArray and sent as binary; the byte overload
            // repeats the abort and null checks.
            byte[] bytes = Data.HexToArray(hexContent);
            SendBytes(socket, bytes);
        }

        public void SendHex(string handle, string hexContent)
        {
            if (this.context.Aborted())
            {
                return;
            }
            if (hexContent == null || hexContent.Length == 0)
            {
                return;
            }
            byte[] bytes = Data.HexToArray(hexContent);
            SendBytes(handle, bytes);
        }
        public void SendBytes(WebSocket socket, byte[] message)
        {
            if (this.context.Aborted())
            {
                return;
            }
            if (message == null)
            {
                return;
            }
            // Sends the whole array as one binary message.
            socket.Send(message, 0, message.Length);
        }
        public void SendBytes(string handle, byte[] message)
        {
            if (this.context.Aborted())
            {
                return;
            }
            if (message == null)
            {
                return;
            }
            HandleGet(handle).client.Send(message, 0, message.Length);
        }
    }
}
