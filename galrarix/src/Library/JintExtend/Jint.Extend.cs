/*
 * Exposes host services to scripts run by the Jint engine: a Fleck WebSocket server manager, a
 * browser-style console that buffers or displays log output in test mode, an XMLHttpRequest
 * look-alike built on HttpWebRequest, and a JSON converter for ExpandoObject that the console
 * uses. The WebSocket wrapper keeps no servers itself. Every server lives in an item stored in the
 * shared context's instance list and is addressed by the string handle that Create returns.
 * Scripts call Create, register On* handlers, then Open; Fleck events come back through private
 * callbacks that find the item and invoke the script delegates. The XMLHttpRequest follows open,
 * setRequestHeader, send, and then reads status and responseText inside onreadystatechange.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.Script.Serialization;

using System.Windows.Forms;

using System.Xml.XPath;

using galrarix.Eval;
using Jint;
using Jint.Runtime;
using galrarix.Library.JintExtend;
using Newtonsoft.Json;
using Microsoft.VisualBasic;
using Renci.SshNet;
using Jint.Native;
using Jint.Native.Object;
using System.Security.Cryptography.X509Certificates;
using Fleck;

using MQTTnet;

namespace galrarix.Library.JintExtend
{
    /// <summary>
    /// Script-facing wrapper around Fleck servers. It holds only the context; servers, clients and
    /// handlers sit in IO_WebSocketServerInstanceItem entries of context.instances.webSocketServer,
    /// so several servers can run side by side, each reached by its handle.
    /// </summary>
    public class IO_WebSocketServer
    {
        private Sys_Context context;
        public IO_WebSocketServer(Sys_Context context)
        {
            this.context = context;
        }

        /// <summary>
        /// Looks the item up in the shared list. Create is what creates that list, so this relies
        /// on Create having run in the same context.
        /// </summary>
        public IO_WebSocketServerInstanceItem HandleGet(string handle)
        {

                return (this.context.instances.webSocketServer.HandleGet(handle));

        }
        /// <summary>
        /// Maps a live connection back to its server item through the Fleck connection id. Event
        /// callbacks receive only the socket, and this is how they reach the script handlers.
        /// </summary>
        public IO_WebSocketServerInstanceItem SocketGet(IWebSocketConnection socket)
        {

                return (this.context.instances.webSocketServer.SocketIdGet(socket.ConnectionInfo.Id));
            
        }

        public void OnOpen(string handle, Func<IWebSocketConnection, JsValue> o)
        {
            // Stores the script handler on the item. Callbacks read these fields each time an
            // event fires, so handlers can be set before or after Open. Replacing a handler takes
            // effect from the next event; the other On* setters work the same way.
            this.HandleGet(handle).onOpen = o;
        }
        public void OnClose(string handle, Func<IWebSocketConnection, JsValue> o)
        {
            this.HandleGet(handle).onClose = o;
        }
        public void OnError(string handle, Func<IWebSocketConnection, string, JsValue> o)
        {
            this.HandleGet(handle).onError = o;
        }
        public void OnMessage(string handle, Func<IWebSocketConnection, string, JsValue> o)
        {
            this.HandleGet(handle).onMessage = o;
        }
        public void OnBinary(string handle, Func<IWebSocketConnection, byte[], JsValue> o)
        {
            this.HandleGet(handle).onBinary = o;
        }

        public void OnPing(string handle, Func<IWebSocketConnection, byte[], JsValue> o)
        {
            this.HandleGet(handle).onPing = o;
        }
        public void OnPong(string handle, Func<IWebSocketConnection, byte[], JsValue> o)
        {
            this.HandleGet(handle).onPong = o;
        }

        public string Create(string address)
        {
            // Plain listener with no certificate; delegates to the three-argument overload.
            return (this.Create(address, null, null));
        }

        /// <summary>
        /// Builds a new server item, registers it and returns its handle. It returns null when the
        /// context is aborted or the address is null, empty or whitespace. Nothing listens until
        /// Open is called with the returned handle.
        /// </summary>
        public string Create(string address, string certificateFilePath, string certPwd)
        {
            if (this.context.Aborted()) return null;
            if (address == null || address.Trim().Length == 0) return (null);

            IO_WebSocketServerInstanceItem item = new IO_WebSocketServerInstanceItem();
            if (item.clients == null)
            {
                item.clients = new List<IWebSocketConnection>();
            }
            if (item.server == null)
            {
                item.server = new WebSocketServer(address);
            }
            // A non-blank path loads an X509Certificate2 from that file with the given password,
            // which enables TLS on the listener. A null or blank path leaves the server without a
            // certificate.
            if (certificateFilePath != null && certificateFilePath.Trim().Length > 0)
            {
                item.server.Certificate = new X509Certificate2(certificateFilePath, certPwd);
            }

            // The shared list is created on first use, so the first Create in a context also sets
            // up the lookup that HandleGet and SocketGet depend on.
            if (this.context.instances.webSocketServer == null)
            {

                    this.context.instances.webSocketServer = new IO_WebSocketServerInstanceList();
                
            }

            // Lets Fleck restart the listener after a listen error instead of leaving the server
            // stopped.
            item.server.RestartAfterListenError = true;

            return (this.context.instances.webSocketServer.Add(item));

        }



        /// <summary>
        /// Starts listening for a handle created earlier. Fleck calls the given action once for
        /// each incoming connection, and that is where the connection's events are wired.
        /// </summary>
        public void Open(string handle)
        {
            if (this.context.Aborted()) return;

            Action<IWebSocketConnection> x = delegate (IWebSocketConnection socket)
            {
                CallbackOnWebSocketConnection(handle, socket);

            };
            this.HandleGet(handle).server.Start(x);
        }

        /// <summary>
        /// Attaches the per-connection event handlers. The handle is captured so OnOpen can find
        /// the item by handle, while every other event finds it through SocketGet. When the context
        /// is already aborted nothing is wired, so that connection raises no script events.
        /// </summary>
        private void CallbackOnWebSocketConnection(string handle, IWebSocketConnection socket)
        {
            if (this.context.Aborted()) return;

            socket.OnError = delegate (Exception ex)
            {
                CallbackOnError(socket, ex);
            };

            socket.OnOpen = delegate
            {
                CallbackOnOpen(handle, socket);

            };
            socket.OnClose = delegate
            {
                CallbackOnClose(socket);
            };


            socket.OnMessage = delegate (string message)
            {
                CallbackOnMessage(socket, message);

            };
            socket.OnBinary = delegate (byte[] message)
            {
                CallbackOnBinary(socket, message);

            };

            socket.OnPong = delegate (byte[] message)
            {
                CallbackOnPong(socket, message);

            };
            socket.OnPing = delegate (byte[] message)
            {
                CallbackOnPing(socket, message);

            };
        }
        /// <summary>
        /// Closes one connection and drops it from its server's client list, matching by connection
        /// id. Every exception is swallowed, so closing a socket whose item can't be found returns
        /// quietly.
        /// </summary>
        public void Close(IWebSocketConnection socket)
        {
            try
            {
                IO_WebSocketServerInstanceItem item = this.SocketGet(socket);
                if (item == null) return;
                // Locking the item serialises this with the broadcast methods and Close(handle),
                // which lock the same object while walking the client list.
                lock(item)
                {
                    try
                    {
                        for (int i = 0; i < item.clients.Count; i++)
                        {
                            if (item.clients[i].ConnectionInfo.Id.Equals(socket.ConnectionInfo.Id))
                            {
                                try
                                {

                                    item.clients[i].Close();
                                    item.clients.RemoveAt(i);
                                }
                                catch
                                {
                                }
                            }
                            
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Shuts a whole server down: it closes every client, marks the item deadWood, clears the
        /// list, disposes the Fleck server and nulls it. Errors from single clients are ignored so
        /// one broken connection doesn't stop the rest from closing. Once the item has no server,
        /// listening again needs a new Create.
        /// </summary>
        public void Close(string handle)
        {
            try { 
                IO_WebSocketServerInstanceItem item = this.HandleGet(handle);
                if (item == null) return;
                lock(item)
                {
                    try
                    {

                        for (int i = 0; i < item.clients.Count; i++)
                        {
                            try
                            {

                                item.clients[i].Close();
                            }
                            catch
                            {
                            }
                        }
                    }
                    catch
                    {
                    }

                    item.deadWood = true;
                    item.clients.Clear();
                    item.server.Dispose();
                    item.server = null;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Broadcasts text to every client and returns how many Send calls returned without
        /// throwing. Send returns a Task, so a later asynchronous failure is still counted; with
        /// three clients where one throws at once, the result is 2. It returns 0 when aborted, when
        /// the message is null or when HandleGet returns null.
        /// </summary>
        public int SendTextAll(string handle, string message)
        {
            if (this.context.Aborted()) return (0);
            if (message == null) return (0);

            IO_WebSocketServerInstanceItem item = this.HandleGet(handle);
            if (item == null) return (0);

            int cc = 0;
            lock(item)
            {
                for (int i = 0; i < item.clients.Count; i++)
                {
                    try
                    {
                        item.clients[i].Send(message);
                        cc++;
                    }
                    catch
                    {
                    }
                }
            }
            return (cc);
        }

        /// <summary>
        /// Sends to one connection and hands back Fleck's Task. A null result means nothing was
        /// sent because the context was aborted or an argument was null.
        /// </summary>
        public Task SendText(IWebSocketConnection socket, string message)
        {
            if (this.context.Aborted()) return (null);
            if (socket == null) return (null);
            if (message == null) return (null);

            return (socket.Send(message));

        }
        /// <summary>
        /// Same counting as SendTextAll, but each client gets a binary frame with the byte array.
        /// </summary>
        public int SendBytesAll(string handle, byte[] message)
        {
            if (this.context.Aborted()) return (0);
            if (message == null) return (0);

            IO_WebSocketServerInstanceItem item = this.HandleGet(handle);
            if (item == null) return (0);

            int cc = 0;
            lock (item)
            {
                for (int i = 0; i < item.clients.Count; i++)
                {
                    try
                    {
                        item.clients[i].Send(message);
                        cc++;
                    }
                    catch
                    {
                    }
                }
            }
            return (cc);
        }
        /// <summary>
        /// Goes through SendHex for each client, so the hex text is decoded once per client.
        /// Counting works as in SendTextAll.
        /// </summary>
        public int SendHexAll(string handle, string hexContent)
        {
            if (this.context.Aborted()) return (0);
            if (hexContent == null) return (0);

            IO_WebSocketServerInstanceItem item = this.HandleGet(handle);
            if (item == null) return (0);

            int cc = 0;
            lock (item)
            {
                for (int i = 0; i < item.clients.Count; i++)
                {
                    try
                    {
                        this.SendHex(item.clients[i], hexContent);
                        cc++;
                    }
                    catch
                    {
                    }
                }
            }
            return (cc);
        }
        /// <summary>
        /// Decodes the hex text with Data.HexToArray and sends the bytes as a binary frame. Null or
        /// empty text returns null without sending.
        /// </summary>
        public Task SendHex(IWebSocketConnection socket, string hexContent)
        {
            if (this.context.Aborted()) return (null);
            if (hexContent == null || hexContent.Length == 0) return (null);

            byte[] message = Data.HexToArray(hexContent);
            return (this.SendBytes(socket, message));

        }
        public Task SendBytes(IWebSocketConnection socket, byte[] message)
        {
            if (this.context.Aborted()) return (null);
            if (socket == null) return (null);
            if (message == null) return (null);
            return (socket.Send(message));

        }
        /// <summary>
        /// Sends a ping control frame carrying the payload to every client, counted as in
        /// SendTextAll.
        /// </summary>
        public int SendPingAll(string handle, byte[] message)
        {
            if (this.context.Aborted()) return (0);
            if (message == null) return (0);

            IO_WebSocketServerInstanceItem item = this.HandleGet(handle);
            if (item == null) return (0);

            int cc = 0;
            lock (item)
            {
                for (int i = 0; i < item.clients.Count; i++)
                {
                    try
                    {
                        item.clients[i].SendPing(message);
                        cc++;
                    }
                    catch
                    {
                    }
                }
            }
            return (cc);
        }
        public Task SendPing(IWebSocketConnection socket, byte[] message)
        {
            if (this.context.Aborted()) return (null);
            if (socket == null) return (null);
            return (socket.SendPing(message));
        }
        /// <summary>
        /// Sends an unsolicited pong frame to every client, counted the same way.
        /// </summary>
        public int SendPongAll(string handle, byte[] message)
        {
            if (this.context.Aborted()) return (0);
            if (message == null) return (0);

            IO_WebSocketServerInstanceItem item = this.HandleGet(handle);
            if (item == null) return (0);

            int cc = 0;
            lock (item)
            {
                for (int i = 0; i < item.clients.Count; i++)
                {
                    try
                    {
                        item.clients[i].SendPong(message);
                        cc++;
                    }
                    catch
                    {
                    }
                }
            }
            return (cc);
        }
        public Task SendPong(IWebSocketConnection socket, byte[] message)
        {
            if (this.context.Aborted()) return (null);
            if (socket == null) return (null);

            return (socket.SendPong(message));
        }


        /// <summary>
        /// Runs when a connection's handshake completes. The socket joins the client list before
        /// the script handler runs, so broadcasts made inside onOpen already reach the new
        /// connection.
        /// </summary>
        private void CallbackOnOpen(string handle, IWebSocketConnection socket)
        {

            if (this.context.Aborted()) return;
            IO_WebSocketServerInstanceItem item = HandleGet(handle);
            item.clients.Add(socket);
            if (item.onOpen != null) item.onOpen(socket);
        }
        /// <summary>
        /// The script handler runs before the socket leaves the client list, so during onClose the
        /// closing connection still counts in broadcasts.
        /// </summary>
        private void CallbackOnClose(IWebSocketConnection socket)
        {
            IO_WebSocketServerInstanceItem item = this.SocketGet(socket);
            if (item == null) return;

            if (item.onClose != null) item.onClose(socket);
            if(item.clients != null) item.clients.Remove(socket);
        }

        /// <summary>
        /// Passes only the exception message to the script. With no onError handler, the error is
        /// rethrown as a new Exception carrying just the message, on the thread Fleck raised the
        /// event on. When the item can't be found, the call ends quietly.
        /// </summary>
        private void CallbackOnError(IWebSocketConnection socket, Exception ex)
        {
            IO_WebSocketServerInstanceItem item = this.SocketGet(socket);

            if (item == null) return;

            if (item.onError != null) item.onError(socket, ex.Message);
            else throw new Exception(ex.Message);
        }

        /// <summary>
        /// Forwards a text frame to the script's onMessage handler when one is set; the item is
        /// found by connection id.
        /// </summary>
        private void CallbackOnMessage(IWebSocketConnection socket, string message)
        {
            IO_WebSocketServerInstanceItem item = this.SocketGet(socket);

            if (item.onMessage != null) item.onMessage(socket, message);
        }

        /// <summary>
        /// Binary frames go to onBinary with the byte array as Fleck delivered it.
        /// </summary>
        private void CallbackOnBinary(IWebSocketConnection socket, byte[] message)
        {
            IO_WebSocketServerInstanceItem item = this.SocketGet(socket);

            if (item.onBinary != null) item.onBinary(socket, message);
        }
        /// <summary>
        /// Incoming pings are handed to onPing with their payload.
        /// </summary>
        private void CallbackOnPing(IWebSocketConnection socket, byte[] message)
        {
            IO_WebSocketServerInstanceItem item = this.SocketGet(socket);

            if (item.onPing != null) item.onPing(socket, message);
        }
        /// <summary>
        /// Incoming pongs are handed to onPong with their payload.
        /// </summary>
        private void CallbackOnPong(IWebSocketConnection socket, byte[] message)
        {
            IO_WebSocketServerInstanceItem item = this.SocketGet(socket);

            if (item.onPong != null) item.onPong(socket, message);
        }
    }

    /// <summary>
    /// JavaScriptSerializer converter that writes an ExpandoObject as a JSON object of its members.
    /// It works one way only: Deserialize always throws NotSupportedException.
    /// </summary>
    public class ExpandoJSONConverter : JavaScriptConverter
    {
        public override object Deserialize(IDictionary<string, object> dictionary, Type type, JavaScriptSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override IDictionary<string, object> Serialize(object obj, JavaScriptSerializer serializer)
        {
            // Copies each member into a plain dictionary, which the serializer writes out as
            // object properties. Nested values, including other ExpandoObjects, are serialised by
            // the serializer itself, and it applies this registered converter to them again.
            var result = new Dictionary<string, object>();
            var dictionary = obj as IDictionary<string, object>;
            foreach (var item in dictionary)
                result.Add(item.Key, item.Value);
            return result;
        }

        public override IEnumerable<Type> SupportedTypes
        {
            get
            {
                // Limits the converter to ExpandoObject; every other type keeps the serializer's
                // default handling.
                return new ReadOnlyCollection<Type>(new Type[] { typeof(ExpandoObject) });
            }
        }
    }



    /// <summary>
    /// Script console modelled on the browser one. Every logging method does nothing unless the
    /// context is in test mode and the buffer exists. Output goes to a TextBox when the context
    /// supplies one, and otherwise to an in-memory buffer that ConsoleGet reads back.
    /// </summary>
    public class Console
    {
        /// <summary>
        /// Output buffer, created with an initial capacity of 10,000 chars only in test mode. The
        /// other methods check whether it is null.
        /// </summary>
        public StringBuilder _logConsole;
        /// <summary>
        /// Start times for labelled time() calls, created on first use.
        /// </summary>
        public Dictionary<string, DateTime> timeStartList;
        /// <summary>
        /// Counters for labelled count() calls, created on first use and reported by ConsoleGet.
        /// </summary>
        public Dictionary<string, int> logCountList;
        public int logCount;

        /// <summary>
        /// Start time for the unlabelled timer. It is set at construction, so timeEnd() without an
        /// earlier time() measures from then.
        /// </summary>
        public DateTime timeStart = DateTime.Now;
        private Sys_Context context;

        public Console(Sys_Context context)
        {

            this.context = context;
            if(this.context.testMode) _logConsole = new StringBuilder(10000);
        }

        /// <summary>
        /// Builds the report: a "COUNT: n" line when count() has been called, then one "label: n"
        /// line per labelled counter, then the buffered log. For example, two count() calls plus
        /// count("a") once give "COUNT: 2\na: 1\n" followed by the log. It reads the buffer
        /// directly, so it needs test mode to have created it.
        /// </summary>
        public string ConsoleGet()
        {
            string txt = "";
            if (this.logCount > 0)
            {
                txt += "COUNT: " + this.logCount.ToString() + "\n";
            }
            if (this.logCountList != null)
            {
                foreach (var row in this.logCountList)
                {
                    txt += row.Key + ": " + row.Value.ToString()  + "\n";
                }
            }


            return (txt + _logConsole.ToString());
        }

        /// <summary>
        /// Formats one value for the log. Null becomes "&lt;null&gt;", an ExpandoObject becomes
        /// JSON through ExpandoJSONConverter with no length limit, and anything else uses its own
        /// ToString.
        /// </summary>
        public string ConvertToString(object obj)
        {
            if (obj == null) return ("<null>");
            if (obj is ExpandoObject)
            {
                JavaScriptSerializer ser = new JavaScriptSerializer();
                ser.MaxJsonLength = int.MaxValue;
                ser.RegisterConverters(new[] { new ExpandoJSONConverter() });
                return ser.Serialize(obj);
            }


            return (obj.ToString());
        }

        /// <summary>
        /// Writes the category followed by the text as one line. When a TextBox is configured the
        /// line goes to the box instead of the buffer, and only a TextBox target is written to.
        /// </summary>
        public void AddToLog(string cat, object message)
        {
            if (!this.context.testMode) return;
            if (_logConsole == null) return;

            string txt = cat + this.ConvertToString(message);
            if (this.context.logConsoleTextBox != null)
            {
                try
                {


                    if (this.context.logConsoleTextBox is TextBox)
                    {
                        TextBox textBox = this.context.logConsoleTextBox as TextBox;

                        // A call from another thread is marshalled to the UI thread by invoking
                        // this same method there with the original arguments, so the value is
                        // formatted again on that thread.
                        if (textBox.InvokeRequired) textBox.Invoke(new Action<string, object>(AddToLog), cat, message);
                        else
                        {
                            // Keeps the box bounded: past 300,000 characters its content is
                            // replaced by a notice line before the new text is appended.
                            if (textBox.Text.Length > 300000)
                            {
                                textBox.Text = "Console length too long > 300,000 so resetting\r\n";
                            }
                            textBox.Text += txt + "\r\n";
                            // Moving the caret to the end and scrolling keeps the newest line
                            // visible. DoEvents lets the box repaint while a long-running script
                            // keeps the UI thread busy.
                            textBox.SelectionStart = textBox.Text.Length;
                            textBox.ScrollToCaret();
                            Application.DoEvents();

                        }
                    }
                    }
                catch
                {

                }
            }
            else
            {
                // The buffer gets the same 300,000-character limit; clearing it drops every
                // earlier line, not just the oldest ones.
                if (_logConsole.Length > 300000)
                {
                    _logConsole.Clear();
                    _logConsole.Append("Console length too long > 300,000 so resetting\n");
                }
                _logConsole.Append(txt + "\n");
            }

            
        }

        /// <summary>
        /// Turns a script value into text. Null and undefined are spelled out, strings and numbers
        /// use their own text, and anything else is converted to a CLR object and serialised with
        /// Json.NET. JSON that begins with "{" is marked, so {a:1} logs as JSON: {"a":1}, while
        /// ["x"] logs as ["x"] and true as true. If serialisation throws, the value's ToString is
        /// used. error, info and assert repeat these steps with their own prefixes.
        /// </summary>
        public void log(JsValue messageJs)
        {
            if (!this.context.testMode) return;
            if (_logConsole == null) return;

            string message = "";
            if (messageJs != null && messageJs != JsValue.Undefined)
            {

                if (messageJs.IsNull()) message = "null";
                else if (messageJs.IsUndefined()) message = "undefined";
                else if(messageJs.IsString() || messageJs.IsNumber() || messageJs.IsNumber()) message = messageJs.ToString();
                else
                {
                    try
                    {
                        message = Newtonsoft.Json.JsonConvert.SerializeObject(messageJs.ToObject());
                        if (message.StartsWith("{")) message = "JSON: " + message;
                    }
                    catch
                    {
                        message = messageJs.ToString();
                    }
                }
            }
            else if (messageJs == null) message = "null";
            else if (messageJs == JsValue.Undefined) message = "Undefined";

            this.AddToLog("LOG: ", message);
        }

        /// <summary>
        /// Overload for plain CLR values; ConvertToString does the formatting.
        /// </summary>
        public void log(object message)
        {
            if (!this.context.testMode) return;
            if (_logConsole == null) return;
            this.AddToLog("LOG: ", message);
        }



        /// <summary>
        /// Same formatting as log(JsValue), written with the "ERROR: " prefix.
        /// </summary>
        public void error(JsValue messageJs)
        {
            if (!this.context.testMode) return;
            if (_logConsole == null) return;

            string message = "";
            if (messageJs != null && messageJs != JsValue.Undefined)
            {

                if (messageJs.IsNull()) message = "null";
                else if (messageJs.IsUndefined()) message = "undefined";
                else if (messageJs.IsString() || messageJs.IsNumber() || messageJs.IsNumber()) message = messageJs.ToString();
                else
                {
                    try
                    {
                        message = Newtonsoft.Json.JsonConvert.SerializeObject(messageJs.ToObject());
                        if (message.StartsWith("{")) message = "JSON: " + message;
                    }
                    catch
                    {
                        message = messageJs.ToString();
                    }
                }
            }
            else if (messageJs == null) message = "null";
            else if (messageJs == JsValue.Undefined) message = "Undefined";

            this.AddToLog("ERROR: ", message);

        }
        public void error(object message)
        {
            if (!this.context.testMode) return;
            if (_logConsole == null) return;
            this.AddToLog("ERROR: ", message);
            
        }

        /// <summary>
        /// Same formatting as log(JsValue), written with the "INFO: " prefix.
        /// </summary>
        public void info(JsValue messageJs)
        {
            if (!this.context.testMode) return;
            if (_logConsole == null) return;

            string message = "";
            if (messageJs != null && messageJs != JsValue.Undefined)
            {

                if (messageJs.IsNull()) message = "null";
                else if (messageJs.IsUndefined()) message = "undefined";
                else if (messageJs.IsString() || messageJs.IsNumber() || messageJs.IsNumber()) message = messageJs.ToString();
                else
                {
                    try
                    {
                        message = Newtonsoft.Json.JsonConvert.SerializeObject(messageJs.ToObject());
                        if (message.StartsWith("{")) message = "JSON: " + message;
                    }
                    catch
                    {
                        message = messageJs.ToString();
                    }
                }
            }
            else if (messageJs == null) message = "null";
            else if (messageJs == JsValue.Undefined) message = "Undefined";


            this.AddToLog("INFO: ", message);
        }
        public void info(object message)
        {
            if (!this.context.testMode) return;
            if (_logConsole == null) return;
            this.AddToLog("INFO: ", message);

        }


        /// <summary>
        /// Takes only a message and logs it every time with "ASSERT: "; there is no condition
        /// argument to test.
        /// </summary>
        public void assert(JsValue messageJs)
        {
            if (!this.context.testMode) return;
            if (_logConsole == null) return;

            string message = "";
            if(messageJs != null && messageJs != JsValue.Undefined)
            {

                if (messageJs.IsNull()) message = "null";
                else if (messageJs.IsUndefined()) message = "undefined";
                else if (messageJs.IsString() || messageJs.IsNumber() || messageJs.IsNumber()) message = messageJs.ToString();
                else
                {
                    try
                    {
                        message = Newtonsoft.Json.JsonConvert.SerializeObject(messageJs.ToObject());
                        if (message.StartsWith("{")) message = "JSON: " + message;
                    }
                    catch
                    {
                        message = messageJs.ToString();
                    }
                }
            }
            else if(messageJs == null) message = "null";
            else if (messageJs == JsValue.Undefined) message = "Undefined";

            this.AddToLog("ASSERT: ", message);
        }
        public void assert(object message)
        {
            if (!this.context.testMode) return;
            if (_logConsole == null) return;
            this.AddToLog("ASSERT: ", message);
        }


        /// <summary>
        /// Empties the buffer only. Counters, timers and any TextBox content are kept.
        /// </summary>
        public void clear()
        {
            if (!this.context.testMode) return;
            if (_logConsole == null) return;
            _logConsole.Clear();
        }

        /// <summary>
        /// Restarts the unlabelled timer that timeEnd() reads.
        /// </summary>
        public void time()
        {
            if (!this.context.testMode) return;
            if (_logConsole == null) return;
            this.timeStart = DateTime.Now;
        }
        /// <summary>
        /// Records or restarts the start time for a label. Labels are compared after trimming, so "
        /// a " and "a" share a timer. Once more than 10,000 labels exist every call returns without
        /// change, which caps the table at 10,001 entries.
        /// </summary>
        public void time(object label)
        {
            if (!this.context.testMode) return;
            if (_logConsole == null) return;
            if (label == null) return;
            if (this.timeStartList == null)
            {
                this.timeStartList = new Dictionary<string, DateTime>();
            }
            if (this.timeStartList.Count > 10000) return;
            
            var elabel = label.ToString().Trim();
            if (elabel.Length == 0) return;

            if (this.timeStartList.ContainsKey(elabel))
            {
                this.timeStartList[elabel] = DateTime.Now;
            }
            else
            {
                this.timeStartList.Add(elabel, DateTime.Now);
            }

            return;
        }

        /// <summary>
        /// Logs the seconds since the unlabelled timer started, with four decimals: 1234.5 ms gives
        /// "TIME: 1.2345 seconds". The timer is not reset, so repeated calls measure from the same
        /// start.
        /// </summary>
        public void timeEnd()
        {
            if (!this.context.testMode) return;
            if (_logConsole == null) return;


            TimeSpan ts = DateTime.Now.Subtract(this.timeStart);
            double elapsed = ts.TotalMilliseconds/1000;
            this.AddToLog("TIME: ", string.Format("{0:0.0000}",elapsed) + " seconds");
        }
        /// <summary>
        /// Uses the label itself as the category, for example "load: 0.2500 seconds". An unknown
        /// label logs nothing. The start time is kept, so calling again gives split times.
        /// </summary>
        public void timeEnd(object label)
        {
            if (!this.context.testMode) return;
            if (_logConsole == null) return;
            if (this.timeStartList == null) return;
            if (label == null) return;




            var elabel = label.ToString().Trim();
            if (elabel.Length == 0) return;

            if (this.timeStartList.ContainsKey(elabel))
            {
                DateTime tsStart = this.timeStartList[elabel];
                TimeSpan ts = DateTime.Now.Subtract(tsStart);
                double elapsed = ts.TotalMilliseconds / 1000;
                this.AddToLog(elabel + ": ", string.Format("{0:0.0000}", elapsed) + " seconds");
            }
            return;
        }

        /// <summary>
        /// Unlabelled counter, shown by ConsoleGet as "COUNT: n".
        /// </summary>
        public void count()
        {
            if (!this.context.testMode) return;
            if (_logConsole == null) return;
            this.logCount++;

        }
        /// <summary>
        /// Starts a label at 1 or increments it. Labels are trimmed and capped the same way as
        /// time(label).
        /// </summary>
        public void count(object label)
        {
            if (!this.context.testMode) return;
            if (_logConsole == null) return;
            if (label == null) return;
            if (this.logCountList == null)
            {
                this.logCountList = new Dictionary<string, int>();
            }
            if (this.logCountList.Count > 10000) return;

            var elabel = label.ToString().Trim();
            if (elabel.Length == 0) return;

            if (this.logCountList.ContainsKey(elabel))
            {
                try
                {
                    this.logCountList[elabel]++;
                }
                catch
                {
                }
            }
            else
            {
                this.logCountList.Add(elabel, 1);
            }

            return;
        }




        public void trace()
        {
            if (!this.context.testMode) return;
            if (_logConsole == null) return;

        }
        public void trace(object label)
        {
            if (!this.context.testMode) return;
            if (_logConsole == null) return;

        }



    }

    /// <summary>
    /// Minimal XMLHttpRequest for scripts. open() records the method, url and async flag. send()
    /// merges these with an optional options object and defaults, then starts an asynchronous
    /// HttpWebRequest. The completion callback fills status, headers and responseText before
    /// calling onreadystatechange. Both send paths use Begin* calls, so the stored async flag does
    /// not change how the request runs.
    /// </summary>
    public class XMLHttpRequest
    {

        private Hashtable _open;
        private Dictionary<string, string> _options;
        private ObjectInstance _args;
        private Uri _url;
        private bool _multipart;
        private byte[] _multipartHeader;
        private byte[] _multipartFooter;
        private Dictionary<string, string> _headers;
        private Dictionary<string, List<string>> _postData;

        public static string[] dispatches = new string[] { "LoadStart", "Progress", "UploadProgress", "Load", "Error" };

        private int _status;
        private string _statusText;

        /// <summary>
        /// Static, so cookies are shared by every instance that uses a non-browser transport and
        /// last for the process's lifetime.
        /// </summary>
        private static CookieContainer _cookieContainer = new CookieContainer();

        private HttpWebRequest _req;

        /// <summary>
        /// Collects "Name: value\r\n" lines from responses; _reset does not clear it.
        /// </summary>
        private string _responseHeaders = "";

        /// <summary>
        /// When this is set before send(), the request uses the current user's default network
        /// credentials and pre-authenticates.
        /// </summary>
        public bool UseDefaultCredentials = false;


        public XMLHttpRequest()
        {
            this._reset();
        }

        /// <summary>
        /// Only records the arguments; no request is made until send(). The async flag is stored as
        /// a bool, so the string copy made in _extractOptions gets null for it.
        /// </summary>
        public void open(string method, string url, bool async)
        {
            this._open = new Hashtable();
            this._open["method"] = method;
            this._open["url"] = url;
            this._open["async"] = async;
        }

        public bool withCredentials
        {
            get;
            set;
        }

        /// <summary>
        /// Milliseconds. send() applies it only when it is above zero; otherwise HttpWebRequest's
        /// own default applies.
        /// </summary>
        public int timeout
        {
            get;
            set;
        }


        /// <summary>
        /// Headers are held until send(). Both arguments must be strings or the casts throw, and
        /// Dictionary.Add throws when a second header has the same name (case-sensitive).
        /// </summary>
        public void setRequestHeader(object name, object value)
        {
            this._headers.Add((string)name, (string)value);
        }

        /// <summary>
        /// Collects form fields, and repeated names build up in order: append("k","1") then
        /// append("k","2") gives k mapped to ["1","2"]. It also marks the request as multipart.
        /// </summary>
        public void append(object name, object value)
        {
            _multipart = true;
            List<string> vals;
            if (_postData.TryGetValue((string)name, out vals) == false)
            {
                vals = new List<string>();
            }
            vals.Add((string)value);
            _postData.Remove((string)name);
            _postData.Add((string)name, vals);
        }

        /// <summary>
        /// Stays 0 until a response arrives, then holds the numeric HTTP status code.
        /// </summary>
        public int status
        {
            get
            {
                return this._status;
            }
        }

        public string getStatusText()
        {
            return this._statusText;
        }

        public string getAllResponseHeaders()
        {

            return this._responseHeaders;
        }

        /// <summary>
        /// Cancels an in-flight request and forgets it; does nothing when no request exists.
        /// </summary>
        public void abort()
        {
            if (this._req != null)
            {
                this._req.Abort();
                this._req = null;
            }
        }

        public void send()
        {
            this.send(null);
        }

        /// <summary>
        /// When the argument is a script object, its string properties override what open() set;
        /// any other argument, including null, is ignored. The url must come from open() or from
        /// that object, because new Uri throws on null.
        /// </summary>
        public void send(object o)
        {
            
            this._args = o as ObjectInstance;
            this._options = this._extractOptions(this._args);
            this._url = new Uri(this._options["url"]);

            // With the default "browser" transport the request gets no cookie container; any other
            // transport string attaches the shared static container.
            if (this._options["transport"] == "browser") this._req = (HttpWebRequest)WebRequest.Create(this._url);
            else
            {
                this._req = (HttpWebRequest)WebRequest.Create(this._url);
                this._req.CookieContainer = _cookieContainer;
            }

            this._req.Method = this._options["method"];
            // set request headers
            if (this._headers.Count > 0)
            {
                foreach (string name in this._headers.Keys)
                {
                    if (this._headers[name] != null)
                    {
                        // HttpWebRequest does not accept these restricted headers through its
                        // Headers collection, so they are skipped. Accept and Content-Type are set
                        // through their own properties.
                        switch (name.ToLower())
                        {
                            case "connection":
                                break;
                            case "content-length":
                                break;
                            case "expect":
                                break;
                            case "if-modified-since":
                                break;
                            case "referer":
                                break;
                            case "transfer-encoding":
                                break;
                            case "user-agent":
                                break;
                            case "range":
                                break;
                            case "date":
                                break;
                            case "host":
                                break;
                            case "accept":
                                this._req.Accept = this._headers[name];
                                break;
                            case "content-type":
                                this._req.ContentType = this._headers[name];
                                break;
                            default:
                                this._req.Headers[name] = this._headers[name];
                                break;

                        }
                    }
                }
            }
           
            this._req.ContentLength = 0;
            // Content-Type is set from the mimeType option after the header loop, so it replaces
            // any Content-Type given through setRequestHeader. The default mimeType is an empty
            // string.
            this._req.ContentType = this._options["mimeType"];

            if (this._req.ContentLength == 0)
            {
                if (this.timeout > 0) this._req.Timeout = this.timeout;

                this._req.AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;

                // Installs the certificate callback unless this request already has one.
                if (this._req.ServerCertificateValidationCallback == null)
                {
                    this._req.ServerCertificateValidationCallback = AcceptAllCertifications;
                }
                galrarix.Library.Security.ProtocolTypeSet();
                if (this.UseDefaultCredentials)
                {
                    this._req.UseDefaultCredentials = true;
                    this._req.PreAuthenticate = true;
                    this._req.Credentials = CredentialCache.DefaultNetworkCredentials;
                }
                // send() returns at once; the response is handled later in _responseCallback.
                this._req.BeginGetResponse(new AsyncCallback(this._responseCallback), this._req);
            }
            else
            {
                this._req.BeginGetRequestStream(new AsyncCallback(this._responseCallback), this._req);
            }


           
            
        }

        /// <summary>
        /// Script callback invoked once per send() after the response, or the lack of one, has been
        /// processed. It is always called with a null argument, and readyState reports DONE there.
        /// </summary>
        public Func<JsValue,ObjectInstance> onreadystatechange
        {
            get;
            set;
        }


        /// <summary>
        /// Accepts a server certificate only when validation reported no SSL policy errors.
        /// </summary>
        public static bool AcceptAllCertifications(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certification, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }

        /// <summary>
        /// For HTTP error codes such as 404, the WebException still carries the server's response,
        /// so status and body are recorded for those too. When there is no response at all, for
        /// example after a DNS failure, status, headers and text stay unchanged and the handler is
        /// still called.
        /// </summary>
        private void _responseCallback(IAsyncResult asynchronousResult)
        {
            HttpWebRequest request = (HttpWebRequest)asynchronousResult.AsyncState;
            HttpWebResponse received;
            try
            {
                received = (HttpWebResponse)request.EndGetResponse(asynchronousResult);
            }
            catch (WebException ex)
            {
                received = ex.Response as HttpWebResponse;
            }
            if (received != null)
            using (HttpWebResponse response = received)
            {
                this._status = (int) response.StatusCode;
                this._statusText = response.StatusDescription;
                if (response.SupportsHeaders && response.Headers != null)
                {
                    // Header lines are appended, so repeated send() calls on one instance collect
                    // the headers of every response.
                    foreach (string h in response.Headers.AllKeys)
                    {
                        this._responseHeaders = this._responseHeaders + h + ": " + response.Headers[h] + "\r\n";
                    }
                }
                        using (Stream stream = response.GetResponseStream())
                {
                    // StreamReader decodes as UTF-8 unless a byte-order mark says otherwise; the
                    // response's declared charset is not consulted.
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        this.responseText = reader.ReadToEnd();
                    }
                }
                    
            
                

             }
            if (this.onreadystatechange != null) this.onreadystatechange(null);
        }

        /// <summary>
        /// Always reports DONE (4); no earlier states are tracked.
        /// </summary>
        public int readyState
        {
            get
            {
                return this.DONE;
            }
        }

        /// <summary>
        /// The standard XMLHttpRequest readyState constants, numbered 0 to 4.
        /// </summary>
        public int UNSENT
        {
            get {return(0);}
        }

        public int OPENED
        {
            get { return (1); }
        }

        public int HEADERS_RECEIVED
        {
            get { return (2); }
        }

        public int LOADING
        {
            get { return (3); }
        }

        public int DONE
        {
            get { return (4); }
        }

        public string responseText
        {
            get;
            set;
        }
        /// <summary>
        /// Encodes as UTF-8 without a byte-order mark.
        /// </summary>
        private byte[] _stringToByteArray(String str)
        {
            return new System.Text.UTF8Encoding().GetBytes(str);
        }

        /// <summary>
        /// Builds the option set with this precedence: string properties of the send() object
        /// first, then values from open(), then defaults. For open("get", url, true) with no
        /// object, the result has method "GET", mimeType "", transport "browser" and async null.
        /// </summary>
        private Dictionary<string, string> _extractOptions(ObjectInstance args)
        {
            Dictionary<string, string> defaults = new Dictionary<string, string>() {
                {"url", null},
                {"user", null},
                {"password", null},
                {"method", "POST"},
                {"mimeType", ""},
                {"encoding", "UTF-8"},
                {"responseType", ""},
                {"transport", "browser"}
            };

            Dictionary<string, string> requestOptions = new Dictionary<string, string>();
            string value;

            if(this._open != null)
            {
                foreach (string k in this._open.Keys)
                {
                    // "as string" turns a non-string such as the async bool into null. The key
                    // still counts as present, so the defaults below won't replace it.
                    requestOptions[k] = this._open[k] as string;
                }
            }

            if (args != null)
            {
                foreach (string d in defaults.Keys)
                {
                    // String values in the argument replace any value that open() set for the
                    // same key. Missing or non-string values are skipped.
                    JsValue argValue = args.Get(d);
                    if (argValue.IsString()) requestOptions[d] = argValue.AsString();
                }
            }
            foreach (KeyValuePair<string, string> pair in defaults)
            {
                if(!requestOptions.TryGetValue(pair.Key, out value))
                {
                    requestOptions.Add(pair.Key, pair.Value);
                }
            }

            // Methods are upper-cased, so "post" becomes "POST" before it is assigned to the
            // request.
            requestOptions["method"] = requestOptions["method"].ToUpper();
        
            return requestOptions;
        }

        /// <summary>
        /// Returns the request state to its initial values; the constructor calls it. _req,
        /// _responseHeaders and responseText are not touched.
        /// </summary>
        private void _reset()
        {
            this._status = 0;
            this._multipart = false;
            this._multipartHeader = this._multipartFooter = null;
            this._statusText = "";
            this._options = new Dictionary<string, string>();
            this._headers = new Dictionary<string, string>();

            this._postData = new Dictionary<string, List<string>>();
        }

        
    }
}
