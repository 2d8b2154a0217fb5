using System.IO;
using Npgsql;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>/writeback from the program's start: a CSV file loaded into the SALES product's writeback table, with a status file.</summary>
    [Collection("SALES engine")]
    public class ApplicationsWritebackTests
    {
        [Fact]
        public void WritebackLoadsTheCsvRowsIntoTheTable_AndListsARejectedRowInTheStatusFile()
        {
            EngineQueryTests.Core();
            string dir = galrarix.Core.environment.directory.metaData;
            File.WriteAllText(dir + "targets.csv", "Region,Target\r\nCentral,60\r\n");
            EngineHost.AppDirectorySet();
            Assert.Equal(0, ApplicationsTests.Run("/writeback", "inputfile:" + dir + "targets.csv", "outputfile:" + dir + "targets.txt", "product:SALES", "table:Targets", "user:ana", "password:s3cret-Pass"));
            Assert.Equal("OK", File.ReadAllText(dir + "targets.txt"));
            // A value the column cannot take: nothing is written, the status file names its row and column.
            File.WriteAllText(dir + "targets.csv", "Region,Target\r\nEast,lots\r\n");
            Assert.Equal(-5, ApplicationsTests.Run("/writeback", "inputfile:" + dir + "targets.csv", "outputfile:" + dir + "targets.txt", "product:SALES", "table:Targets", "user:ana", "password:s3cret-Pass"));
            Assert.StartsWith("Row: 0 Col: 1 Error: ", File.ReadAllText(dir + "targets.txt"));
            using (var conn = new NpgsqlConnection(EngineHost.ConnectionString("jalranex_engine_query")))
            {
                conn.Open();
                // The row is taken out again: EngineWriteBackTests reads the whole table.
                Assert.Equal(1, new NpgsqlCommand("DELETE FROM targets WHERE region = 'Central' AND target = 60", conn).ExecuteNonQuery());
            }
        }
    }
}
