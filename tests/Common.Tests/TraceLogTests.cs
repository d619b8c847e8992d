using System.IO;
using Minerex.West.Litigation.Logging;
using Xunit;

namespace Common.Tests
{
    public class TraceLogTests
    {
        [Fact]
        public void Write_AppendsToTheLogNamedByTheSetting()
        {
            string log = "/tmp/LegalTools.Tests/lit/engine.log";
            if (Directory.Exists("/tmp/LegalTools.Tests/lit")) Directory.Delete("/tmp/LegalTools.Tests/lit", true);

            TraceLog.Write("first line");
            TraceLog.Write("pfx", "second line");

            string[] lines = File.ReadAllLines(log);
            Assert.Equal(2, lines.Length);
            Assert.Contains(" TraceLogTests.Write_", lines[0]);
            Assert.EndsWith(", : first line", lines[0]);
            Assert.EndsWith(", pfx: second line", lines[1]);
        }
    }
}
