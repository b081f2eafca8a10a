/*
 * Runs an updater behind a borderless splash form before launching an application. When the form
 * is shown, a background worker ensures a per-user directory exists and fetches an INI release
 * description from a URL stored in the resources. If no folder named after the release version
 * exists yet, it clears the directory, downloads the zip and extracts it into that folder.
 * Progress is reported to the bar, and then the form closes itself. The worker sets appPath, and
 * the close handler reads it to start the executable with "/silent" when the file exists.
 */
using SharpINI;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Launcher
{

    public partial class Splash : Form
    {

        private string appPath;
        private string updateUrl;
        private string userPath;

        public Splash()
        {
            InitializeComponent();
            // Without this flag, the ReportProgress calls in DoWork would throw
            // InvalidOperationException.
            backgroundWorker1.WorkerReportsProgress = true;
            updateUrl = Properties.Resources.UpdateUrl;
            var userProfile = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            // Every version folder and each downloaded zip lives directly under this directory.
            userPath = Path.Combine(userProfile, ".everginepc", "viewer");
        }

        private async void Splash_Shown(object sender, EventArgs e)
        {
            backgroundWorker1.RunWorkerAsync();
        }

        private async void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            var worker = sender as BackgroundWorker;
            if(!Directory.Exists(userPath))
            {
                Trace.WriteLine("Creating user directory");
                Directory.CreateDirectory(userPath);
            }

            // Holds the splash on screen for one second before the first progress step.
            Thread.Sleep(1000);
            worker.ReportProgress(30);

            Trace.WriteLine("Checking if new version exists");
            PointNetRelease release = null;
            try
            {
                // Result blocks the worker thread, so network failures arrive wrapped in
                // AggregateException; parse failures instead make the reader return null.
                release = ReadReleaseInfoFromStream(httpClient.GetStreamAsync(updateUrl).Result);
            }
            catch (AggregateException ex)
            {
                Trace.TraceError("Error fetching release info file from updater: " + ex);
            }
            if (release == null)
            {
                // DoWork runs off the UI thread, so Close is marshalled through Invoke. appPath
                // stays null here, so the close handler launches nothing.
                Invoke(new Action(Close));
                return;
            }
            // The folder name is the parsed Version, for example "1.2.3" from "1.2.3-beta".
            var userAppFolder = Path.Combine(userPath, release.Version.ToString());
            if (Directory.Exists(userAppFolder))
            {   
                Trace.WriteLine("Already up to date!");
            }
            else
            {
                Trace.WriteLine("New version detected");

                worker.ReportProgress(60);
                Trace.WriteLine("Removing old version");
                // This deletes every file and subfolder under userPath, older versions included,
                // and must run before the download, or it would delete the new zip too.
                RemoveOldFiles();

                Trace.WriteLine("Downloading file");
                // The zip is named after the last path segment of the release URL.
                string outputPath = Path.Combine(userPath, Path.GetFileName(release.URL));
                var downloadOk = DownloadFileAsync(release.URL, outputPath).Result;
                worker.ReportProgress(80);
                // On a failed download no folder is extracted, so appPath below points to a
                // missing file and nothing is started.
                if(downloadOk)
                {
                    ZipFile.ExtractToDirectory(outputPath, userAppFolder);
                    worker.ReportProgress(90);
                    File.Delete(outputPath);
                }
            }
            appPath = Path.Combine(userAppFolder, "DrawPointCloud.Windows.exe");
            worker.ReportProgress(100);

            Invoke(new Action(Close));
        }

        private void RemoveOldFiles()
        {
            DirectoryInfo di = new DirectoryInfo(userPath);

            foreach (FileInfo file in di.GetFiles())
            {
                file.Delete();
            }
            foreach (DirectoryInfo dir in di.GetDirectories())
            {
                dir.Delete(true);
            }
        }

        public async Task<bool> DownloadFileAsync(string uri, string outputPath)
        {
            // A relative or malformed URI fails here without sending a request.
            if (!Uri.TryCreate(uri, UriKind.Absolute, out _))
            {
                Trace.WriteLine("URI is invalid.");
                return false;
            }

            byte[] fileBytes;
            try
            {
                fileBytes = await httpClient.GetByteArrayAsync(uri);
            }
            catch (HttpRequestException ex)
            {
                Trace.TraceError("Error downloading file: " + ex);
                return false;
            }
            // Overwrites any file already at outputPath.
            File.WriteAllBytes(outputPath, fileBytes);

            return true;
        }

        private HttpClient httpClient = new HttpClient();
        /// <summary>
        /// Expects a PointCloudEvergine section with Name, URL and Version keys; any exception
        /// while reading or parsing yields null. Only the text before the first '-' of Version is
        /// parsed, so "2.0.1-rc" becomes 2.0.1.
        /// </summary>
        private static PointNetRelease ReadReleaseInfoFromStream(Stream contentStream)
        {
            try
            {
                using var streamReader = new StreamReader(contentStream);
                var ini = INIReader.ReadINI(streamReader.ReadToEnd());


                if (!ini.ContainsKey("PointCloudEvergine"))
                    return null;

                var releaseInfoSection = ini["PointCloudEvergine"];
                var name = releaseInfoSection["Name"];
                var url = releaseInfoSection["URL"];
                var version = Version.Parse(releaseInfoSection["Version"].Split('-').FirstOrDefault());

                return new PointNetRelease { Name = name, URL = url, Version = version };
            }
            catch (Exception ex)
            {
                Trace.TraceError("Error parsing release info file from updater: " + ex);
                return null;
            }
        }

        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The worker was started from the UI thread, so this runs there and may touch the
            // control; values arrive as 30, then possibly 60, 80 and 90, then 100.
            progressBar1.Value = e.ProgressPercentage;
        }

        private void Splash_FormClosed(object sender, FormClosedEventArgs e)
        {
            // appPath is null when the release info could not be fetched, and File.Exists then
            // returns false.
            if (File.Exists(appPath))
                Process.Start(appPath, "/silent");
        }
    }

    public class PointNetRelease
    {
        public string Name { get; set; }
        public string URL { get; set; }
        public Version Version { get; set; }
    }
}
