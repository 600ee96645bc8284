/*
 * Checks a remote disk for a newer application build and installs it. Construction reads the build
 * number and starts downloading the remote version manifest into a local file. When that download
 * completes, the update map entry for the current build selects a version, which is stored in
 * UpdateCondidat and announced through NewversionEvent. UpdateApp then downloads that version's
 * file into the working directory, reporting progress through UpdateProgress. On success it
 * launches the file through Updater and shuts the application down. The SDK client is static and
 * shared, and UpdateApp depends on a candidate having been found first.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Disk.SDK;
using Newtonsoft.Json;
using Scales.Disk.Extentions;

namespace Scales.UpdateManager
{
    class UpdateManager : IUpdateManager
    {
        private static DiskSdkClient _sdk;

        private const string AccessToken = "YOUR_DISK_ACCESS_TOKEN";

        private static UpdateManager _manager;
        public int AppBuild { get; set; }

        public event Action<AppVersion> NewversionEvent;
        public event Action<ulong,ulong> UpdateProgress; 
        public AppVersion UpdateCondidat { get; set; }

        public void UpdateApp()
        {
            // A missing file name or one that resolves outside the working directory yields null,
            // and then the update is silently skipped.
            string localPath = GetLocalUpdatePath(UpdateCondidat.FileName);
            if (localPath == null)
                return;
            FileStream file = File.Create(localPath);
            // The download target is the candidate's file name under BasePath. Completion is
            // handled by UpdateVersionDownload.
            _sdk.DownloadFileAsync(BasePath + UpdateCondidat.FileName, file, new AsyncProgress((c,t)=>UpdateProgress.Invoke(c,t)), UpdateVersionDownload);
        }


        /// <summary>
        /// Resolves the name against the current directory and accepts it only if the full path
        /// still lies inside that directory. With "..\x.exe" the path escapes, so the result is
        /// null. The trailing separator stops a sibling folder that shares the same name prefix
        /// from passing the check.
        /// </summary>
        private static string GetLocalUpdatePath(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return null;
            string baseDir = Path.GetFullPath(Directory.GetCurrentDirectory());
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseDir += Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(baseDir, fileName));
            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase) ? fullPath : null;
        }

        private bool started;
        private const string versionFilePath = "/Приложения/DordeRen/version.json";
        private const string BasePath = "/Приложения/DordeRen/";

        private string _localVersionFileName = "versions.json";


        public UpdateManager()
        {
            AppBuild = Assembly.GetExecutingAssembly().GetName().Version.Build;
            StartManager();
        }

        /// <summary>
        /// Creates the single shared instance on first use. The second StartManager call does
        /// nothing once the first has started a download.
        /// </summary>
        public static void Start()
        {
            if (_manager == null)
                _manager = new UpdateManager();
            _manager.StartManager();
        }

        private void StartManager()
        {
            // The started flag is set only after the download has been issued, so a failure leaves
            // it false and a later Start can try again.
            if (!started)
            {
                try
                {
                    _sdk = new DiskSdkClient(AccessToken);
                    FileStream file = File.Create(_localVersionFileName);
                    _sdk.DownloadFileAsync(versionFilePath, file, new AsyncProgress(ProgressAction), SdkOnDownloadCompleted);
                    started = true;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// Progress of the manifest download is ignored.
        /// </summary>
        private void ProgressAction(ulong current, ulong total)
        {
        }

        private void SdkOnDownloadCompleted(object sender, SdkEventArgs e)
        {
            // On a download error nothing is announced and UpdateCondidat stays unset.
            if (e.Error == null)
            {
                string json = File.ReadAllText(_localVersionFileName);
                AppUpdateData appData = JsonConvert.DeserializeObject<AppUpdateData>(json);
                // Takes the first map entry whose FromVersion equals this build. For build 12 and
                // an entry from 12 to 15, build 15 becomes the target.
                UpdateMap updateMapsItem = appData.UpdateMap.FirstOrDefault(a => a.FromVersion == AppBuild);
                if (updateMapsItem != null)
                {
                    // SingleOrDefault throws if the manifest lists the target version more than
                    // once, and it yields null, meaning no announcement, if the target is not
                    // listed.
                    var condidat = appData.Versions.SingleOrDefault(a => a.Version == updateMapsItem.ToVersion);
                    if (condidat != null)
                    {
                        UpdateCondidat = condidat;
                        if (NewversionEvent != null) NewversionEvent(condidat);
                    }
                }
            }
        }

        private void UpdateVersionDownload(object sender, SdkEventArgs ev)
        {
            if (ev.Error == null)
            {
                // If the downloaded file cannot be started, an error box is shown and the
                // application keeps running.
                if (!Updater.run_program(UpdateCondidat.FileName))
                {
                    MessageBox.Show("Не удалось запустить обновление", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                try
                {
                    // Shutdown is queued on the dispatcher of the thread running this callback
                    // rather than done inline.
                    Dispatcher.CurrentDispatcher.BeginInvoke((Action) (() =>
                    {
                        try
                        {
                            Application app = Application.Current;
                            app.Shutdown(0);
                            // The windows are closed from the last index down, so removing a
                            // closed window does not shift the ones still to be visited.
                            for (var i = app.Windows.Count - 1; i >= 0; i--)
                                app.Windows[i].Close();

                        }
                        catch (Exception ex)
                        {
                             Debug.WriteLine(ex.Message);
                        }
                    }));
                }
                catch (Exception ex)
                {
                     Debug.WriteLine(ex.Message);
                }
            }

        }
    }
}
