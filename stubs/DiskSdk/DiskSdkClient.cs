// Stands in for the cloud disk SDK's client (Disk.SDK), whose server cannot be reached here.
// It serves a disk path from a local folder standing in for the disk, named by the appSettings key "DiskFolder" in App.config.
using System;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Threading;

namespace Disk.SDK
{
    public class DiskSdkClient
    {
        /// <summary>
        /// The local folder needs no access token.
        /// </summary>
        public DiskSdkClient(string accessToken)
        {
        }

        /// <summary>
        /// Copies the file into target on a worker thread and closes it, then calls completed in the caller's
        /// synchronization context (a worker thread where the caller has none); Error holds what went wrong.
        /// </summary>
        public void DownloadFileAsync(string path, Stream target, IProgress progress, EventHandler<SdkEventArgs> completed)
        {
            var operation = AsyncOperationManager.CreateOperation(null);
            ThreadPool.QueueUserWorkItem(state =>
            {
                Exception error = null;
                try
                {
                    // The program's own config file is opened by name: under Mono, EF's first query swaps ConfigurationManager over to System.Web's empty configuration.
                    var map = new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile };
                    string folder = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None).AppSettings.Settings["DiskFolder"].Value;
                    string file = Path.Combine(folder, path.TrimStart('/'));
                    using (var source = File.OpenRead(file))
                    {
                        var buffer = new byte[81920];
                        ulong current = 0;
                        int read;
                        while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            target.Write(buffer, 0, read);
                            current += (ulong)read;
                            progress.UpdateProgress(current, (ulong)source.Length);
                        }
                    }
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                finally
                {
                    target.Close();
                }
                operation.PostOperationCompleted(args => completed(this, (SdkEventArgs)args), new SdkEventArgs(error));
            });
        }
    }
}
