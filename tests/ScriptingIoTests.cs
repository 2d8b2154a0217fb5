using System;
using System.IO;
using Npgsql;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>Scripts run by the JintExtend host (006 Library/JintExtend) through its file, SQL and MQTT objects.</summary>
    public class ScriptingIoTests
    {
        // As the scheduler's TaskEvalJavaScript builds it, with server-side SQL allowed and access kept to one folder.
        static Jint.Engine ScriptHost(string folder)
        {
            var engine = new Jint.Engine(cfg => cfg.AllowClr(typeof(galrarix.Library.Data).Assembly));
            new galrarix.Library.JintExtend.Setup(engine, folder, folder, false, false, false, true, null, null, new galrarix.Library.JintExtend.SetupCallbacks());
            return engine;
        }

        // The engine looks for Npgsql.dll beside the program (its base directory); under the test runner that is the
        // runner's folder, so the engine's driver cache is given the one beside the tests.
        static void NpgsqlBesideTheProgram()
        {
            string dll = typeof(NpgsqlConnection).Assembly.Location;
            galrarix.App.driverCache.active = true;
            if (!galrarix.App.driverCache.Find(galrarix.Connection.Platform.Other, "Npgsql"))
                galrarix.App.driverCache.Add(new galrarix.DriverItem(galrarix.Connection.Platform.Other, "Npgsql", "Npgsql.NpgsqlConnection", dll, dll));
        }

        static string ConnectionString()
        {
            return Environment.GetEnvironmentVariable("JALRANEX_PG") ?? "Host=127.0.0.1;Port=5432;Database=jalranex_test;Username=jalranex;Password=jalranex";
        }

        [Fact]
        public void ScriptWritesAndReadsAFileAndQueriesPostgreSql()
        {
            string folder = Path.Combine(Path.GetTempPath(), "jint" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string table = "jint_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // An earlier test's WCF client can leave an ambient transaction on the runner's thread: the table would stay uncommitted.
            System.Transactions.Transaction.Current = null;
            using (var conn = new NpgsqlConnection(ConnectionString()))
            {
                conn.Open();
                new NpgsqlCommand("CREATE TABLE " + table + " (code varchar(10), amount numeric(10,2))", conn).ExecuteNonQuery();
                try
                {
                    NpgsqlBesideTheProgram();
                    var engine = ScriptHost(folder);
                    engine.SetValue("folder", folder);
                    engine.SetValue("connectionString", ConnectionString());
                    engine.SetValue("table", table);
                    string result = engine.Execute(@"
                        var io = lib_sys.io;
                        var file = folder + '\\codes.txt';
                        io.file.WriteAllText(file, 'A1,10.5\nB2,20');
                        var conn = io.sql.ConnectionOpen('PostgreSQL (Npgsql)', connectionString);
                        var lines = io.file.ReadAllText(file).split('\n');
                        for (var i = 0; i < lines.length; i++) {
                            var f = lines[i].split(',');
                            io.sql.ExecuteSQL(conn, ""INSERT INTO "" + table + "" (code, amount) VALUES ('"" + f[0] + ""', "" + f[1] + "")"");
                        }
                        var rows = io.sql.ExecuteSQLToArray(conn, 'SELECT code, amount FROM ' + table + ' ORDER BY code');
                        io.sql.ConnectionClose(conn);
                        rows.length + ':' + rows[0][0] + '=' + rows[0][1] + ';' + rows[1][0] + '=' + rows[1][1];").GetCompletionValue().AsString();
                    Assert.Equal("2:A1=10.5;B2=20", result);
                    Assert.Equal(2L, new NpgsqlCommand("SELECT count(*) FROM " + table, conn).ExecuteScalar());

                    // A path outside the task's folder is refused.
                    Assert.ThrowsAny<Exception>(() => engine.Execute("lib_sys.io.file.ReadAllText('/etc/hostname')"));
                }
                finally
                {
                    galrarix.App.driverCache.active = false;
                    new NpgsqlCommand("DROP TABLE " + table, conn).ExecuteNonQuery();
                    Directory.Delete(folder, true);
                }
            }
        }
            [Fact]
        public void MqttPublishReachesASubscriberThroughTheScriptsBrokerOnLoopback()
        {
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            string folder = Path.GetTempPath();
            var engine = ScriptHost(folder);
            engine.SetValue("port", port);
            try
            {
                engine.Execute(@"
                    var mqtt = lib_sys.io.mqtt, received = [], subscribed = false, errors = [];
                    var broker = mqtt.server.Create('test', 'tcp', port);
                    mqtt.server.OnError(broker, function (h, e) { errors.push(e); });
                    mqtt.server.Open(broker);
                    var sub = mqtt.client.Create('127.0.0.1:' + port + '/tcp', 'plant/+/temp', 'sub1');
                    mqtt.client.OnOpen(sub, function (h) { subscribed = true; });
                    mqtt.client.OnError(sub, function (h, e) { errors.push(e); });
                    mqtt.client.OnMessage(sub, function (h, message, clientId, topic, qos, retain) { received.push(topic + '=' + message); });
                    mqtt.client.Open(sub, 5000);");
                Wait(engine, "subscribed || errors.length > 0");
                engine.Execute(@"
                    var pub = mqtt.client.Create('127.0.0.1:' + port + '/tcp', 'plant/out', 'pub1');
                    mqtt.client.Open(pub, 5000);
                    mqtt.client.SendText(pub, '21.5', 'plant/7/temp', 1);");
                Wait(engine, "received.length > 0 || errors.length > 0");
                Assert.Equal("", engine.Execute("errors.join('; ')").GetCompletionValue().AsString());
                Assert.Equal("plant/7/temp=21.5", engine.Execute("received.join('|')").GetCompletionValue().AsString());
            }
            finally
            {
                engine.Execute("mqtt.client.Close(); mqtt.server.Close();");
            }
        }

        [Fact]
        public void ScriptSendsTextOverAUdpSocket()
        {
            using (var server = new System.Net.Sockets.UdpClient(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 0)))
            {
                server.Client.ReceiveTimeout = 5000;
                var engine = ScriptHost(Path.GetTempPath());
                engine.SetValue("port", ((System.Net.IPEndPoint)server.Client.LocalEndPoint).Port);
                engine.Execute("var s = lib_sys.io.socket, h = s.Create('127.0.0.1', port, 'udp'); s.Open(h); s.SendText(h, 'ping'); s.Close(h);");
                var from = new System.Net.IPEndPoint(System.Net.IPAddress.Any, 0);
                Assert.Equal("ping", System.Text.Encoding.UTF8.GetString(server.Receive(ref from)));
            }
        }

        [Fact]
        public void ScriptPutsACommentOnACellThatHadNone()
        {
            var engine = ScriptHost(Path.GetTempPath());
            Assert.Equal("checked", engine.Execute(@"
                var x = lib_sys.excel, ws = x.WorksheetAdd(x.Create(), 'Data');
                x.CellValueSet(ws, 2, 3, 'total');
                x.CellCommentTextSet(ws, 2, 3, 2, 3, 'checked');
                x.CellCommentTextGet(ws, 2, 3, 2, 3);").GetCompletionValue().AsString());
        }

        [Fact]
        public void ScriptWithNoFolderSetIsRefusedTheWindowsFolderWrittenWithoutItsLastBackslashOrWithSlashes()
        {
            var engine = ScriptHost("");
            foreach (string path in new[] { @"C:\\Windows", "C:/Windows/win.ini" })
                Assert.Contains("Access denied", Assert.ThrowsAny<Exception>(() => engine.Execute("lib_sys.io.file.Exists('" + path + "')")).GetBaseException().Message);
        }

        [Fact]
        public void ScriptBrokerOpensItsTlsEndpointWithAPasswordProtectedCertificate()
        {
            string folder = Path.Combine(Path.GetTempPath(), "tls" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // A self-signed certificate with its key, in a PFX file protected by the password pfx-pw.
            foreach (string args in new[] { "req -x509 -newkey rsa:2048 -nodes -keyout key.pem -out cert.pem -subj /CN=localhost -days 1",
                "pkcs12 -export -in cert.pem -inkey key.pem -out broker.pfx -passout pass:pfx-pw -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1" })
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("openssl", args) { WorkingDirectory = folder, UseShellExecute = false }).WaitForExit();
            int port = ServiceHostTests.FreePort();
            var engine = ScriptHost(folder);
            engine.SetValue("folder", folder);
            engine.SetValue("port", port);
            try
            {
                Assert.True(engine.Execute(@"var mqtt = lib_sys.io.mqtt, pfx = lib_sys.io.file.ReadAllBytes(folder + '\\broker.pfx');
                    mqtt.server.Open(mqtt.server.Create('tls', 'tcp', port, 0, 0, pfx, 'pfx-pw'));").GetCompletionValue().AsBoolean());
                using (var tcp = new System.Net.Sockets.TcpClient("127.0.0.1", port))
                using (var tls = new System.Net.Security.SslStream(tcp.GetStream(), false, (sender, certificate, chain, errors) => true))
                {
                    tls.AuthenticateAsClient("localhost");
                    Assert.True(tls.IsAuthenticated);
                }
            }
            finally
            {
                engine.Execute("lib_sys.io.mqtt.server.Close();");
                Directory.Delete(folder, true);
            }
        }

        // A web server on this machine answering its requests with the body and its content type, or, where sign-in is
        // asked, first with a Basic challenge and then with the user name and password the request signed in with.
        static System.Net.Sockets.TcpListener WebServer(string contentType, byte[] body, bool signIn)
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            System.Threading.Tasks.Task.Run(() =>
            {
                for (int i = 0; i < 2; i++)
                    using (var client = listener.AcceptTcpClient())
                    {
                        var reader = new StreamReader(client.GetStream(), System.Text.Encoding.ASCII);
                        string auth = null;
                        for (string line; (line = reader.ReadLine()) != null && line.Length > 0; )
                            if (line.StartsWith("Authorization: Basic ")) auth = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(line.Substring(21)));
                        byte[] answer = signIn ? System.Text.Encoding.UTF8.GetBytes(auth ?? "") : body;
                        string head = signIn && auth == null ? "HTTP/1.1 401 Unauthorized\r\nWWW-Authenticate: Basic realm=\"w\"\r\n" : "HTTP/1.1 200 OK\r\n";
                        byte[] headBytes = System.Text.Encoding.ASCII.GetBytes(head + "Content-Type: " + contentType + "\r\nContent-Length: " + answer.Length + "\r\nConnection: close\r\n\r\n");
                        client.GetStream().Write(headBytes, 0, headBytes.Length);
                        client.GetStream().Write(answer, 0, answer.Length);
                    }
            });
            return listener;
        }

        [Fact]
        public void ScriptGetOfAPdfFile_GivesItsBytesInBase64()
        {
            byte[] pdf = { 0x25, 0x50, 0x44, 0x46, 0x2d, 0x0a, 0xe2, 0xe3, 0xcf, 0xd3, 0x00, 0xff };
            var server = WebServer("application/pdf", pdf, false);
            var engine = ScriptHost(Path.GetTempPath());
            engine.SetValue("url", "http://127.0.0.1:" + ((System.Net.IPEndPoint)server.LocalEndpoint).Port + "/doc.pdf");
            Assert.Equal(Convert.ToBase64String(pdf), engine.Execute("lib_sys.urlContent.Get(url)").GetCompletionValue().AsString());
            server.Stop();
        }

        [Fact]
        public void ScriptGetWithWindowsSignInAsDomainBackslashUser_SignsInAsThatUserOfThatDomain()
        {
            var server = WebServer("text/plain", null, true);
            var engine = ScriptHost(Path.GetTempPath());
            engine.SetValue("url", "http://127.0.0.1:" + ((System.Net.IPEndPoint)server.LocalEndpoint).Port + "/");
            Assert.Equal(@"CORP\jo:pw", engine.Execute(@"var u = lib_sys.urlContent, a = u.AuthenticationTypesCreate();
                a.authType = 'Windows'; a.userName = 'CORP\\jo'; a.userPwd = 'pw'; u.Get(url, a);").GetCompletionValue().AsString());
            server.Stop();
        }

        static void Wait(Jint.Engine engine, string condition)
        {
            for (int i = 0; i < 100 && !engine.Execute(condition).GetCompletionValue().AsBoolean(); i++)
                System.Threading.Thread.Sleep(100);
        }
}
}
