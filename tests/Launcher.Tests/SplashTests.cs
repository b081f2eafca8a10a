/*
 * Checks that Splash.DownloadFileAsync reports failure by returning false rather than throwing,
 * both for a bare file name and for a local port where nothing listens.
 */
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace Launcher.Tests
{
    public class SplashTests
    {
        [Fact]
        public async Task DownloadFileAsyncReturnsFalseWhenItCannotDownload()
        {
            var outputPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            using var splash = new Splash();

            Assert.False(await splash.DownloadFileAsync("viewer.zip", outputPath));
            // from a pool thread, as the splash's worker calls it
            Assert.False(Task.Run(() => splash.DownloadFileAsync("http://localhost:1/viewer.zip", outputPath)).Result);
            // Neither failure may leave a partial file at outputPath.
            Assert.False(File.Exists(outputPath));
        }
    }
}
