using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>
    /// The service program (014, galrarix.Service.exe) started as the README says, with its service settings in temp
    /// folders: its REST host and its SOAP API (basicHttp) answer from the request and the service's settings.
    /// </summary>
    public class ServiceHostTests
    {
        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static string Get(string url)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Timeout = 10000;
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream())) return reader.ReadToEnd();
        }

        /// <summary>galrarix.Service.exe /code=CODE, as the README starts it; waits until its REST Ping answers (the page, null if never).</summary>
        static Process Start(galrarix.Client.Settings.Service.Item item, string token, out string page)
        {
            string exe = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(ServiceHostTests).Assembly.Location), "../../../bin/Release/galrarix.Service.exe"));
            var start = new ProcessStartInfo("mono", "\"" + exe + "\" /code=" + item.code) { UseShellExecute = false, WorkingDirectory = Path.GetDirectoryName(exe) };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            Process service = Process.Start(start);
            page = null;
            for (var watch = Stopwatch.StartNew(); page == null && watch.Elapsed < TimeSpan.FromSeconds(60) && !service.HasExited; )
            {
                try { page = Get(item.restServiceURL + "Ping?buffer=" + token); }
                catch (WebException) { Thread.Sleep(500); }
            }
            if (page == null && !service.HasExited) service.Kill();
            Assert.NotNull(page);
            return service;
        }

        [Fact]
        public void ServiceOpensRestAndSoapHostsThatAnswerFromItsSettings()
        {
            EngineHost.Folders("service");
            string description = "Service " + Guid.NewGuid().ToString("N");
            var item = new galrarix.Client.Settings.Service.Item { enabled = true, code = "001", description = description };
            item.channel.protocol = galrarix.Types.Channel.Protocol.Http;
            item.channel.port = FreePort().ToString();
            item.channel.port2 = FreePort().ToString();
            item.channel.serviceCode = "svct";
            var list = new galrarix.Client.Settings.Service.List();
            list.Add(item);
            list.SerializeWrite(galrarix.Core.environment.directory.clientSettings);

            string token = Guid.NewGuid().ToString("N");
            using (Process service = Start(item, token, out string page))
            {
                try
                {
                    Assert.Contains(token, page);

                    // A SOAP 1.1 call to the API's basicHttp endpoint with the contract's action.
                    var soap = (HttpWebRequest)WebRequest.Create(item.apiServiceURL + "/MetadataService");
                    soap.Method = "POST";
                    soap.Timeout = 20000;
                    soap.ContentType = "text/xml; charset=utf-8";
                    soap.Headers["SOAPAction"] = "\"http://tempuri.org/Host/ServiceDetailsGet\"";
                    byte[] body = Encoding.UTF8.GetBytes("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><ServiceDetailsGet xmlns=\"http://tempuri.org/\"/></s:Body></s:Envelope>");
                    using (Stream s = soap.GetRequestStream()) s.Write(body, 0, body.Length);
                    string answer;
                    using (var response = soap.GetResponse())
                    using (var reader = new StreamReader(response.GetResponseStream())) answer = reader.ReadToEnd();
                    Assert.Contains("<ServiceDetailsGetResult>" + description + "</ServiceDetailsGetResult>", answer);
                }
                finally
                {
                    if (!service.HasExited) service.Kill();
                    service.WaitForExit(10000);
                }
            }
        }

        /// <summary>
        /// A client whose only connection is the remote service on this machine (as /connectionremoteset leaves the
        /// settings): the Gateway starts up through the service's handshake, signs in and runs a query on a product
        /// table that the service reads from PostgreSQL.
        /// </summary>
        [Fact]
        public void RemoteGateway_StartsUpSignsInAndRunsAQueryThroughTheService()
        {
            string metaData = EngineHost.Folders("remote");
            EngineHost.CreateDatabase("jalranex_remote_sys");
            EngineHost.ProductSave(metaData, "System", galrarix.Schema.Product.Item.LicenceTypeInternal.System);
            EngineHost.ConnectionLocalSet("System", "jalranex_remote_sys");
            EngineHost.CreateDatabase("jalranex_remote", "CREATE TABLE sales (region varchar(20), amount numeric(12,2))", "INSERT INTO sales VALUES ('North', 120.50), ('South', 80.00)");
            var product = new galrarix.Schema.Product.Item("SALES", "SALES");
            product.licenceType = galrarix.Schema.Product.Item.LicenceTypeInternal.Demo;
            var table = product.table.Add("Sales", "Sales", galrarix.Schema.Table.Category.Table, product.table);
            table.sql.name = "sales";
            table.field.Add(new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Region", "Region", "region", galrarix.Schema.Field.CalDataType.String, galrarix.Schema.Field.SqlDataType.Char));
            table.field.Add(new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Amount", "Amount", "amount", galrarix.Schema.Field.CalDataType.Decimal, galrarix.Schema.Field.SqlDataType.Decimal));
            product.Save(metaData + "SALES.meta");
            EngineHost.ConnectionLocalSet("SALES", "jalranex_remote");

            // Site Setup on the server machine: the System Database and a user.
            var site = new galrarix.Core();
            galrarix.Core.environment.LoadSettings();
            site.server.silentRunning = true;
            EngineHost.AppDirectorySet();
            Assert.True(site.server.Startup(out string err), err);
            var user = new galrarix.Server.User.Item("rémi", "Rémi", false);
            user.password = "s3cret-Pass";
            Assert.True(site.server.user.Add(user));

            var item = new galrarix.Client.Settings.Service.Item { enabled = true, code = "002", description = "Remote" };
            item.channel.protocol = galrarix.Types.Channel.Protocol.Tcp;
            item.channel.port = FreePort().ToString();
            item.channel.port2 = FreePort().ToString();
            item.channel.serviceCode = "svcr";
            var services = new galrarix.Client.Settings.Service.List();
            services.Add(item);
            services.SerializeWrite(galrarix.Core.environment.directory.clientSettings);
            var client = new galrarix.Core();
            Assert.True(client.client.Startup(out err), err);
            var remote = new galrarix.Client.Settings.RemoteServers.Item { enabled = true, code = "R1", description = "Service on this machine" };
            remote.channel.urlParse(item.channel.url(true, "Api"));
            client.client.settings.remoteServers.items.Clear();
            client.client.settings.remoteServers.Add(remote);
            client.client.settings.remoteServers.enabled = true;
            client.client.settings.metadata.product.enabled = false;
            client.client.settings.metadata.SerializeWrite();
            client.client.settings.remoteServers.SerializeWrite();

            using (Process service = Start(item, "up", out _))
            {
                try
                {
                    var gateway = new galrarix.Gateway.Main();
                    gateway.silentRunning = true;
                    Assert.True(gateway.server.Startup(false, out err), err);
                    Assert.True(gateway.remoteIsActive && !gateway.localIsActive);
                    Assert.False(gateway.server.user.SessionCreate("rémi", "wrong", 30, out Guid session));
                    Assert.True(gateway.server.user.SessionCreate("rémi", "s3cret-Pass", 30, out session));

                    var query = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "", "SALES", "Sales");
                    query.output.Add(new galrarix.Query.Command.OutputItem("/Region"));
                    query.output.Add(new galrarix.Query.Command.OutputItem("/Amount"));
                    Assert.True(gateway.query.Execute(session, query, out galrarix.Query.Data.Results results), query.status.message + " " + query.status.details);
                    Assert.Equal(new[] { "North=120.50", "South=80.00" }, results.row.items.Select(r => Convert.ToString(r.cell[0].value).Trim() + "=" + Convert.ToDecimal(r.cell[1].value)).OrderBy(x => x));
                }
                finally
                {
                    if (!service.HasExited) service.Kill();
                    service.WaitForExit(10000);
                }
            }
        }
    }
}
