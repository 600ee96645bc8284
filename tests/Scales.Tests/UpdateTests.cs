/*
 * Tests the update check by writing a version list to the path UpdateManager reads and creating an
 * UpdateManager under a SynchronizationContext that only queues posted callbacks. The test then
 * runs the one queued callback to finish the check. The list maps a single "from" build to version
 * 7, so a candidate is expected only when "from" equals the build of the assembly under test, and
 * none when it differs or the file is missing. A last test checks that Updater.run_program reports
 * false for an empty executable file.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Threading;
using Newtonsoft.Json;
using Scales.UpdateManager;
using Xunit;

namespace Scales.Tests
{
    public class UpdateTests
    {
        // The update list's disk path, as UpdateManager names it, under the folder that App.config names for the disk stand-in.
        private static readonly string VersionFile = "Disk" + typeof(UpdateManager.UpdateManager)
            .GetField("versionFilePath", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        private static readonly int Build = typeof(UpdateManager.UpdateManager).Assembly.GetName().Version.Build;

        /// <summary>
        /// Holds what is posted to it until the test runs it, as the program's UI thread does.
        /// </summary>
        private sealed class QueueContext : SynchronizationContext
        {
            /// <summary>
            /// A blocking collection lets RunNext wait for a callback that is posted from another
            /// thread.
            /// </summary>
            private readonly BlockingCollection<(SendOrPostCallback Callback, object State)> _posted = new BlockingCollection<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) => _posted.Add((d, state));

            public void RunNext()
            {
                // Waits at most 10 seconds for one posted callback, failing the test if none
                // arrives, then runs it on the test thread.
                Assert.True(_posted.TryTake(out var posted, 10000));
                posted.Callback(posted.State);
            }
        }

        private static void WriteVersionFile(int from)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(VersionFile));
            File.WriteAllText(VersionFile, JsonConvert.SerializeObject(new
            {
                update_map = new[] { new { from, to = 7 } },
                versions = new[]
                {
                    new { version = 6, file_name = "Scales6.exe", descriptions = "6", updates = new[] { "a" } },
                    new { version = 7, file_name = "Scales7.exe", descriptions = "7", updates = new[] { "b" } },
                },
            }));
        }

        /// <summary>
        /// Starts an UpdateManager as the login window does, then completes the version file's download.
        /// </summary>
        private static (UpdateManager.UpdateManager Manager, AppVersion Raised) CheckForUpdate()
        {
            // The queue context is installed before the constructor runs, so whatever the manager
            // posts lands in the queue; the previous context is put back in finally.
            var previous = SynchronizationContext.Current;
            var context = new QueueContext();
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                var manager = new UpdateManager.UpdateManager();
                AppVersion raised = null;
                // Attaching the handler after construction still catches the event, because
                // nothing posted is run until RunNext; raised stays null if the event is not
                // raised.
                manager.NewversionEvent += version => raised = version;
                context.RunNext();
                return (manager, raised);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        [Fact]
        public void FindsTheVersionTheMapLeadsTo()
        {
            using (new TestFolder())
            {
                WriteVersionFile(Build);
                var (manager, raised) = CheckForUpdate();
                Assert.Equal("Scales7.exe", manager.UpdateCondidat.FileName);
                Assert.Same(manager.UpdateCondidat, raised);
            }
        }

        [Fact]
        public void MapFromAnotherBuildOffersNothing()
        {
            using (new TestFolder())
            {
                WriteVersionFile(Build + 1);
                Assert.Null(CheckForUpdate().Manager.UpdateCondidat);
            }
        }

        [Fact]
        public void MissingVersionFileOffersNothing()
        {
            using (new TestFolder())
            {
                // No version file is written, yet RunNext still requires a posted callback within
                // its timeout.
                Assert.Null(CheckForUpdate().Manager.UpdateCondidat);
            }
        }

        [Fact]
        public void DownloadedFileThatCannotStartIsReported()
        {
            using (new TestFolder())
            {
                File.WriteAllText("Scales7.exe", "");
                Assert.False(Updater.run_program("Scales7.exe"));
            }
        }
    }
}
