/*
 * Hosts MQTT brokers through MQTTnet for Jint-scripted code, and keeps registries of broker and
 * client instances that scripts reach by handle string. Create builds an IMqttServer and an
 * options builder, wraps them in an item stored in the context's server list and returns that
 * item's handle; scripts then attach callbacks by handle. Open adds retained-message storage and
 * an optional connection validator, builds the options, wires server events to the callbacks and
 * starts the server without waiting. Setters that change builderOptions (validator, message
 * interceptor) only take effect if called before Open, because Open builds the options. Both lists
 * reuse or drop entries by marking them deadWood and sweeping them out in CleanUp under a lock on
 * the list.
 */
using MQTTnet;
using MQTTnet.Adapter;
using MQTTnet.Client;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Jint.Native;
using MQTTnet.Server;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace galrarix.Library.JintExtend
{
    /// <summary>
    /// Registry of broker items for one context, looked up by each item's handle string.
    /// </summary>
    public class IO_MqttServerInstanceList
    {
        /// <summary>
        /// The list object doubles as the lock for Add, CleanUp, CloseAll and the second pass of
        /// HandleGet.
        /// </summary>
        public List<IO_MqttServerInstanceItem> items = new List<IO_MqttServerInstanceItem>();

        /// <summary>
        /// Looks up an item by exact, case-sensitive handle match and returns null if none matches.
        /// The first scan takes no lock. If it throws because the list changed mid-scan, the error
        /// is swallowed and the scan is repeated under the lock. A null handle matches nothing and
        /// yields null.
        /// </summary>
        public IO_MqttServerInstanceItem HandleGet(string handle)
        {
            try
            {
                for (int c = 0; c < items.Count; c++)
                {
                    if (items[c].handle.Equals(handle))
                    {
                        return items[c];
                    }
                }
            }
            catch { }

            // Second pass, run only when the unlocked scan found nothing or threw.
            try
            {
                lock (items)
                {
                    for (int c = 0; c < items.Count; c++)
                    {
                        if (items[c].handle.Equals(handle))
                        {
                            return items[c];
                        }
                    }
                }
            }

            catch { }

            return null;
        }

        /// <summary>
        /// Sweeps deadWood entries first, then either reuses a slot marked deadWood since that
        /// sweep or appends the item. Either way it returns the item's own handle, which scripts
        /// use for every later call.
        /// </summary>
        public string Add(IO_MqttServerInstanceItem i)
        {
            CleanUp();
            lock (items)
            {
                //Find a closed slot with a null server
                try
                {
                    for (int c = 0; c < items.Count; c++)
                    {
                        if (items[c].deadWood)
                        {
                            items[c] = i;
                            return i.handle;
                        }
                    }
                }
                catch { }

                //We failed to find an empty slot, so extend the list...
                items.Add(i);

                return i.handle;
            }
        }

        /// <summary>
        /// Only marks the item. It stays in the list and is still found by HandleGet until the next
        /// CleanUp, which runs from Add, Close or CloseAll.
        /// </summary>
        public void Remove(IO_MqttServerInstanceItem i)
        {
            i.deadWood = true;
        }

        /// <summary>
        /// Stops every broker, waiting at most one second for each. With three brokers that never
        /// finish stopping, this takes about three seconds before the sweep. Because the method is
        /// async void, the caller gets control back at the first await and cannot wait for it to
        /// complete.
        /// </summary>
        public async void CloseAll()
        {
            //Mark all entries for removal
            try
            {
                for (int c = 0; c < items.Count; c++)
                {
                    IO_MqttServerInstanceItem i = items[c];
                    try
                    {
                        // Any exception StopAsync throws right away is caught below. The entry is
                        // marked and unlinked whether or not the stop succeeded.
                        var task = i.server.StopAsync();
                        // WhenAny with a 1000 ms delay caps the wait. A stop that is still running
                        // after that keeps running in the background, and its result is not
                        // observed.
                        await Task.WhenAny(task, Task.Delay(1000));
                    }
                    catch { }

                    i.deadWood = true;
                    i.server = null;
                }
            }
            catch { }

            //Unlink the in memory objects
            try
            {
                // This second pass, under the lock, also marks items added while the first pass
                // was awaiting, so the final CleanUp removes them too.
                lock (items)
                {
                    for (int c = 0; c < items.Count; c++)
                    {
                        IO_MqttServerInstanceItem i = items[c];
                        i.deadWood = true;
                        i.server = null;
                    }
                }
            }
            catch { }

            //Clean up for real
            CleanUp();
        }

        /// <summary>
        /// Marks the item before stopping it. If StopAsync throws (for example when server is
        /// already null), the entry is still swept by the CleanUp at the end. The stop wait is
        /// capped at one second, as in CloseAll.
        /// </summary>
        public async void Close(IO_MqttServerInstanceItem i)
        {
            try
            {
                //Mark all entries for removal
                i.deadWood = true;
                var task = i.server.StopAsync();
                await Task.WhenAny(task, Task.Delay(1000));

                i.server = null;

                //Finally remove the item from the collection...
            }
            catch { }

            CleanUp();
        }

        /// <summary>
        /// Removes every deadWood entry under the lock. It walks from the end so that RemoveAt does
        /// not shift indices it has not visited yet.
        /// </summary>
        public void CleanUp()
        {
            //Clean up all the stuff marked with deadwood - remove from the collection
            try
            {
                lock (items)
                {
                    for (int zzz = items.Count - 1; zzz >= 0; zzz--)
                    {
                        if (items[zzz].deadWood)
                        {
                            try
                            {
                                items[zzz].server = null; //just in case!
                            }
                            catch { }

                            items.RemoveAt(zzz);
                        }
                    }
                }
            }
            catch { }
        }
    }

    /// <summary>
    /// Retained-message storage that MQTTnet calls through IMqttServerStorage. It persists messages
    /// as a JSON array in one file per service code.
    /// </summary>
    public class IO_MqttServerRetainedMessageHandler : IMqttServerStorage
    {
        Sys_Context context;
        /// <summary>
        /// When true, the next load deletes the stored file instead of reading it, and then clears
        /// this flag.
        /// </summary>
        public bool clearHistory = false;
        public string serviceCode = "";
        public string storageFileName = "";

        public IO_MqttServerRetainedMessageHandler(Sys_Context context, string serviceCode, bool clearHistory)
        {
            this.context = context;
            this.serviceCode = serviceCode;
            this.clearHistory = clearHistory;
        }

        /// <summary>
        /// Builds the file path on first use and caches it, so the folder is created only once per
        /// handler. For service code "abc" the file is ServiceResources\MQTT\server-abc.json under
        /// the application-data directory. An empty code gives server-Default.json.
        /// </summary>
        public string StorageFileNameGet()
        {
            if (storageFileName.Length == 0)
            {
                string DirName = galrarix.Core.environment.directory.applicationData + "ServiceResources\\MQTT";
                galrarix.Library.Files.FolderEnsureExists(DirName);

                string fileName = "server-Default.json";
                if (serviceCode.Length > 0)
                {
                    fileName = "server-" + serviceCode + ".json";
                }
                storageFileName = DirName + "\\" + fileName;
            }

            return storageFileName;
        }


        /// <summary>
        /// Overwrites the file with the whole list it is given. Write or serialization errors are
        /// swallowed and a completed task is still returned, so the broker carries on either way.
        /// </summary>
        public Task SaveRetainedMessagesAsync(IList<MqttApplicationMessage> messages)
        {
            try
            {
                File.WriteAllText(StorageFileNameGet(), JsonConvert.SerializeObject(messages));
            }
            catch { }

            return Task.FromResult(0);
        }

        /// <summary>
        /// Returns an empty list when the file is missing. When clearHistory is set, it deletes the
        /// file once and returns empty. Otherwise it deserializes the file, and errors while
        /// reading or parsing it are not caught here.
        /// </summary>
        public Task<IList<MqttApplicationMessage>> LoadRetainedMessagesAsync()
        {
            IList<MqttApplicationMessage> results = new List<MqttApplicationMessage>();
            if (File.Exists(StorageFileNameGet()))
            {
                if (clearHistory)
                {
                    File.Delete(StorageFileNameGet());
                    // Resetting the flag means a later load from the same handler reads the file
                    // again instead of deleting it.
                    clearHistory = false;
                }
                else
                {
                    results = JsonConvert.DeserializeObject<List<MqttApplicationMessage>>(File.ReadAllText(StorageFileNameGet()));
                }
            }
            else
            {
                results = new List<MqttApplicationMessage>();
            }

            return Task.FromResult(results);
        }
    }

    /// <summary>
    /// Script-facing broker API. Every call goes through the context's server list by handle.
    /// </summary>
    public class IO_MqttServer
    {
        Sys_Context context;
        public IO_MqttServer(Sys_Context context)
        {
            this.context = context;
        }

        public IO_MqttServerInstanceItem HandleGet(string handle)
        {
            return context.instances.mqttServer.HandleGet(handle);
        }

        /// <summary>
        /// Each short overload fills in defaults: empty service code, "tcp", port 0, timeout 0,
        /// backlog 0, no certificate and empty password.
        /// </summary>
        public string Create()
        {
            return Create("", "tcp", 0, 0, 0);
        }

        public string Create(string serviceCode)
        {
            return Create(serviceCode, "tcp", 0, 0, 0);
        }

        public string Create(string serviceCode, string protocol, int port)
        {
            return Create(serviceCode, protocol, port, 0, 0);
        }

        public string Create(string serviceCode, string protocol, int port, int timeoutMillSec)
        {
            return Create(serviceCode, protocol, port, timeoutMillSec, 0);
        }

        public string Create(string serviceCode, string protocol, int port, int timeoutMillSec, int connectionBacklog)
        {
            return Create(serviceCode, protocol, port, timeoutMillSec, connectionBacklog, null, "");
        }

        /// <summary>
        /// port 0 keeps the library's default port. When a certificate is given, the port is used
        /// for the encrypted endpoint and the unencrypted endpoint keeps its default port. The
        /// server is only built here; nothing listens until Open.
        /// </summary>
        public string Create(string serviceCode, string protocol, int port, int timeoutMillSec, int connectionBacklog, byte[] certificate, string password)
        {
            // An aborted context yields null instead of a handle, so callers must check before
            // using the result.
            if (context.Aborted())
            {
                return null;
            }

            //Create the server in memory object
            MqttFactory factory = new MqttFactory();
            IMqttServer server = factory.CreateMqttServer();

            //Set the options - confusingly these will be different for Windows 1.6.3, Windows dev 4.2.0, and Linux dev.  
            MqttServerOptionsBuilder options = new MqttServerOptionsBuilder();
            // Without a certificate the port goes to the plain endpoint. For example, port 1884
            // with no certificate listens in plain text on 1884, while port 1884 with a
            // certificate puts TLS on 1884.
            if (port > 0 && (certificate == null || certificate.Length == 0))
            {
                options.WithDefaultEndpointPort(port);
            }
            // A backlog of 0 or less leaves the library's default backlog in place.
            if (connectionBacklog > 0)
            {
                options.WithConnectionBacklog(connectionBacklog);
            }

            // An empty certificate array counts as no certificate. The password is passed through
            // as given, including empty.
            if (certificate != null && certificate.Length != 0)
            {
                options.WithEncryptedEndpoint();
                options.WithEncryptionCertificate(certificate, new MqttServerCertificateCredentials { Password = password });
                if (port > 0)
                {
                    options.WithEncryptedEndpointPort(port);
                }
            }

            // Null becomes empty so that the storage handler's file name logic, which reads
            // Length, falls back to server-Default.json.
            if (serviceCode == null) { serviceCode = ""; }

            // The item keeps the builder, not finished options. Callback setters can still add to
            // it until Open calls Build.
            IO_MqttServerInstanceItem itm = new IO_MqttServerInstanceItem(context, serviceCode, factory, server, options);
            
            
            // The list is created on the first Create for this context.
            if (context.instances.mqttServer == null) { context.instances.mqttServer = new IO_MqttServerInstanceList(); }
            return context.instances.mqttServer.Add(itm);
        }


        private void OnClientAccepted(object sender, MqttServerAdapterClientAcceptedEventArgs eventArgs)
        {
        }

        /// <summary>
        /// Returns false, without throwing, for an aborted context, a blank handle or an unknown
        /// handle. It returns true once the start has been kicked off, even if the start later
        /// fails. That outcome arrives only through onError and the item's connectionError flag.
        /// </summary>
        public bool Open(string handle)
        {
            if (context.Aborted())
            {
                return false;
            }

            if (handle == null || handle.Trim().Length == 0)
            {
                return false;
            }

            IO_MqttServerInstanceItem instance = this.HandleGet(handle);
            if (instance == null)
            {
                return false;
            }


            //Add interceptor
            instance.builderOptions.WithStorage(new IO_MqttServerRetainedMessageHandler(context, instance.serviceCode, instance.clearHistory));

            // The validator is only registered here if the item asks for sign-on.
            // OnConnectionValidator can also register it directly on the builder.
            if (instance.userSignOnRequired)
            {
                instance.builderOptions.WithConnectionValidator(instance.OnConnectionValidatorCallback);
            }

            //Do a final build of the options, hope for the best
            instance.options = instance.builderOptions.Build();

            // Checks the certificate before starting, so a missing certificate, or one without a
            // private key, throws out of Open instead of failing inside the background start. The
            // check loads the raw bytes with the stored password into an X509Certificate2 to
            // inspect HasPrivateKey.
            if (instance.options.TlsEndpointOptions != null && instance.options.TlsEndpointOptions.IsEnabled)
            {
                if (instance.options.TlsEndpointOptions.Certificate == null)
                {
                    throw new ArgumentException("TLS certificate is not set.");
                }

                var serverCertificate = new System.Security.Cryptography.X509Certificates.X509Certificate2(instance.options.TlsEndpointOptions.Certificate, instance.options.TlsEndpointOptions.CertificateCredentials?.Password);
                if (!serverCertificate.HasPrivateKey)
                {
                    throw new InvalidOperationException("The certificate for TLS encryption must contain the private key.");
                }
            }


            //Bind events
            instance.server.ClientSubscribedTopic += async (s, e) =>
            {
                if (context.Aborted()) { return; }

                // Turns the library's QoS enum into 0, 1 or 2 as a double, which is the number
                // type the script callback takes. Any other level stays 0.
                double iqos = 0;
                if (e.TopicFilter.QualityOfServiceLevel == MQTTnet.Protocol.MqttQualityOfServiceLevel.AtMostOnce)
                {
                    iqos = 0;
                }
                else if (e.TopicFilter.QualityOfServiceLevel == MQTTnet.Protocol.MqttQualityOfServiceLevel.AtLeastOnce)
                {
                    iqos = 1;
                }
                else if (e.TopicFilter.QualityOfServiceLevel == MQTTnet.Protocol.MqttQualityOfServiceLevel.ExactlyOnce)
                {
                    iqos = 2;
                }

                // Callbacks are read at the moment each event fires, so they can be set or
                // replaced before or after Open.
                if (instance.onClientSubscribedTopic != null)
                {
                    instance.onClientSubscribedTopic(handle, e.ClientId, e.TopicFilter.Topic, iqos);
                }
            };

            instance.server.ClientUnsubscribedTopic += async (s, e) =>
            {
                if (context.Aborted()) { return; }

                if (instance.onClientUnsubscribedTopic != null)
                {
                    instance.onClientUnsubscribedTopic(handle, e.ClientId, e.TopicFilter);
                }
            };

            instance.server.ClientConnected += async (s, e) =>
            {
                if (context.Aborted()) { return; }

                if (instance.onClientConnected != null)
                {
                    instance.onClientConnected(handle, e.ClientId);
                }
            };

            // Unlike the other handlers, exceptions from the disconnect callback or the abort
            // check are swallowed here.
            instance.server.ClientDisconnected += async (s, e) =>
            {
                {
                    try
                    {
                        if (context.Aborted()) { return; }

                        if (instance.onClientDisconnected != null)
                        {
                            instance.onClientDisconnected(handle, e.ClientId);
                        }
                    }
                    catch { }
                }
            };

            
            //Kick off the server in another thread - Async only, so block further down...
            Start(handle, instance);

            return true;
        }

        /// <summary>
        /// Clears connectionError, then awaits StartAsync with the options built in Open. Any
        /// exception sets connectionError and passes its message to onError, if one is set,
        /// together with the handle.
        /// </summary>
        public static async void Start(string handle, IO_MqttServerInstanceItem instance)
        {
            try
            {
                instance.connectionError = false;

                await instance.server.StartAsync(instance.options);
            }
            catch (Exception ex)
            {
                //Assume error
                instance.connectionError = true;
                if (instance.onError != null)
                {
                    instance.onError(handle, ex.Message);
                }
            }
        }

        /// <summary>
        /// Stops every broker registered on this context. CloseAll returns at its first await, so
        /// the brokers may still be stopping when this method returns.
        /// </summary>
        public void Close()
        {
            try
            {
                if (context.instances.mqttServer != null)
                {
                    context.instances.mqttServer.CloseAll();
                }
            }
            catch { }
        }

        /// <summary>
        /// Short overloads default to an empty topic, QoS 1 and no retain flag.
        /// </summary>
        public Task SendText(string handle, string message)
        {
            return SendText(handle, message, "", 1, false);
        }

        public Task SendText(string handle, string message, string topic)
        {
            return SendText(handle, message, topic, 1, false);
        }

        public Task SendText(string handle, string message, string topic, int qos)
        {
            return SendText(handle, message, topic, qos, false);
        }

        /// <summary>
        /// Returns null rather than a Task when the context is aborted or the handle is blank or
        /// unknown, so callers awaiting the result must check for null first. The text is sent as
        /// UTF-8 bytes.
        /// </summary>
        public Task SendText(string handle, string message, string topic, int qos, bool retain)
        {
            if (context.Aborted())
            {
                return null;
            }

            if (handle == null || handle.Trim().Length == 0)
            {
                return null;
            }

            IO_MqttServerInstanceItem instance = this.HandleGet(handle);
            if (instance == null)
            {
                return null;
            }

            //QoS enum (have to use the full namespace for some reason
            MQTTnet.Protocol.MqttQualityOfServiceLevel ml = MQTTnet.Protocol.MqttQualityOfServiceLevel.AtLeastOnce;
            // Only 0, 1 and 2 are mapped. Any other value, for example 5 or -1, keeps the
            // AtLeastOnce default.
            if (qos == 1)
            {
                ml = MQTTnet.Protocol.MqttQualityOfServiceLevel.AtLeastOnce;
            }
            else if (qos == 0)
            {
                ml = MQTTnet.Protocol.MqttQualityOfServiceLevel.AtMostOnce;
            }
            else if (qos == 2)
            {
                ml = MQTTnet.Protocol.MqttQualityOfServiceLevel.ExactlyOnce;
            }


            return instance.server.PublishAsync(new MqttApplicationMessage { Payload = System.Text.Encoding.UTF8.GetBytes(message), Topic = topic, QualityOfServiceLevel = ml, Retain = retain });
        }

        public Task SendBytes(string handle, byte[] messageBytes)
        {
            return SendBytes(handle, messageBytes, "", 1, false);
        }

        public Task SendBytes(string handle, byte[] messageBytes, string topic)
        {
            return SendBytes(handle, messageBytes, topic, 1, false);
        }

        public Task SendBytes(string handle, byte[] messageBytes, string topic, int qos)
        {
            return SendBytes(handle, messageBytes, topic, qos, false);
        }

        /// <summary>
        /// Same checks, null returns and QoS mapping as SendText. The byte array is used as the
        /// payload directly, without being encoded.
        /// </summary>
        public Task SendBytes(string handle, byte[] messageBytes, string topic, int qos, bool retain)
        {
            if (context.Aborted())
            {
                return null;
            }

            if (handle == null || handle.Trim().Length == 0)
            {
                return null;
            }

            IO_MqttServerInstanceItem instance = this.HandleGet(handle);
            if (instance == null)
            {
                return null;
            }

            //QoS enum (have to use the full namespace for some reason
            MQTTnet.Protocol.MqttQualityOfServiceLevel ml = MQTTnet.Protocol.MqttQualityOfServiceLevel.AtLeastOnce;
            if (qos == 1)
            {
                ml = MQTTnet.Protocol.MqttQualityOfServiceLevel.AtLeastOnce;
            }
            else if (qos == 0)
            {
                ml = MQTTnet.Protocol.MqttQualityOfServiceLevel.AtMostOnce;
            }
            else if (qos == 2)
            {
                ml = MQTTnet.Protocol.MqttQualityOfServiceLevel.ExactlyOnce;
            }


            return instance.server.PublishAsync(new MqttApplicationMessage { Payload = messageBytes, Topic = topic, QualityOfServiceLevel = ml, Retain = retain });
        }

        /// <summary>
        /// Stores the script validator and registers the item's validator callback on the builder.
        /// Like the message interceptor, this only takes effect if it is called before Open builds
        /// the options.
        /// </summary>
        public void OnConnectionValidator(string handle, Func<string, string, string, string, string, MqttConnectionValidatorContext, JsValue> o)
        {
            IO_MqttServerInstanceItem instance = this.HandleGet(handle);
            instance.onConnectionValidator = o;
            instance.builderOptions.WithConnectionValidator(instance.OnConnectionValidatorCallback);
        }

        /// <summary>
        /// Plain callback setters: they only store the delegate, which the event handlers wired in
        /// Open read each time an event fires.
        /// </summary>
        public void OnClientConnected(string handle, Func<string, string, JsValue> o)
        {
            IO_MqttServerInstanceItem instance = this.HandleGet(handle);
            instance.onClientConnected = o;
        }

        public void OnClientDisconnected(string handle, Func<string, string, JsValue> o)
        {
            IO_MqttServerInstanceItem instance = this.HandleGet(handle);
            instance.onClientDisconnected = o;
        }

        public void OnClientSubscribedTopic(string handle, Func<string, string, string, double, JsValue> o)
        {
            IO_MqttServerInstanceItem instance = this.HandleGet(handle);
            instance.onClientSubscribedTopic = o;
        }

        public void OnClientUnsubscribedTopic(string handle, Func<string, string, string, JsValue> o)
        {
            IO_MqttServerInstanceItem instance = this.HandleGet(handle);
            instance.onClientUnsubscribedTopic = o;
        }

        public void OnError(string handle, Func<string, string, JsValue> o)
        {
            IO_MqttServerInstanceItem instance = this.HandleGet(handle);
            instance.onError = o;
        }

        /// <summary>
        /// OnMessage and OnBinary register the same interceptor callback, so either or both can be
        /// set. The registration must happen before Open to reach the running broker.
        /// </summary>
        public void OnMessage(string handle, Func<string, string, string, string, double, bool, object, JsValue> o)
        {
            IO_MqttServerInstanceItem instance = this.HandleGet(handle);
            instance.onMessage = o;
            instance.builderOptions.WithApplicationMessageInterceptor(instance.OnApplicationMessageReceivedCallback);
        }

        public void OnBinary(string handle, Func<string, byte[], string, string, double, bool, object, JsValue> o)
        {
            IO_MqttServerInstanceItem instance = this.HandleGet(handle);
            instance.onBinary = o;
            instance.builderOptions.WithApplicationMessageInterceptor(instance.OnApplicationMessageReceivedCallback);
        }
    }


    /// <summary>
    /// Client-side counterpart of a broker item, holding the client, its options builder, reconnect
    /// settings and script callbacks.
    /// </summary>
    public class IO_MqttClientInstanceItem
    {
        public bool deadWood = false;
        /// <summary>
        /// Each item gets a fresh GUID string at construction, so handles do not collide across
        /// items.
        /// </summary>
        public string handle = System.Guid.NewGuid().ToString();
        public MqttFactory factory = null;
        public IMqttClient client;
        public MqttClientOptionsBuilder builderOptions = null;
        /// <summary>
        /// Stays null here. The builder is only turned into finished options somewhere else.
        /// </summary>
        public IMqttClientOptions options = null;
        public bool connectionError = false;
        public bool autoReconnect = true;
        /// <summary>
        /// Reconnect interval in milliseconds, used with autoReconnect, which defaults to on.
        /// </summary>
        public int autoReconnectMilliseconds = 5000;
        public string topic = "";

        public Func<string, JsValue> onOpen = null;
        public Func<string, JsValue> onClose = null;
        public Func<string, string, JsValue> onError = null;
        public Func<string, string, string, string, double, bool, JsValue> onMessage = null;
        public Func<string, byte[], string, string, double, bool, JsValue> onBinary = null;

        public IO_MqttClientInstanceItem(MqttFactory factory, IMqttClient client, MqttClientOptionsBuilder builderOptions, string topic)
        {
            this.factory = factory;
            this.client = client;
            this.builderOptions = builderOptions;
            this.options = null;
            this.topic = topic;
        }
    }

    /// <summary>
    /// Registry of client items. Lookup, Add and the deadWood sweep work as in the broker list, but
    /// closing disconnects and disposes the client instead of stopping a server.
    /// </summary>
    public class IO_MqttClientInstanceList
    {
        public List<IO_MqttClientInstanceItem> items = new List<IO_MqttClientInstanceItem>();

        /// <summary>
        /// Same two-pass lookup as the broker list: an unlocked scan first, then a locked scan if
        /// that one throws or finds nothing. It returns null when there is no match.
        /// </summary>
        public IO_MqttClientInstanceItem HandleGet(string handle)
        {
            try
            {
                for (int c = 0; c < items.Count; c++)
                {
                    if (items[c].handle.Equals(handle))
                    {
                        return items[c];
                    }
                }
            }
            catch { }

            try
            {
                lock (items)
                {
                    for (int c = 0; c < items.Count; c++)
                    {
                        if (items[c].handle.Equals(handle))
                        {
                            return items[c];
                        }
                    }
                }
            }

            catch { }

            return null;
        }

        /// <summary>
        /// Sweeps first, then reuses a slot marked deadWood since that sweep or appends. It returns
        /// the item's GUID handle.
        /// </summary>
        public string Add(IO_MqttClientInstanceItem i)
        {
            CleanUp();
            lock (items)
            {
                //Find a closed slot with a null client
                try
                {
                    for (int c = 0; c < items.Count; c++)
                    {
                        if (items[c].deadWood)
                        {
                            items[c] = i;
                            return i.handle;
                        }
                    }
                }
                catch { }

                //We failed to find an empty slot, so extend the list...
                items.Add(i);

                return i.handle;
            }
        }

        /// <summary>
        /// Only marks the item. The next CleanUp disconnects and disposes its client and drops the
        /// entry.
        /// </summary>
        public void Remove(IO_MqttClientInstanceItem i)
        {
            i.deadWood = true;
        }

        /// <summary>
        /// Under the lock, marks each item, requests a disconnect without waiting for it and
        /// disposes the client, then sweeps. An exception outside the inner try ends the loop, but
        /// the final CleanUp still runs.
        /// </summary>
        public void CloseAll()
        {
            //Mark all entries for removal
            try
            {
                lock (items)
                {
                    for (int c = 0; c < items.Count; c++)
                    {
                        IO_MqttClientInstanceItem i = items[c];
                        i.deadWood = true;
                        try
                        {
                            i.client.DisconnectAsync();
                        } catch { }
                        i.client.Dispose();
                    }
                }
            }
            catch { }

            //Clean up for real
            CleanUp();
        }

        /// <summary>
        /// Marks first, so the entry is swept by the CleanUp at the end even if disconnecting or
        /// disposing throws.
        /// </summary>
        public void Close(IO_MqttClientInstanceItem i)
        {
            try
            {
                //Mark entry for removal
                i.deadWood = true;

                //Close the item
                i.client.DisconnectAsync();
                i.client.Dispose();
                
            }
            catch { }

            CleanUp();
        }

        /// <summary>
        /// Walks backwards under the lock. For each deadWood entry it requests a disconnect and
        /// disposes the client, ignoring errors, before RemoveAt, so marking an item is enough to
        /// shut it down at the next sweep.
        /// </summary>
        public void CleanUp()
        {
            //Clean up all the stuff marked with deadwood - remove from the collection
            try
            {
                lock (items)
                {
                    for (int zzz = items.Count - 1; zzz >= 0; zzz--)
                    {
                        if (items[zzz].deadWood)
                        {
                            try
                            {
                                items[zzz].client.DisconnectAsync();
                                items[zzz].client.Dispose();
                            }
                            catch { }

                            items.RemoveAt(zzz);
                        }
                    }
                }
            }
            catch { }
        }
    }

}
