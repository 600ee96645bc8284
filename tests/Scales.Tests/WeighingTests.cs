/*
 * Tests WeighManager against the LibraTool.exe driver beside the test binaries, along with
 * weighing in emulation mode, scale records and serial-port settings. Driver weights come from a
 * weights.txt written into the base folder as workNumber;weight lines, and emulation data comes
 * from autodemodata.json in the same folder. Each test deletes or restores such files in finally,
 * since the base folder outlives the TestFolder. The Weigh helper sets two points for scales 1 and
 * 2 and a COM1 setting, records what EndEvent reports, and blocks until it is raised, so every
 * weighing looks synchronous to the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Newtonsoft.Json;
using Scales.DataBase;
using Scales.Entity;
using Scales.Manager;
using Scales.Models;
using Scales.ViewModel;
using Xunit;

namespace Scales.Tests
{
    public class WeighingTests
    {
        private static readonly string BaseDir = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// On runtimes without this non-public property, the null-conditional leaves setup null and
        /// nothing is changed.
        /// </summary>
        static WeighingTests()
        {
            // Mono's test domain gives its base folder without the trailing separator that the program's file names are appended to.
            var setup = typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(AppDomain.CurrentDomain) as AppDomainSetup;
            if (setup != null && !setup.ApplicationBase.EndsWith("/"))
            {
                setup.ApplicationBase += "/";
            }
        }

        /// <summary>
        /// Each call builds its own WorkSpaceStore, so two databases share data only through files
        /// in the current folder.
        /// </summary>
        private static LiteDataBase NewDataBase(SaveSafe safe) => new LiteDataBase(new WorkSpaceStore.WorkSpaceStore(), safe);

        private static SaveSafe Safe(UserRoles role) => new SaveSafe { User = new UserModel { Login = "u", Role = (int)role } };

        /// <summary>
        /// Weighs two points (scales 1 and 2) as WorkViewModel does and waits for EndEvent; a given
        /// manager is weighed again, as the window's manager is.
        /// </summary>
        private static (EndEventResult Result, string Message, List<WeighingPoint> Points) Weigh(SaveSafe safe, LiteDataBase db,
            WeighManager manager = null, Action<WeighingPoint> sucess = null)
        {
            // A manager passed in is reused, so a second run sees whatever state the first run
            // left in it.
            manager = manager ?? new WeighManager(db, safe);
            // A fresh list on every call: point 0 for scale 1 and point 1 for scale 2, both with
            // Result still unset.
            manager.Points = new List<WeighingPoint> { new WeighingPoint { Position = 0, WorkNumber = 1 }, new WeighingPoint { Position = 1, WorkNumber = 2 } };
            manager.ConnectSetting = new ConnectSettings("COM1", "9600", "8", "One", "None").GetData();
            var done = new ManualResetEvent(false);
            (EndEventResult, string, List<WeighingPoint>) end = default;
            // A no-op default keeps SucessEvent set when the test passes no handler.
            manager.SucessEvent = sucess ?? (p => { });
            // Records the result and message together with manager.Points, not the list the
            // callback is handed, and then releases the wait below.
            manager.EndEvent = (r, p, m) => { end = (r, m, manager.Points); done.Set(); };
            manager.Weigh();
            // Fails the test if EndEvent is not raised within 20 seconds.
            Assert.True(done.WaitOne(20000));
            return end;
        }

        [DbFact]
        public void WeighsThroughTheScaleDriver()
        {
            using (new TestFolder())
            {
                var weights = Path.Combine(BaseDir, "weights.txt");
                // One line per scale: scale 1 weighs 1200 and scale 2 weighs 850, which the
                // assertions below expect as the two points' results.
                File.WriteAllText(weights, "1;1200\n2;850\n");
                try
                {
                    var safe = Safe(UserRoles.Manager);
                    var end = Weigh(safe, NewDataBase(safe));
                    Assert.Equal(EndEventResult.Sucess, end.Result);
                    Assert.Equal(new long?[] { 1200, 850 }, end.Points.Select(p => p.Result));
                    Assert.True(end.Points.All(p => p.Sucess));
                }
                finally
                {
                    File.Delete(weights);
                }
            }
        }

        [DbFact]
        public void WithoutTheDriverReportsItsError()
        {
            using (new TestFolder())
            {
                var exe = Path.Combine(BaseDir, "LibraTool.exe");
                // Renaming the driver makes it absent for this run; the finally block renames it
                // back so later tests find it.
                File.Move(exe, exe + ".bak");
                try
                {
                    var safe = Safe(UserRoles.Manager);
                    var end = Weigh(safe, NewDataBase(safe));
                    Assert.Equal(EndEventResult.Error, end.Result);
                    Assert.Equal("Exe не найден", end.Message);
                }
                finally
                {
                    File.Move(exe + ".bak", exe);
                }
            }
        }

        [DbFact]
        public void DriverFailureReportsItsMessage()
        {
            using (new TestFolder())
            {
                // No weights.txt is written here, so the driver is expected to fail with a message
                // starting with that text.
                var safe = Safe(UserRoles.Manager);
                var end = Weigh(safe, NewDataBase(safe));
                Assert.Equal(EndEventResult.Error, end.Result);
                Assert.StartsWith("Нет файла весов", end.Message);
            }
        }

        [DbFact]
        public void ADriverRunWithoutAnswerAfterASuccessfulOneIsAnError()
        {
            using (new TestFolder())
            {
                var weights = Path.Combine(BaseDir, "weights.txt");
                File.WriteAllText(weights, "1;1200\n2;850\n");
                try
                {
                    var safe = Safe(UserRoles.Manager);
                    var db = NewDataBase(safe);
                    var manager = new WeighManager(db, safe);
                    Assert.Equal(EndEventResult.Sucess, Weigh(safe, db, manager).Result);
                    // A scale named twice stops the driver before it prints its line.
                    File.WriteAllText(weights, "1;1200\n1;850\n");
                    var end = Weigh(safe, db, manager);
                    // The reused manager must end this second run with this error instead of the
                    // first run's success.
                    Assert.Equal((EndEventResult.Error, "Exe not have response"), (end.Result, end.Message));
                }
                finally
                {
                    File.Delete(weights);
                }
            }
        }

        [DbFact]
        public void AFailingResultHandlerEndsTheWeighingWithItsError()
        {
            using (new TestFolder())
            {
                var weights = Path.Combine(BaseDir, "weights.txt");
                File.WriteAllText(weights, "1;1200\n2;850\n");
                try
                {
                    var safe = Safe(UserRoles.Manager);
                    // The handler throws when it is first called; the weighing is expected to end
                    // through EndEvent with Error and the exception's own message.
                    var end = Weigh(safe, NewDataBase(safe), sucess: p => throw new InvalidOperationException("Форма закрыта"));
                    Assert.Equal((EndEventResult.Error, "Форма закрыта"), (end.Result, end.Message));
                }
                finally
                {
                    File.Delete(weights);
                }
            }
        }

        [Fact]
        public void TwoStopBitsAreSentToTheDriverAsTwo()
        {
            var tool = new ExeTool();
            tool.UpdateComPortSettings(new ConnectSettings("COM1", "9600", "8", "Two", "None").GetData());
            // Reads the private Settings string that ExeTool builds from the port settings; stop
            // bits named "Two" must end it with " 2".
            Assert.EndsWith(" 2", (string)typeof(ExeTool).GetField("Settings", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tool));
        }

        [DbFact]
        public void EmulationGivesAdminTheDemoWeights()
        {
            using (new TestFolder())
            {
                var demo = Path.Combine(BaseDir, "autodemodata.json");
                File.WriteAllText(demo, JsonConvert.SerializeObject(new EmulationDatas
                {
                    Datas = new List<EmulationData> { new EmulationData { WorkNumber = 1, Result = 1500, Sucess = true }, new EmulationData { WorkNumber = 2, Result = 700, Sucess = true } }
                }));
                try
                {
                    // The Admin role and IsEmulationMode together are expected to take the results
                    // 1500 and 700 from autodemodata.json; no weights.txt is written.
                    var safe = Safe(UserRoles.Admin);
                    var db = NewDataBase(safe);
                    db.SaveAppSettings(new AppSettingsModel { IsEmulationMode = true });
                    var end = Weigh(safe, db);
                    Assert.Equal(EndEventResult.Sucess, end.Result);
                    Assert.Equal(new long?[] { 1500, 700 }, end.Points.Select(p => p.Result));
                }
                finally
                {
                    File.Delete(demo);
                }
            }
        }

        /// <summary>
        /// Builds an operating scale with distinct factory and serial numbers, issued today and
        /// valid for one year.
        /// </summary>
        private static ScaleModel NewScale(int workNumber) => new ScaleModel
        {
            WorkNumber = workNumber, FactoryNumber = "F" + workNumber, SerialNumber = "S" + workNumber, Operating = true,
            IssueDate = DateTime.Today, ValidDate = DateTime.Today.AddYears(1),
        };

        [DbFact]
        public void EmulationAddsRowsForScalesTheFileLacks()
        {
            using (new TestFolder())
            {
                var db = NewDataBase(new SaveSafe());
                db.AddNewScales(NewScale(1));
                db.AddNewScales(NewScale(2));
                // Where the window's save writes and the demo weighing reads: beside the program.
                var demo = Path.Combine(BaseDir, "autodemodata.json");
                File.WriteAllText(demo, JsonConvert.SerializeObject(new EmulationDatas
                {
                    Datas = new List<EmulationData> { new EmulationData { WorkNumber = 1, Result = 900, Sucess = true } }
                }));
                try
                {
                    // The file holds a row for scale 1 only, so the view model is expected to list
                    // both registered scales, keeping 900 for scale 1 and adding an unsuccessful
                    // row for scale 2.
                    var rows = new EmulationViewModel(db).EmulationDatas;
                    Assert.Equal(new[] { 1, 2 }, rows.Select(r => r.WorkNumber));
                    Assert.True(rows[0].Sucess && rows[0].Result == 900);
                    Assert.False(rows[1].Sucess);
                }
                finally
                {
                    File.Delete(demo);
                }
            }
        }

        [DbFact]
        public void ScalesAreAddedEditedAndDeleted()
        {
            using (new TestFolder())
            {
                var db = NewDataBase(new SaveSafe());
                var first = db.AddNewScales(NewScale(1));
                var second = db.AddNewScales(NewScale(2));
                first.FactoryNumber = "F10";
                db.UpdateScale(first.Id, first);
                db.RemoveScales(second);
                Assert.Equal("F10", db.GetScales().Single().FactoryNumber);
                Assert.Equal(1, db.ScalesCount());
                // Only work number 1 remains after the removal, so of 1, 2 and 3 the numbers 2 and
                // 3 are reported as missing.
                Assert.Equal(new[] { 2, 3 }, db.NotExistsScales(new[] { 1, 2, 3 }));
            }
        }

        [DbFact]
        public void ConnectSettingsRoundTrip()
        {
            using (new TestFolder())
            {
                // The settings are written and read by two separate LiteDataBase instances, so
                // they must go through storage. The strings "19200" and "7" come back as ints, and
                // "Two" and "Even" come back as the serial-port enums.
                NewDataBase(new SaveSafe()).SaveConnectSettings(new ConnectSettings("COM3", "19200", "7", "Two", "Even"));
                var read = NewDataBase(new SaveSafe()).GetConnectSetting();
                Assert.Equal(("COM3", 19200, 7, System.IO.Ports.StopBits.Two, System.IO.Ports.Parity.Even),
                    (read.ComPort, read.BodInt, read.DataBitInt, read.StopBitsEnum, read.ParityEnum));
            }
        }

        [Fact]
        public void ConnectSettingsRefuseAnUnknownStopBitName()
        {
            // The unknown stop-bit name "Three" must be rejected by the constructor itself, before
            // GetData is called.
            Assert.Throws<ArgumentException>(() => new ConnectSettings("COM1", "9600", "8", "Three", "None"));
        }
    }
}
