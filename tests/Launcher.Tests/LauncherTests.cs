/*
 * Runs the built launcher end to end: each test gets its own temporary HOME and an update server
 * on localhost:8765, then checks what remains in HOME/.everginepc/viewer and what the viewer wrote
 * to viewer-ran.txt. Dispose kills the server and deletes that home.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using Xunit;

namespace Launcher.Tests
{
    // Runs the built Launcher.exe as users do, against the stand-in update server on the port of UpdateUrl.
    public class LauncherTests : IDisposable
    {
        /// <summary>
        /// Passed to the launcher as HOME and deleted recursively in Dispose, so tests never share
        /// installed files.
        /// </summary>
        private readonly string home = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private Process server;

        private string ViewerFolder => Path.Combine(home, ".everginepc", "viewer");
        private string VersionFolder => Path.Combine(ViewerFolder, "1.2.0");
        private string ViewerRecord => Path.Combine(VersionFolder, "viewer-ran.txt");

        /// <summary>
        /// The server advertises 1.2.0-beta, yet the assertions look under 1.2.0, so the install
        /// folder is expected without the suffix.
        /// </summary>
        public LauncherTests() => StartServer("1.2.0-beta");

        private void StartServer(string version)
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(root, "stubs")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            server = Process.Start(new ProcessStartInfo("bash", $"\"{Path.Combine(root, "stubs", "update-server.sh")}\" {version}") { UseShellExecute = false });
            // WaitFor swallows the WebException of a refused connection, so this retries until the
            // server answers.
            WaitFor(() => new WebClient().DownloadString("http://localhost:8765/release.ini") != null);
        }

        public void Dispose()
        {
            // Kill throws on an exited process, and the theory may already have killed the server
            // itself.
            if (!server.HasExited)
                server.Kill();
            Directory.Delete(home, true);
        }

        [Fact]
        public void NewVersionReplacesOldFilesAndStartsViewer()
        {
            Directory.CreateDirectory(Path.Combine(ViewerFolder, "1.0.0"));
            File.WriteAllText(Path.Combine(ViewerFolder, "stray.txt"), "old");

            RunLauncher();

            Assert.Equal("viewer ran with: /silent", File.ReadAllText(ViewerRecord));
            // Only the new version folder may remain; the seeded 1.0.0 folder and stray.txt must
            // be gone.
            Assert.Equal(new[] { VersionFolder }, Directory.GetFileSystemEntries(ViewerFolder));
            Assert.True(File.Exists(Path.Combine(VersionFolder, "DrawPointCloud.Windows.exe")));
        }

        [Fact]
        public void UpToDateKeepsVersionFolderAndStartsViewerAgain()
        {
            RunLauncher();
            var marker = Path.Combine(VersionFolder, "marker.txt");
            File.WriteAllText(marker, "kept");
            // A fresh record proves the second run started the viewer again, and the surviving
            // marker shows the version folder was left in place.
            File.Delete(ViewerRecord);

            RunLauncher();

            Assert.Equal("viewer ran with: /silent", File.ReadAllText(ViewerRecord));
            Assert.True(File.Exists(marker));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("unversioned")]
        public void UnreadableReleaseInfoClosesSplashWithoutInstalling(string version)
        {
            server.Kill();
            server.WaitForExit();
            if (version != null)
                StartServer(version);

            Assert.Equal(0, ExitCodeOfLauncher());
            // GetFileSystemEntries throws on a missing folder, so the launcher must still create
            // the viewer folder when it installs nothing.
            Assert.Empty(Directory.GetFileSystemEntries(ViewerFolder));
        }

        private void RunLauncher()
        {
            Assert.Equal(0, ExitCodeOfLauncher());
            // The viewer may outlive the launcher, so this polls for a non-empty record.
            WaitFor(() => File.Exists(ViewerRecord) && new FileInfo(ViewerRecord).Length > 0);
        }

        private int ExitCodeOfLauncher()
        {
            var start = new ProcessStartInfo("mono", $"\"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Launcher.exe")}\"") { UseShellExecute = false };
            start.EnvironmentVariables["HOME"] = home;
            using (var launcher = Process.Start(start))
            {
                Assert.True(launcher.WaitForExit(60000), "the launcher did not exit");
                return launcher.ExitCode;
            }
        }

        private static void WaitFor(Func<bool> condition)
        {
            // Polls every 200 ms for two minutes; a WebException counts as not ready, and other
            // exceptions escape.
            for (var deadline = DateTime.Now.AddMinutes(2); DateTime.Now < deadline; Thread.Sleep(200))
            {
                try
                {
                    if (condition())
                        return;
                }
                catch (WebException)
                {
                }
            }
            throw new TimeoutException();
        }
    }
}
