using Xunit;

namespace BrimeVik.Tests
{
    public class DatabaseReaderTests
    {
        // The start job's error path: with no PPMReport registry key (and no registry at all on
        // this machine) MainWindow gets the id of the error text to show.
        [Fact]
        public void ConnectToDatabase_WithoutPPMReport_ReturnsNotInstalled()
        {
            Assert.Equal("PPMReportNotInstalled", new PPMReportDatabaseReader().ConnectToDatabase());
        }
    }
}
