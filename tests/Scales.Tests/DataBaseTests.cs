/*
 * Tests LiteDataBase in several areas: a new workspace's contents, user changes, moving to another
 * workspace folder, settings kept between instances, weighings with their progress, act numbers
 * and log, the export date range, road sections and global settings. NewDataBase makes a new
 * instance on each call. A test that calls it twice therefore checks what the database file keeps,
 * not what one object holds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Scales.DataBase;
using Scales.Entity;
using Scales.Manager;
using Scales.Models;
using Scales.ViewModel;
using Xunit;

namespace Scales.Tests
{
    /// <summary>
    /// The database as ViewModelLocator's SimpleIoc builds it: LiteDataBase(IWorkSpaceStore, IUserSaveSafe)
    /// over the parameterless WorkSpaceStore and SaveSafe.
    /// </summary>
    public class DataBaseTests
    {
        private static LiteDataBase NewDataBase() => new LiteDataBase(new WorkSpaceStore.WorkSpaceStore(), new SaveSafe());

        /// <summary>
        /// Adds a manager whose stored password is the MD5 hex of "1111", with length 4. AddUser
        /// returns the user with the Id that ResetPassword and BlockUser take.
        /// </summary>
        private static UserModel Operator(LiteDataBase db) =>
            db.AddUser(new UserModel { Login = "Оператор", Password = "1111".Md5Hash(), PasswordLength = 4, Role = (int)UserRoles.Manager });

        /// <summary>
        /// Registers scales whose factory number is "Ф" plus the work number; e.g. 2 gives "Ф2",
        /// the text searched for in the act's ScalesInformation.
        /// </summary>
        private static void AddScales(LiteDataBase db, int workNumber) =>
            db.AddNewScales(new ScaleModel { WorkNumber = workNumber, FactoryNumber = "Ф" + workNumber, SerialNumber = "С1", ValidDate = DateTime.Today, IssueDate = DateTime.Today });

        /// <summary>
        /// A list of one successful point at a given position, read by the scales with that work
        /// number, with the given weight.
        /// </summary>
        private static List<WeighingPoint> Points(int position, int workNumber, long weight) =>
            new List<WeighingPoint> { new WeighingPoint { Position = position, WorkNumber = workNumber, Sucess = true, ResultModel = new PainoTieto { Weight = weight } } };

        [DbFact]
        public void NewWorkspaceGetsRolesAndAdministrator()
        {
            using (new TestFolder())
            {
                var db = NewDataBase();

                // A new database creates DefaultWorkspace/database.db with two roles in this order
                // and one administrator, whose password is the hash of "123456".
                Assert.True(File.Exists("./DefaultWorkspace/database.db"));
                Assert.Equal(new[] { "Администратор", "Менеджер" }, db.GetRoles().Select(r => r.RoleName));
                var admin = Assert.Single(db.GetUsers());
                Assert.Equal(("Администратор", (int)UserRoles.Admin), (admin.Login, admin.Role));
                Assert.Equal("123456".Md5Hash(), admin.Password);
            }
        }

        [DbFact]
        public void UserIsResetBlockedAndRemoved()
        {
            using (new TestFolder())
            {
                var db = NewDataBase();
                var user = Operator(db);

                // ResetPassword takes plain text: the stored password becomes its MD5 and
                // PasswordLength its length, "654321" giving 6.
                db.ResetPassword(user.Id, "654321");
                db.BlockUser(user.Id, true);
                var stored = db.GetUsers().Single(u => u.Id == user.Id);
                Assert.Equal(("654321".Md5Hash(), 6, true), (stored.Password, stored.PasswordLength, stored.Blocked));

                db.RemoveUser(user);
                Assert.DoesNotContain(db.GetUsers(), u => u.Login == "Оператор");
            }
        }

        [DbFact]
        public void SavedWorkspaceFolderGetsItsOwnDatabase()
        {
            using (var folder = new TestFolder())
            {
                var store = new WorkSpaceStore.WorkSpaceStore();
                var safe = new SaveSafe();
                var db = new LiteDataBase(store, safe);
                Operator(db);
                db.SaveAppSettings(new AppSettingsModel { LastLoginUserId = 7 });
                var first = safe.WorkSpace.InstanceId;
                // As the folder dialog of the workspace window gives it: no trailing separator.
                var other = Path.Combine(folder.Path, "Другая");
                Directory.CreateDirectory(other);

                // Saving the workspace switches this database and SaveSafe over. A database.db
                // appears in the new folder and the InstanceId changes. The new database starts
                // with just the default administrator and no LastLoginUserId, so the operator and
                // setting stay behind.
                store.SaveWorkSpace(new WorkSpaceModel { Path = other });

                Assert.True(File.Exists(Path.Combine(other, "database.db")));
                Assert.NotEqual(first, safe.WorkSpace.InstanceId);
                Assert.Equal("Администратор", Assert.Single(db.GetUsers()).Login);
                Assert.Null(db.GetAppSettingsModel().LastLoginUserId);
            }
        }

        [DbFact]
        public void LastLoginUserIdSurvivesNewDataBase()
        {
            using (new TestFolder())
            {
                // One instance saves LastLoginUserId 7; a separate instance reads it back.
                NewDataBase().SaveAppSettings(new AppSettingsModel { LastLoginUserId = 7 });

                Assert.Equal(7, NewDataBase().GetAppSettingsModel().LastLoginUserId);
            }
        }

        [DbFact]
        public void NewWeighingTakesGlobalSettingsAndWeigherName()
        {
            using (new TestFolder())
            {
                var db = NewDataBase();
                var admin = db.GetUsers().Single();
                // SpvkOrPpvk 1 shows as "ППВК" in a new weighing's options. Without a saved
                // WeigherName, the weigher is the user's login.
                db.SaveGlobalSettings(new GlobalSettings { OrganizationName = "ООО Дорога", SpvkOrPpvk = 1 });

                var options = db.GetNewWeighing(admin).WeighingOptions;
                Assert.Equal(("ООО Дорога", "ППВК", admin.Login), (options.OrganizationName, options.SpvkOrPpvk, options.WeigherName));

                // Values saved under these keys override those fields in the next new weighing.
                db.SaveValue("WeigherName", "Иванов");
                db.SaveValue("WeigherPlaceOwner", "ГКУ Дороги");
                var next = db.GetNewWeighing(admin).WeighingOptions;
                Assert.Equal(("Иванов", "ГКУ Дороги"), (next.WeigherName, next.WeigherPlaceOwner));
            }
        }

        [DbFact]
        public void WeighingProgressKeepsPointsWithScales()
        {
            using (new TestFolder())
            {
                var db = NewDataBase();
                AddScales(db, 5);
                var weighing = db.GetNewWeighing(db.GetUsers().Single());

                // The returned process id reads the point back as position 3, result 8150 and work
                // number 5.
                var processId = db.SaveWeighingProgress(weighing.Id, true, false, 7, Points(3, 5, 8150));

                var point = Assert.Single(db.GetWeighingProgress(processId));
                Assert.Equal((3, 8150L, 5), (point.Position, point.Result.Value, point.WorkNumber.Value));
            }
        }

        [DbFact]
        public void SavedWeighingsGetActNumbersAndLogListsThemNewestFirst()
        {
            using (new TestFolder())
            {
                var db = NewDataBase();
                AddScales(db, 2);
                var admin = db.GetUsers().Single();
                // Three weighings are made, but only the first and last are saved, getting act
                // numbers 1 and 2. The middle one counts only with OnlySaved false, and the log
                // lists saved ids newest first.
                var first = db.GetNewWeighing(admin);
                db.GetNewWeighing(admin);
                var last = db.GetNewWeighing(admin);
                // Only the last weighing gets progress, on scales 2; its act is then expected to
                // list those scales.
                last.WeighingOptions.TrailerProcessId = db.SaveWeighingProgress(last.Id, false, true, 7, Points(1, 2, 5000));

                db.SaveOptions(first.Id, first.WeighingOptions, true);
                db.SaveOptions(last.Id, last.WeighingOptions, true);

                Assert.Equal(2, last.WeighingOptions.ActNumber);
                Assert.Equal(2, db.GetWeighingsCount(new FileterOptions()));
                Assert.Equal(3, db.GetWeighingsCount(new FileterOptions { OnlySaved = false }));
                Assert.Equal(new[] { 2, 1 }, db.GetWeighingsLog(new FileterOptions(), 0, 10).Select(l => l.SavedId));
                // The act lists the scales of the saved passes only.
                Assert.Contains("Ф2", db.GetReportData(last.Id).ScalesInformation);
                Assert.Equal("2", db.GetReportData(last.Id).ActNumber);
            }
        }

        [DbFact]
        public void ExportRangeOfAnEmptyLogIsEmpty()
        {
            using (new TestFolder())
            {
                // With no weighings, the export date range comes back as an empty collection.
                Assert.Equal(0, NewDataBase().GetExportMaxMinDates().Count);
            }
        }

        [DbFact]
        public void RoadSectionsAreKeptOncePerHash()
        {
            using (new TestFolder())
            {
                var db = NewDataBase();

                // Hash joins length, name and road type: 17, "К-02" and the default RoadType6 give
                // "17К-02RoadType6". The two equal К-02 sections share it, so one is kept.
                db.SaveRoadSections(new List<RoadSectionModel>
                {
                    new RoadSectionModel { Name = "К-02", Length = 17 },
                    new RoadSectionModel { Name = "К-02", Length = 17 },
                    new RoadSectionModel { Name = "Н-3105", Length = 3, RoadType = RoadTypes.RoadType10 }
                });

                Assert.Equal(new[] { "17К-02RoadType6", "3Н-3105RoadType10" }, db.GetAllRoadSections().Select(s => s.Hash()));
            }
        }

        [DbFact]
        public void GlobalSettingsRoundTripWithDefaultPaymentText()
        {
            using (new TestFolder())
            {
                // With nothing saved, a default payment text is given; a saved text and region
                // then replace it across instances.
                Assert.StartsWith("Наименование получателя платежа", NewDataBase().GetGlobalSettings().PaymentOptions);

                NewDataBase().SaveGlobalSettings(new GlobalSettings { RegionSelected = RegionType.Altai, PaymentOptions = "Счёт 1" });

                var stored = NewDataBase().GetGlobalSettings();
                Assert.Equal((RegionType.Altai, "Счёт 1"), (stored.RegionSelected, stored.PaymentOptions));
            }
        }
    }
}
