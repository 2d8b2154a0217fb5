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
        internal static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        internal static string Get(string url)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Timeout = 10000;
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream())) return reader.ReadToEnd();
        }

        /// <summary>galrarix.Service.exe /code=CODE, as the README starts it; waits until its REST Ping answers (the page, null if never).</summary>
        internal static Process Start(galrarix.Client.Settings.Service.Item item, string token, out string page)
        {
            string exe = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(ServiceHostTests).Assembly.Location), "../../../bin/Release/galrarix.Service.exe"));
            var start = new ProcessStartInfo("mono", "\"" + exe + "\" /code=" + item.code) { UseShellExecute = false, WorkingDirectory = Path.GetFullPath(exe + "/../../..") };
            return Start(start, item, token, out page);
        }

        /// <summary>Starts the service program and waits until its REST Ping answers (the page, null if never).</summary>
        internal static Process Start(ProcessStartInfo start, galrarix.Client.Settings.Service.Item item, string token, out string page)
        {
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
    }
}

namespace galrarix.Tests
{
    /// <summary>
    /// The service on this machine with a SALES product on PostgreSQL and a user, and a client whose only connection is
    /// that service (as /connectionremoteset leaves the settings): its Gateway started up and signed in.
    /// </summary>
    public sealed class RemoteService : IDisposable
    {
        public const string User = "remi", Password = "s3cret-Pass";
        public readonly galrarix.Client.Settings.Service.Item Item;
        public readonly galrarix.Gateway.Main Gateway;
        public readonly Guid Session;
        /// <summary>The engine of Site Setup on the server machine, in this process, and a session of the same user on it.</summary>
        public readonly galrarix.Core Site;
        public readonly Guid SiteSession;
        readonly Process _service;

        public RemoteService() : this("remote", item => ServiceHostTests.Start(item, "up", out _))
        {
        }

        /// <summary>The same setup on databases named after <paramref name="name"/>, with the service started by <paramref name="start"/>.</summary>
        internal RemoteService(string name, Func<galrarix.Client.Settings.Service.Item, Process> start)
        {
            string metaData = EngineHost.Folders(name);
            EngineHost.CreateDatabase("jalranex_" + name + "_sys");
            EngineHost.SystemProductShipped(metaData);   // its Company table: the REST lists check the user's access with a query on it
            File.Copy(Path.GetDirectoryName(typeof(galrarix.Core).Assembly.Location) + "/Resources/System_Dictionary.xml", metaData + "System_Dictionary.xml");
            EngineHost.ConnectionLocalSet("System", "jalranex_" + name + "_sys");
            EngineHost.CreateDatabase("jalranex_" + name, "CREATE TABLE sales (region varchar(20), amount numeric(12,2))", "INSERT INTO sales VALUES ('North', 120.50), ('South', 80.00)", "CREATE TABLE targets (region varchar(20), target integer)",
                "CREATE TABLE managers (note varchar(20), manager varchar(20), region varchar(20))", "INSERT INTO managers VALUES ('kept', 'Ann', 'North')");
            var product = new galrarix.Schema.Product.Item("SALES", "SALES");
            product.licenceType = galrarix.Schema.Product.Item.LicenceTypeInternal.Demo;
            var table = product.table.Add("Sales", "Sales", galrarix.Schema.Table.Category.Table, product.table);
            table.sql.name = "sales";
            table.field.Add(new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Region", "Region", "region", galrarix.Schema.Field.CalDataType.String, galrarix.Schema.Field.SqlDataType.Char));
            table.field.Add(new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Amount", "Amount", "amount", galrarix.Schema.Field.CalDataType.Decimal, galrarix.Schema.Field.SqlDataType.Decimal));
            // A table open to data entry: the REST entry forms.
            var targets = product.table.Add("Targets", "Targets", galrarix.Schema.Table.Category.Table, product.table);
            targets.sql.name = "targets";
            targets.behaviour.allowWriteBack = true;
            foreach (var f in new[] { new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Region", "Region", "region", galrarix.Schema.Field.CalDataType.String, galrarix.Schema.Field.SqlDataType.Char) { isUnique = true },
                new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Target", "Target", "target", galrarix.Schema.Field.CalDataType.Integer, galrarix.Schema.Field.SqlDataType.Integer) })
            {
                targets.field.Add(f);
                targets.field.hierarchy.Add(f, targets);
            }
            product.Save(metaData + "SALES.meta");
            EngineHost.ConnectionLocalSet("SALES", "jalranex_" + name);
            // A message-queue product (code MQ...) whose entry table has a hidden field before its visible ones.
            var mq = EngineHost.ProductSave(metaData, "MQSALES", galrarix.Schema.Product.Item.LicenceTypeInternal.Demo);
            var managers = mq.table.Add("Managers", "Managers", galrarix.Schema.Table.Category.Table, mq.table);
            managers.sql.name = "managers";
            managers.behaviour.allowWriteBack = true;
            foreach (var f in new[] { new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Note", "Note", "note", galrarix.Schema.Field.CalDataType.String, galrarix.Schema.Field.SqlDataType.Char) { visible = false },
                new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Manager", "Manager", "manager", galrarix.Schema.Field.CalDataType.String, galrarix.Schema.Field.SqlDataType.Char),
                new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Region", "Region", "region", galrarix.Schema.Field.CalDataType.String, galrarix.Schema.Field.SqlDataType.Char) { isUnique = true } })
            {
                managers.field.Add(f);
                managers.field.hierarchy.Add(f, managers);
            }
            mq.Save(metaData + "MQSALES.meta");
            EngineHost.ConnectionLocalSet("MQSALES", "jalranex_" + name);

            // Site Setup on the server machine: the System Database and a user.
            Site = new galrarix.Core();
            galrarix.Core.environment.LoadSettings();
            Site.server.silentRunning = true;
            EngineHost.AppDirectorySet();
            Assert.True(Site.server.Startup(out string err), err);
            var user = new galrarix.Server.User.Item(User, "Remi", false);
            user.password = Password;
            Assert.True(Site.server.user.Add(user));
            Assert.True(Site.server.user.SessionCreate(User, Password, 30, App.AppID.Service, "", "", "", out galrarix.Types.User.Details details));
            SiteSession = details.userSessionID;

            Item = new galrarix.Client.Settings.Service.Item { enabled = true, code = "002", description = "Remote" };
            Item.channel.protocol = galrarix.Types.Channel.Protocol.Tcp;
            Item.channel.port = ServiceHostTests.FreePort().ToString();
            Item.channel.port2 = ServiceHostTests.FreePort().ToString();
            Item.channel.serviceCode = "svcr";
            var services = new galrarix.Client.Settings.Service.List();
            services.Add(Item);
            services.SerializeWrite(galrarix.Core.environment.directory.clientSettings);
            var client = new galrarix.Core();
            Assert.True(client.client.Startup(out err), err);
            var remote = new galrarix.Client.Settings.RemoteServers.Item { enabled = true, code = "R1", description = "Service on this machine" };
            remote.channel.urlParse(Item.channel.url(true, "Api"));
            client.client.settings.remoteServers.items.Clear();
            client.client.settings.remoteServers.Add(remote);
            client.client.settings.remoteServers.enabled = true;
            client.client.settings.metadata.product.enabled = false;
            client.client.settings.metadata.SerializeWrite();
            client.client.settings.remoteServers.SerializeWrite();

            // The client reads its settings before the service starts, as on a machine of its own: the service's start
            // unpacks the same models in these folders, and a settings load beside it can fail.
            Gateway = new galrarix.Gateway.Main();
            Gateway.silentRunning = true;
            Assert.True(Gateway.coreLocal.client.Startup(out err), err);
            _service = start(Item);
            try
            {
                Assert.True(Gateway.server.Startup(false, out err), err);
                Assert.True(Gateway.remoteIsActive && !Gateway.localIsActive);
                Assert.True(Gateway.server.user.SessionCreate(User, Password, 30, out Session));
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>A detail query on the SALES table, as the query builder stores it.</summary>
        public static galrarix.Query.Command.Item SalesQuery()
        {
            var query = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "", "SALES", "Sales");
            query.output.Add(new galrarix.Query.Command.OutputItem("/Region"));
            query.output.Add(new galrarix.Query.Command.OutputItem("/Amount"));
            return query;
        }

        public void Dispose()
        {
            if (!_service.HasExited) _service.Kill();
            _service.WaitForExit(10000);
        }
    }

    /// <summary>The Gateway in remote mode and the REST pages, against galrarix.Service.exe on this machine.</summary>
    public partial class RemoteServiceTests : IClassFixture<RemoteService>
    {
        readonly RemoteService _remote;

        public RemoteServiceTests(RemoteService remote)
        {
            _remote = remote;
        }

        [Fact]
        public void RemoteGateway_SignsInThroughTheServiceAndRunsAQueryOnItsProduct()
        {
            Assert.False(_remote.Gateway.server.user.SessionCreate(RemoteService.User, "wrong", 30, out _));
            var query = RemoteService.SalesQuery();
            Assert.True(_remote.Gateway.query.Execute(_remote.Session, query, out galrarix.Query.Data.Results results), query.status.message + " " + query.status.details);
            Assert.Equal(new[] { "North|120.50", "South|80.00" }, results.row.items.Select(row => string.Join("|", row.cell.Select(c => Convert.ToString(c.value, System.Globalization.CultureInfo.InvariantCulture)))).OrderBy(x => x));
            Assert.Equal(new[] { "/Region", "/Amount" }, results.column.items.Select(c => c.uniqueCode));
        }

        /// <summary>A report published from the remote client, signed in on the REST sign-in page and shown as a menu.</summary>
        [Fact]
        public void RestLogon_GoesToTheMenuOfAReportPublishedRemotely()
        {
            var publish = new galrarix.Query.Publish.Item(galrarix.Query.Publish.Category.ProductOwner, "Sales", "Regions", "Regions", "") { queryItem = RemoteService.SalesQuery() };
            Assert.True(_remote.Gateway.query.PublishCommit(_remote.Session, "R1", publish, out string err), err);

            string menu = _remote.Item.restServiceURL + "MenuVertical/?query=Sales.Regions";
            Assert.Contains("Sign In", ServiceHostTests.Get(menu));
            Assert.Contains("not valid", ServiceHostTests.Get(_remote.Item.restServiceURL + "UserLogon/?user=" + RemoteService.User + "&password=wrong"));
            string page = ServiceHostTests.Get(_remote.Item.restServiceURL + "UserLogon/?user=" + RemoteService.User + "&password=" + RemoteService.Password + "&redirect=" + Uri.EscapeDataString(menu));
            Assert.True(page.Contains("<nav class=\"menu vertical\">"), page);
            Assert.Equal(2, page.Split(new[] { "<li>" }, StringSplitOptions.None).Length - 1);
        }

        /// <summary>
        /// The product image the custom field window and the add-in load from the service. A client of another
        /// build still gets the service's product; over a high keep-alive channel (no polling) a product the service does
        /// not hold is refused.
        /// </summary>
        [Fact]
        public void ProductImage_AClientOfAnotherBuildGetsTheProduct_AndAProductTheServiceLacksIsRefused()
        {
            var customTable = _remote.Gateway.schema.customTable;
            var app = _remote.Gateway.coreLocal.client.app;
            var build = app.versionBuild;
            var channel = _remote.Gateway.coreRemote.items[0].channel;
            var keepAlive = channel.keepAliveLevel;
            try
            {
                app.versionBuild = new galrarix.Schema.Version(1, 0, 0, "0");
                Assert.Equal(galrarix.Schema.CustomTable.Status.None, customTable.ProductImageGet(_remote.Session, "R1", "SALES", out galrarix.Schema.Product.Item product, out string err));
                Assert.NotNull(product);
                Assert.True(product.table.FindCode("Sales", out _), err);

                app.versionBuild = build;
                channel.keepAliveLevel = galrarix.Types.Channel.KeepAliveLevel.High;
                Assert.Equal(galrarix.Schema.CustomTable.Status.InvalidProduct, customTable.ProductImageGet(_remote.Session, "R1", "NOSUCH", out product, out err));
                Assert.Null(product);
            }
            finally
            {
                app.versionBuild = build;
                channel.keepAliveLevel = keepAlive;
            }
        }

        /// <summary>
        /// A client whose window texts are still empty pulls the service's System image (its
        /// Metadata\Image\System_Image.bin, through ResourceFileGet) and reads it in the format the service wrote it.
        /// </summary>
        [Fact]
        public void Localization_ReadsTheSystemImageTheServiceServes()
        {
            var languages = _remote.Gateway.server.languages;
            var directory = galrarix.Core.environment.directory;
            string serviceResources = directory.serviceResources;
            try
            {
                // A client machine holds no service resources and no downloaded image yet.
                directory.serviceResources = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + "/";
                File.Delete(galrarix.Library.Files.TempFolderGet(App.instance.idNo, true, "") + "JalraNexXbapSandBoxSystem.bin");
                languages._localization = new galrarix.Localization(new galrarix.Schema.Dictionary.List(), "", false);
                Assert.Equal("Preview", languages.LocalizationCreate().GetText("Preview"));
            }
            finally
            {
                directory.serviceResources = serviceResources;
                languages._localization = null;
            }
        }

        /// <summary>The RSS feed a report page links to: one item a row of the report.</summary>
        [Fact]
        public void RssFeed_HasAnItemForEachRowOfTheReport()
        {
            var publish = new galrarix.Query.Publish.Item(galrarix.Query.Publish.Category.ProductOwner, "Sales", "Feed", "Feed", "") { queryItem = RemoteService.SalesQuery() };
            Assert.True(_remote.Gateway.query.PublishCommit(_remote.Session, "R1", publish, out string err), err);
            string feed = ServiceHostTests.Get(_remote.Item.restServiceURL + "UserLogon/?user=" + RemoteService.User + "&password=" + RemoteService.Password + "&redirect=" + Uri.EscapeDataString(_remote.Item.restServiceURL + "Rss/?query=Sales.Feed"));
            Assert.True(feed.Contains("<rss") && feed.Contains("<title>North</title>") && feed.Contains("<title>South</title>"), feed);
        }
    }

    /// <summary>020 (galrarix.WS.Service.exe) run by mono-service as the README starts it, for a client whose remote connection names it.</summary>
    public class WindowsServiceTests
    {
        [Fact]
        public void MonoService_StartsTheEngineAndARemoteClientsQueryExecuteReturnsTheRows()
        {
            string lockFile = Path.Combine(Path.GetTempPath(), "galrarix_ws_" + Guid.NewGuid().ToString("N") + ".lock");
            string root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(ServiceHostTests).Assembly.Location), "../../.."));
            var start = new ProcessStartInfo("mono-service", "--no-daemon -l:" + lockFile + " -d:bin/Release galrarix.WS.Service.exe") { UseShellExecute = false, WorkingDirectory = root };
            using (new RemoteService("wsservice", item => ServiceHostTests.Start(start, item, "up", out _)))
            {
                string dir = galrarix.Core.environment.directory.metaData;
                File.WriteAllText(dir + "sales.qry", RemoteService.SalesQuery().SerializeStringWrite());
                Assert.Equal(0, ApplicationsTests.Run("/queryexecute", dir + "sales.qry", dir + "sales.txt", "user:" + RemoteService.User, "password:" + RemoteService.Password));
                string text = File.ReadAllText(dir + "sales.txt");
                Assert.True(text.Contains("North") && text.Contains("South"), text);
            }
            File.Delete(lockFile);
        }
    }
}

namespace galrarix.Tests
{
    /// <summary>The REST report, list and entry form pages and the webhook host of galrarix.Service.exe, as a browser and a third party use them.</summary>
    public partial class RemoteServiceTests
    {
        /// <summary>A page signed in through UserLogon, as the sign-in page's redirect leaves the browser on it.</summary>
        string PageSignedIn(string page)
        {
            return ServiceHostTests.Get(_remote.Item.restServiceURL + "UserLogon/?user=" + RemoteService.User + "&password=" + RemoteService.Password + "&redirect=" + Uri.EscapeDataString(_remote.Item.restServiceURL + page));
        }

        /// <summary>The rows a table page loads from its data source, as its script asks for them.</summary>
        static string TableRows(string page)
        {
            var source = System.Text.RegularExpressions.Regex.Match(page, "<script src=\"([^\"]*/DataSource/[^\"]*)\"");
            Assert.True(source.Success, page);
            return ServiceHostTests.Get(source.Groups[1].Value);
        }

        static string Post(string url, string contentType, string body)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.Timeout = 20000;
            request.ContentType = contentType;
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            using (Stream s = request.GetRequestStream()) s.Write(bytes, 0, bytes.Length);
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream())) return reader.ReadToEnd();
        }

        [Fact]
        public void ReportPage_ShowsTheRowsOfThePublishedQuery()
        {
            var publish = new galrarix.Query.Publish.Item(galrarix.Query.Publish.Category.ProductOwner, "Sales", "Rows", "Rows", "") { queryItem = RemoteService.SalesQuery() };
            Assert.True(_remote.Gateway.query.PublishCommit(_remote.Session, "R1", publish, out string err), err);
            string rows = TableRows(PageSignedIn("Report/?query=Sales.Rows"));
            Assert.True(rows.Contains("\"Region\":\"North\"") && rows.Contains("\"Region\":\"South\""), rows);
        }

        /// <summary>A drill of a drill-through, on a report whose drills begin with a web link, as its parent's page links it (drillid, drillpid), shows its rows.</summary>
        [Fact]
        public void ReportPage_DrillOfADrillThroughBesideALinkDrillShowsItsRows()
        {
            var deep = new galrarix.Query.Command.DrillItem(RemoteService.SalesQuery(), galrarix.Query.Command.DrillItem.Category.None, galrarix.Query.Command.DrillItem.ContentType.Query, "Deep", "Deep rows");
            var first = new galrarix.Query.Command.DrillItem(RemoteService.SalesQuery(), galrarix.Query.Command.DrillItem.Category.None, galrarix.Query.Command.DrillItem.ContentType.Query, "Rows", "Region rows");
            first.queryItem.drill = new galrarix.Query.Command.Drill();
            first.queryItem.drill.Add(deep);
            var query = RemoteService.SalesQuery();
            query.drill = new galrarix.Query.Command.Drill();
            query.drill.Add(new galrarix.Query.Command.DrillItem(null, galrarix.Query.Command.DrillItem.Category.None, galrarix.Query.Command.DrillItem.ContentType.Link, "Web", "Web page") { linkUrlBase = "http://127.0.0.1/" });
            query.drill.Add(first);
            var publish = new galrarix.Query.Publish.Item(galrarix.Query.Publish.Category.ProductOwner, "Sales", "Drills", "Drills", "") { queryItem = query };
            Assert.True(_remote.Gateway.query.PublishCommit(_remote.Session, "R1", publish, out string err), err);
            string rows = TableRows(PageSignedIn("Report/?query=Sales.Drills&drillid=" + deep.ID + "&drillpid=" + first.ID));
            Assert.Contains("\"Region\":\"North\"", rows);
        }

        [Fact]
        public void ListPage_KeepsTheSessionAndListsThePublishedReports()
        {
            var publish = new galrarix.Query.Publish.Item(galrarix.Query.Publish.Category.ProductOwner, "Sales", "Listed", "Listed report", "") { queryItem = RemoteService.SalesQuery() };
            Assert.True(_remote.Gateway.query.PublishCommit(_remote.Session, "R1", publish, out string err), err);
            string rows = TableRows(PageSignedIn("List/"));
            Assert.True(rows.Contains("Listed report") && rows.Contains("Report/?query=Sales.Listed&usid="), rows);
        }

        /// <summary>The List page gives a report's CSV link in its Excel column and its basic HTML link in its HTML column.</summary>
        [Fact]
        public void ListPage_PutsTheCsvLinkUnderExcelAndTheBasicHtmlLinkUnderHtml()
        {
            var publish = new galrarix.Query.Publish.Item(galrarix.Query.Publish.Category.ProductOwner, "Sales", "Formats", "Formats", "") { queryItem = RemoteService.SalesQuery() };
            Assert.True(_remote.Gateway.query.PublishCommit(_remote.Session, "R1", publish, out string err), err);
            string rows = TableRows(PageSignedIn("List/"));
            Assert.True(rows.Contains("\"HTML\":\"Basic Html|") && rows.Contains("\"Excel\":\"Excel CSV|"), rows);
        }

        /// <summary>A dashboard page committed as the page editor commits it (/dashboardpage) is listed on the ListDashPage page.</summary>
        [Fact]
        public void ListDashPage_ListsACommittedDashboardPage()
        {
            var page = new galrarix.Schema.Dash.PageItem { group = "Sales", code = "Board1", title = "Sales board", enabled = true };
            page.items.Add(new galrarix.Schema.Dash.TileItem());
            Assert.True(_remote.Gateway.query.DashPageCommit(_remote.Session, "R1", page, out string err), err);
            string rows = TableRows(PageSignedIn("ListDashPage/"));
            Assert.True(rows.Contains("Sales board") && rows.Contains("DashPage/?query=Sales.Board1&usid="), rows);
        }

        /// <summary>
        /// A page saved as the page editor saves it (a tile whose content is a report link) asks for a sign-in,
        /// then shows its title and the tile's report, signed in, in a frame at the tile's position and size.
        /// </summary>
        [Fact]
        public void DashPage_ShowsEachTilesContentInAFrameAtItsPlace()
        {
            var publish = new galrarix.Query.Publish.Item(galrarix.Query.Publish.Category.ProductOwner, "Sales", "Tile", "Tile", "") { queryItem = RemoteService.SalesQuery() };
            Assert.True(_remote.Gateway.query.PublishCommit(_remote.Session, "R1", publish, out string err), err);
            var page = new galrarix.Schema.Dash.PageItem { group = "Bars", code = "Board", title = "Bars board", enabled = true };
            var tile = new galrarix.Schema.Dash.TileItem { title = "Regions" };
            tile.content.url = "/Report/?query=Sales.Tile";
            tile.position.initTop = 20; tile.position.initLeft = 30; tile.position.initWidth = 400; tile.position.initHeight = 300;
            page.items.Add(tile);
            Assert.True(_remote.Gateway.query.DashPageCommit(_remote.Session, "R1", page, out err), err);

            Assert.Contains("Sign In", ServiceHostTests.Get(_remote.Item.restServiceURL + "DashPage/?query=Bars.Board"));
            string html = PageSignedIn("DashPage/?query=Bars.Board");
            Assert.True(html.Contains("<h2>Bars board</h2>") && html.Contains("top:20px;left:30px;width:400px;height:300px") && html.Contains("<div>Regions</div>"), html);
            var frame = System.Text.RegularExpressions.Regex.Match(html, "<iframe src=\"([^\"]*)\"");
            string src = System.Net.WebUtility.HtmlDecode(frame.Groups[1].Value);
            Assert.StartsWith(_remote.Item.restServiceURL + "Report/?query=Sales.Tile&usid=", src);
            Assert.Contains("\"Region\":\"North\"", TableRows(ServiceHostTests.Get(src)));
        }

        /// <summary>A gauge of the Dashboard page shows its value within its range and its title; the dial gauge is drawn as an image.</summary>
        [Fact]
        public void Dashboard_GaugeShowsTheValueWithinItsRangeAndItsTitle()
        {
            string html = ServiceHostTests.Get(_remote.Item.restServiceURL + "Dashboard/?type=gauge2&value=42&min=0&max=100&title=Units");
            Assert.True(html.Contains("gauge.min = parseFloat(\"0\"); gauge.max = parseFloat(\"100\"); gauge.value = parseFloat(\"42\");") && html.Contains("textContent = \"Units\"") && !html.Contains("{_"), html);
            var request = WebRequest.Create(_remote.Item.restServiceURL + "Dashboard/?type=gauge&value=42&min=0&max=100&title=Units");
            using (var response = request.GetResponse()) Assert.Equal("image/png", response.ContentType);
        }

        /// <summary>A report whose layout shows the report itself as Excel: the layout's frame loads the report's table-excel view.</summary>
        [Fact]
        public void ReportLayout_ExcelItemOfTheReportItselfLoadsItsTableExcelView()
        {
            var publish = new galrarix.Query.Publish.Item(galrarix.Query.Publish.Category.ProductOwner, "Sales", "Sheet", "Sheet", "") { queryItem = RemoteService.SalesQuery() };
            publish.layout.enable = true;
            publish.layout.items.Add(new galrarix.Query.Publish.LayoutItem(galrarix.Query.Publish.LayoutItem.SourceType.Report, galrarix.Query.Publish.LayoutItem.ReportType.Excel, publish.codeUnique));
            Assert.True(_remote.Gateway.query.PublishCommit(_remote.Session, "R1", publish, out string err), err);
            string html = PageSignedIn("Report/?query=Sales.Sheet");
            var frame = System.Text.RegularExpressions.Regex.Match(html, "<iframe id=\"dash[^>]* src=\"([^\"]*)\"");
            Assert.True(frame.Success && frame.Groups[1].Value.Contains("&rtype=tableexcel") && !frame.Groups[1].Value.Contains("{"), html);
        }

        /// <summary>A ring gauge fills the value's share of its range above min: 15 in 10..20 fills the right half only.</summary>
        [Fact]
        public void Dashboard_RingGaugeFillsTheShareOfTheRangeAboveMin()
        {
            var request = WebRequest.Create(_remote.Item.restServiceURL + "Dashboard/?type=gauge9&value=15&min=10&max=20");
            using (var response = request.GetResponse())
            using (var png = new System.Drawing.Bitmap(response.GetResponseStream()))
            {
                int left = 0, right = 0;
                for (int x = 0; x < png.Width; x++)
                    for (int y = 0; y < png.Height; y++)
                        if (png.GetPixel(x, y).ToArgb() == System.Drawing.Color.LightSkyBlue.ToArgb()) { if (x < png.Width / 4) left++; else if (x >= png.Width * 3 / 4) right++; }
                Assert.True(left == 0 && right > 0, left + " filled pixels on the left, " + right + " on the right");
            }
        }

        /// <summary>A browser's post of the entry form (its form body) inserts the row it holds.</summary>
        [Fact]
        public void EntryFormPost_InsertsThePostedValues()
        {
            string form = PageSignedIn("EntryForm/?productcode=SALES&tablecode=Targets");
            var action = System.Text.RegularExpressions.Regex.Match(form, "<form method=\"post\" action=\"([^\"]*)\"");
            Assert.True(action.Success, form);
            string region = "R" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string answer = Post(System.Net.WebUtility.HtmlDecode(action.Groups[1].Value), "application/x-www-form-urlencoded", "ipf0=" + region + "&ipf1=75");
            Assert.Contains("\"recordsAffected\":1", answer);
            using (var conn = new Npgsql.NpgsqlConnection(EngineHost.ConnectionString("jalranex_remote")))
            {
                conn.Open();
                var select = new Npgsql.NpgsqlCommand("SELECT target FROM targets WHERE region = @region", conn);
                select.Parameters.AddWithValue("region", region);
                Assert.Equal(75, Convert.ToInt32(select.ExecuteScalar()));
            }
        }

        /// <summary>A post of a message-queue product's entry form keeps the stored value of a field it did not post, past the hidden field before it.</summary>
        [Fact]
        public void EntryFormPost_AFieldNotPostedKeepsItsStoredValue()
        {
            string form = PageSignedIn("EntryForm/?productcode=MQSALES&tablecode=Managers");
            var action = System.Text.RegularExpressions.Regex.Match(form, "<form method=\"post\" action=\"([^\"]*)\"");
            Assert.True(action.Success, form);
            string answer = Post(System.Net.WebUtility.HtmlDecode(action.Groups[1].Value), "application/x-www-form-urlencoded", "ipc%3A%2FRegion=North&writebackMode=Single");
            Assert.Contains("\"recordsAffected\":1", answer);
            using (var conn = new Npgsql.NpgsqlConnection(EngineHost.ConnectionString("jalranex_remote")))
            {
                conn.Open();
                Assert.Equal("Ann", new Npgsql.NpgsqlCommand("SELECT manager FROM managers WHERE region = 'North'", conn).ExecuteScalar());
            }
        }

        /// <summary>A JSON webhook is kept raw and found again with the pass the Gateway's Webhook.Find builds; the service keeps running.</summary>
        [Fact]
        public void Webhook_JsonBodyIsStoredAndFoundWithThePass()
        {
            string webhook = _remote.Item.restServiceURL.Replace("Rest/", "Webhook/"), id = Guid.NewGuid().ToString("N");
            Assert.Contains(id, Post(webhook + "Add?id=" + id + "&category=orders", "application/json", "{\"order\":42}"));
            string pass = galrarix.Library.Data.UrlEncode(galrarix.Library.Data.HashSHA256(DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm")));
            var item = new galrarix.Types.Webhook.Item().SerializeStringRead(ServiceHostTests.Get(webhook + "Find?mode=Id&pass=" + pass + "&code=" + id));
            Assert.Equal("orders", item.category);
            Assert.Equal("{\"order\":42}", Encoding.UTF8.GetString(Convert.FromBase64String(item.postData)));
            Assert.Contains("up", ServiceHostTests.Get(_remote.Item.restServiceURL + "Ping?buffer=up"));
        }

        /// <summary>
        /// A workbook published as the add-in's Publish Excel stores it, reached from its link on the List page,
        /// is shown in a browser as the page the spreadsheet view makes from the stored workbook: both sheets' values.
        /// </summary>
        [Fact]
        public void ListedExcelItem_ShowsTheStoredWorkbooksSheetsInTheBrowser()
        {
            string file = Path.Combine(Path.GetTempPath(), "Budget" + Guid.NewGuid().ToString("N") + ".xlsx");
            using (var package = new OfficeOpenXml.ExcelPackage(new FileInfo(file)))
            {
                package.Workbook.Worksheets.Add("Q1").Cells["A1"].Value = "North";
                package.Workbook.Worksheets["Q1"].Cells["B1"].Value = 120.5;
                package.Workbook.Worksheets.Add("Targets").Cells["A1"].Value = "West";
                package.Save();
            }
            var publish = new galrarix.Query.Publish.Item(galrarix.Query.Publish.Category.None, "Excel", "Budget", "Budget", "") { queryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Aggregation, "System", "Company") };
            publish.queryItem.output.Add(new galrarix.Query.Command.OutputItem("/Name"));
            publish.report.DefaultTypeSet("Excel");
            publish.excel = new galrarix.Query.Publish.Excel { enable = true, isLegacy = false };
            publish.excel.OptionsAdd("ToolBar", false);
            Assert.True(publish.excel.LoadFileIntoBuffer(file));
            File.Delete(file);
            Assert.True(_remote.Gateway.query.PublishCommit(_remote.Session, "R1", publish, out string err), err);

            var link = System.Text.RegularExpressions.Regex.Match(TableRows(PageSignedIn("List/")), "Budget\\|([^\"]*)\"");
            Assert.True(link.Success);
            File.WriteAllText(file + ".html", ServiceHostTests.Get(link.Groups[1].Value));
            var chromium = Process.Start(new ProcessStartInfo("chromium", "--headless --no-sandbox --disable-gpu --dump-dom file://" + file + ".html") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            chromium.BeginErrorReadLine();
            string dom = chromium.StandardOutput.ReadToEnd();
            chromium.WaitForExit();
            File.Delete(file + ".html");
            foreach (string cell in new[] { "Q1", "North", "120.5", "Targets", "West" }) Assert.True(dom.Contains(">" + cell + "<"), dom);
        }

        /// <summary>ConvertToPDF runs PrinceXML, which build-and-test.sh installs where the route looks for it under Mono (README), on a page of another host.</summary>
        [Fact]
        public void ConvertToPDF_AnswersWithThePageOfAnotherHostConverted()
        {
            var listener = new HttpListener();
            string source = "http://127.0.0.1:" + ServiceHostTests.FreePort() + "/page/";
            listener.Prefixes.Add(source);
            listener.Start();
            try
            {
                System.Threading.Tasks.Task.Run(() =>
                {
                    HttpListenerContext context = listener.GetContext();
                    byte[] page = Encoding.UTF8.GetBytes("<html><body>Quarterly words</body></html>");
                    context.Response.OutputStream.Write(page, 0, page.Length);
                    context.Response.Close();
                });
                Assert.Contains("Quarterly words", PageSignedIn("ConvertToPDF/?sourceUrl=" + Uri.EscapeDataString(source + "a.html")));
            }
            finally
            {
                listener.Close();
            }
        }
    }
}
