using System;
using System.Diagnostics;
using System.IO;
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

            string exe = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(ServiceHostTests).Assembly.Location), "../../../bin/Release/galrarix.Service.exe"));
            var start = new ProcessStartInfo("mono", "\"" + exe + "\" /code=001") { UseShellExecute = false, WorkingDirectory = Path.GetDirectoryName(exe) };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process service = Process.Start(start))
            {
                try
                {
                    string token = Guid.NewGuid().ToString("N");
                    string page = null;
                    for (var watch = Stopwatch.StartNew(); page == null && watch.Elapsed < TimeSpan.FromSeconds(60) && !service.HasExited; )
                    {
                        try { page = Get(item.restServiceURL + "Ping?buffer=" + token); }
                        catch (WebException) { Thread.Sleep(500); }
                    }
                    Assert.NotNull(page);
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
