using System;
using System.IO;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>009's /getwebpage and /publishercache against the REST channel of the service the remote fixture runs.</summary>
    public partial class RemoteServiceTests
    {
        /// <summary>
        /// A report URL is fetched as its data source (XML), signed in by a user token; /publishercache refreshes the
        /// report's cache.
        /// </summary>
        [Fact]
        public void GetWebPageAndPublisherCache_WriteTheReportsRowsToTheFile()
        {
            var publish = new galrarix.Query.Publish.Item(galrarix.Query.Publish.Category.ProductOwner, "Sales", "Web", "Web", "") { queryItem = RemoteService.SalesQuery() };
            publish.cache.enabled = true;
            publish.cache.refreshHours = 1;
            Assert.True(_remote.Gateway.query.PublishCommit(_remote.Session, "R1", publish, out string err), err);
            string token = galrarix.Server.User.List.UserTokenCreate(RemoteService.User, "", RemoteService.Password, 60);
            string url = _remote.Item.restServiceURL + "Report/?query=Sales.Web", file = Path.GetTempFileName();

            Assert.Equal(0, ApplicationsTests.Run("/getwebpage", url, file, token));
            string xml = File.ReadAllText(file);
            Assert.True(xml.StartsWith("<?xml") && xml.Contains("North") && xml.Contains("South"), xml);

            // The fetch stored the report's cache; /publishercache (dfmt=cache) runs the query again and rewrites it.
            string cache = galrarix.Query.Library.Publish.CacheFileNameBase("Sales", "Web");
            string bin = Assert.Single(Directory.GetFiles(Path.GetDirectoryName(cache), Path.GetFileName(cache) + "*.bin"));
            DateTime stamp = File.GetLastWriteTime(bin);
            Assert.Equal(0, ApplicationsTests.Run("/publishercache", url, file, token));
            Assert.Contains("North", File.ReadAllText(file));
            Assert.True(File.GetLastWriteTime(bin) > stamp);
        }
    }
}
