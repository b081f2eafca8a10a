using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace Launcher.Tests
{
    public class SplashTests
    {
        [Fact]
        public async Task DownloadFileAsyncRefusesUriThatIsNotAbsolute()
        {
            var outputPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            using var splash = new Splash();

            Assert.False(await splash.DownloadFileAsync("viewer.zip", outputPath));
            Assert.False(File.Exists(outputPath));
        }
    }
}
