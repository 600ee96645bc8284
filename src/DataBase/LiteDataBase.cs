/*
 * Stores this scales application's data in a SQLite file named database.db inside the current
 * workspace, opening a fresh Entity Framework context (SqlDataBase) for almost every call. The
 * constructor must run first: it makes sure the file exists, brings its schema up to date with raw
 * SQLiteConnection commands, and reads the workspace identifier into the save safe. Settings are
 * kept as JSON in the AppSettings key/value table, and app and global settings are cached in
 * memory until the workspace changes. Truck, trailer and driver autocomplete rows can be copied to
 * or from another SQLite file, matched by registration mark or licence number. Each weighing keeps
 * its details as a JSON options blob, plus progress snapshots that link scale readings to
 * weighings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Printing;
using System.Text;
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json;
using Scales.Entity;
using Scales.LiteEntity;
using Scales.Manager;
using Scales.Models;
using Scales.ViewModel;
using Scales.WorkSpaceStore;
using Settings = Scales.Models.Settings;

namespace Scales.DataBase
{
    /// <summary>
    ///     Реализация в БД
    /// </summary>
    internal class LiteDataBase : IDataBase
    {
        /// <summary>
        /// Guards the lazy load in GetAppSettingsModel so that two threads reading at the same time
        /// build and cache only one model. SaveAppSettings replaces the cache without taking this
        /// lock.
        /// </summary>
        private readonly object _appSettingsLock = new object();

        /// <summary>
        /// Cached application settings. Null means the next GetAppSettingsModel reads them from the
        /// database. The workspace Change callback resets it to null.
        /// </summary>
        private AppSettingsModel _appSettingsModel;
        /// <summary>
        /// Key of the AppSettings row that holds the scale connection settings as JSON.
        /// </summary>
        private const string Connectsettings = "ConnectSettings";
        /// <summary>
        /// Cached global settings. Null means the next GetGlobalSettings reloads them. It is
        /// cleared on a workspace change and only set when a stored value exists or
        /// SaveGlobalSettings runs.
        /// </summary>
        private GlobalSettings _globalSettings;
        private IWorkSpaceStore _workSpaceStore;
        /// <summary>
        /// File name that every connection resolves against the current workspace through
        /// GetDataBasePath, so each workspace has its own database.
        /// </summary>
        private string dbFileName = "database.db";
        private const string AppSettingsKey = "AppSettings";
        /// <summary>
        /// Key of the AppSettings row that holds the global settings JSON.
        /// </summary>
        private string GlobalSettingsKey = "GlobalSettings";
        /// <summary>
        /// Version number that NeedMerge compares with the value stored in VersionTable.
        /// </summary>
        private const int CurentVersion = 1;
        /// <summary>
        /// Holder whose WorkSpace.InstanceId receives the Guid that InitDataBaseFile reads from the
        /// current workspace file.
        /// </summary>
        private IUserSaveSafe _safe;

        /// <summary>
        /// The attribute tells MvvmLight's SimpleIoc to build the class through this constructor.
        /// The Change callback is registered before the first initialisation, and from then on a
        /// workspace switch goes through the same steps as start-up.
        /// </summary>
        [PreferredConstructor]
        public LiteDataBase(IWorkSpaceStore store, IUserSaveSafe safe)
        {
            _workSpaceStore = store;
            _safe = safe;
            // Clears both caches first, so that later reads come from the newly selected
            // workspace's file and not from the previous one. It then creates and migrates that
            // file and stores its identifier in the captured safe, which is the same object as
            // _safe.
            _workSpaceStore.Change = () =>
                                     {
                                         _appSettingsModel = null;
                                         _globalSettings = null;
                                         safe.WorkSpace.InstanceId = InitDataBaseFile();
                                     };
            // Start-up initialisation. After this line the file exists, its migrations have run,
            // and InstanceId holds the workspace Guid, or an empty Guid if the identifier row is
            // missing.
            _safe.WorkSpace.InstanceId = InitDataBaseFile();
        }

        /// <summary>
        /// Copies the autocomplete trailers, drivers and trucks of the current workspace into the
        /// given SQLite file, creating it first if needed. Rows already present in the target are
        /// skipped. It returns true when all three stages are saved. On any exception it logs and
        /// returns false, and the stages already saved stay in the target.
        /// </summary>
        public bool ExportAutoComleteData(string fileName)
        {
            try
            {
                // A new file gets the three autocomplete tables created here, so the export
                // context below finds them when it reads and writes the file.
                if (!File.Exists(fileName))
                {
                    SQLiteConnection.CreateFile(fileName);
                    using (var dbConnection =
                        new SQLiteConnection($"Data Source={fileName};Version=3;"))
                    {
                        dbConnection.Open();
                        ToTonnUtil.Execute(
                            dbConnection,
                            "CREATE TABLE AutoCompeteDriver(Id INTEGER PRIMARY KEY AUTOINCREMENT, DriverName TEXT, DriverLicenseNumber TEXT);");
                        ToTonnUtil.Execute(
                            dbConnection,
                            "CREATE TABLE AutoCompeteTruck(Id INTEGER PRIMARY KEY AUTOINCREMENT, TruckOwner TEXT, TruckOwnerAddress TEXT, DriverId INTEGER NULL, TruckRegMark TEXT, TruckBrand TEXT, TruckModel TEXT, AxisData TEXT,FOREIGN KEY(DriverId) REFERENCES AutoCompeteDriver(Id)   ON DELETE SET NULL);");
                        ToTonnUtil.Execute(
                            dbConnection,
                            "CREATE TABLE AutoCompeteTrailer (Id INTEGER PRIMARY KEY AUTOINCREMENT, TrailerModel TEXT, TrailerOwner TEXT, TrailerBrand TEXT, TrailerRegMark TEXT, TrailerOwnerAddress TIME,AxisData TEXT);");

                        dbConnection.Close();
                    }
                }
                // The source context points at the current workspace. The target context uses a
                // full Entity Framework connection string with the SQLite model metadata and the
                // given file as its data source.
                using (var connection = new SqlDataBase(GetConnectionString()))
                {

                    connection.Configuration.AutoDetectChangesEnabled = false;
                    // Change detection is turned off on both contexts. Only new entities are added
                    // through Add and AddRange, which mark them as Added directly, so the bulk
                    // inserts still save.
                    using (var exportdb = new SqlDataBase($"metadata=res://*/LiteEntity.SqLite.csdl|res://*/LiteEntity.SqLite.ssdl|res://*/LiteEntity.SqLite.msl;provider=System.Data.SQLite.EF6;provider connection string='data source=\"{fileName}\"'", true))
                    {
                        exportdb.Configuration.AutoDetectChangesEnabled = false;

                        // A trailer is copied only when no target trailer has the same
                        // TrailerRegMark, and the comparison runs in memory after both lists are
                        // loaded. Example: source marks A and B with target mark B gives one new
                        // row, A. Rows that repeat a mark within the source itself are all copied.
                        var existsTrailers = exportdb.AutoCompeteTrailer.ToList();
                        // New entity instances are built without Id, so the target file assigns
                        // its own autoincrement keys.
                        var trailers = connection.AutoCompeteTrailer.ToList().Where(a => existsTrailers.All(b => b.TrailerRegMark != a.TrailerRegMark)).Select(a => new AutoCompeteTrailer()
                        {
                            TrailerOwnerAddress = a.TrailerOwnerAddress,
                            TrailerModel = a.TrailerModel,
                            TrailerRegMark = a.TrailerRegMark,
                            TrailerOwner = a.TrailerOwner,
                            TrailerBrand = a.TrailerBrand,
                            AxisData = a.AxisData,
                        }).ToList();
                        exportdb.AutoCompeteTrailer.AddRange(trailers);
                        exportdb.SaveChanges();

                        // Drivers are matched on DriverLicenseNumber alone, and DriverName plays
                        // no part in the match. They are saved before the trucks so the trucks can
                        // refer to them.
                        var existsDrivers = exportdb.AutoCompeteDriver.ToList();
                        var drivers = connection.AutoCompeteDriver.ToList().Where(b => existsDrivers.All(a => a.DriverLicenseNumber != b.DriverLicenseNumber)).Select(a => new AutoCompeteDriver()
                        {
                            DriverName = a.DriverName,
                            DriverLicenseNumber = a.DriverLicenseNumber
                        }).ToList();
                        exportdb.AutoCompeteDriver.AddRange(drivers);
                        exportdb.SaveChanges();

                        // Source trucks are loaded with their driver reachable through the
                        // AutoCompeteDriver navigation property, which is read later to find the
                        // licence number.
                        var activeTrucks = connection.AutoCompeteTruck.ToList();
                        var trucks = exportdb.AutoCompeteTruck.ToList();

                        // The target drivers are reloaded after the save above, so the drivers
                        // inserted a moment ago are in the list with their new Ids.
                        existsDrivers = exportdb.AutoCompeteDriver.ToList();
                        var exportTrucks = new List<AutoCompeteTruck>();
                        foreach (var a in activeTrucks)
                        {
                            // Trucks are matched on TruckRegMark, and only marks missing from the
                            // target are exported.
                            if (trucks.All(b => b.TruckRegMark != a.TruckRegMark))
                            {
                                // The source driver Id is meaningless in the target file, so the
                                // link is rebuilt by looking up the target driver with the same
                                // licence number and using that Id.
                                var licenseNumber = a.AutoCompeteDriver?.DriverLicenseNumber;
                                exportTrucks.Add(new AutoCompeteTruck()
                                {
                                    TruckRegMark = a.TruckRegMark,
                                    TruckOwnerAddress = a.TruckOwnerAddress,
                                    TruckOwner = a.TruckOwner,
                                    TruckModel = a.TruckModel,
                                    TruckBrand = a.TruckBrand,
                                    AxisData = a.AxisData,
                                    DriverId = existsDrivers?.FirstOrDefault(b => licenseNumber == b.DriverLicenseNumber)?.Id
                                });
                            }
                        }

                        // All new trucks are saved in one batch. This is the last of the three
                        // separate SaveChanges calls.
                        exportdb.AutoCompeteTruck.AddRange(exportTrucks);

                        exportdb.SaveChanges();
                    }
                    
                }

                return true;
            }

            catch (Exception ex)
            {
                // Any failure is logged and reported as false. Trailers or drivers saved in
                // earlier stages are not rolled back.
                Logger.WriteLog(ex);
                return false;
            }
        }

        /// <summary>
        /// Mirror of ExportAutoComleteData with the roles swapped: rows from the given file are
        /// added to the current workspace database under the same rules. Trailers are matched by
        /// registration mark, drivers by licence number, and trucks by registration mark with the
        /// driver re-linked through the licence number. Exceptions are logged and give false.
        /// </summary>
        public bool ImportAutoComleteData(string fileName)
        {
            try
            {
                using (var connection = new SqlDataBase(GetConnectionString()))
                {
                    connection.Configuration.AutoDetectChangesEnabled = false;

                    using (var importdb = new SqlDataBase($"metadata=res://*/LiteEntity.SqLite.csdl|res://*/LiteEntity.SqLite.ssdl|res://*/LiteEntity.SqLite.msl;provider=System.Data.SQLite.EF6;provider connection string='data source=\"{fileName}\"'", true))
                    {
                        importdb.Configuration.AutoDetectChangesEnabled = false;

                        // Trailers in the workspace database are loaded first. Only imported
                        // trailers with a registration mark not yet present are added.
                        var existsTrailers = connection.AutoCompeteTrailer.ToList();
                        var trailers = importdb.AutoCompeteTrailer.ToList().Where(a => existsTrailers.All(b => b.TrailerRegMark != a.TrailerRegMark)).Select(a => new AutoCompeteTrailer()
                        {
                            TrailerOwnerAddress = a.TrailerOwnerAddress,
                            TrailerModel = a.TrailerModel,
                            TrailerRegMark = a.TrailerRegMark,
                            TrailerOwner = a.TrailerOwner,
                            TrailerBrand = a.TrailerBrand,
                            AxisData = a.AxisData,
                        }).ToList();
                        connection.AutoCompeteTrailer.AddRange(trailers);
                        connection.SaveChanges();

                        // Drivers are imported and saved before the trucks, so the reload on the
                        // following lines gives them Ids.
                        var existsDrivers = connection.AutoCompeteDriver.ToList();
                        var drivers = importdb.AutoCompeteDriver.ToList().Where(b => existsDrivers.All(a => a.DriverLicenseNumber != b.DriverLicenseNumber)).Select(a => new AutoCompeteDriver()
                        {
                            DriverName = a.DriverName,
                            DriverLicenseNumber = a.DriverLicenseNumber
                        }).ToList();
                        connection.AutoCompeteDriver.AddRange(drivers);
                        connection.SaveChanges();

                        // Trucks from the file and trucks already in the workspace are both loaded
                        // into memory for the registration mark comparison.
                        var activeTrucks = importdb.AutoCompeteTruck.ToList();
                        var trucks = connection.AutoCompeteTruck.ToList();

                        existsDrivers = connection.AutoCompeteDriver.ToList();
                        var importTrucks = new List<AutoCompeteTruck>();
                        foreach (var a in activeTrucks)
                        {
                            if (trucks.All(b => b.TruckRegMark != a.TruckRegMark))
                            {
                                var licenseNumber = a.AutoCompeteDriver?.DriverLicenseNumber;
                                importTrucks.Add(new AutoCompeteTruck()
                                {
                                    TruckRegMark = a.TruckRegMark,
                                    TruckOwnerAddress = a.TruckOwnerAddress,
                                    TruckOwner = a.TruckOwner,
                                    TruckModel = a.TruckModel,
                                    TruckBrand = a.TruckBrand,
                                    AxisData = a.AxisData,
                                    DriverId = existsDrivers?.FirstOrDefault(b => licenseNumber == b.DriverLicenseNumber)?.Id
                                });
                            }
                        }
                        // Imported trucks reach their driver only through the DriverId found by
                        // licence number among the workspace's drivers.
                        connection.AutoCompeteTruck.AddRange(importTrucks);
                        connection.SaveChanges();
                    }

                }
                return true;
            }

            catch (Exception ex)
            {
                Logger.WriteLog(ex);
                return false;
            }
        }

        /// <summary>
        /// Order matters here. The file must exist before Migration opens it, and the identifier
        /// row only exists after the migration step for version 3, so it is read last.
        /// </summary>
        private Guid InitDataBaseFile()
        {
            var workspace = _workSpaceStore.GetWorkSpace();

            // Creates an empty file when none exists. Migration then treats it as version 0 and
            // builds the whole schema.
            CreateDatabaseIfNotExists(workspace);

            var path = workspace.GetDataBasePath(dbFileName);

            // Migration logs and swallows its own errors, so this call does not throw even when
            // the schema upgrade fails.
            Migration(path);
            return GetWorkSpaceIdentifier(workspace);
        }

        /// <summary>
        /// Opens a raw connection on the workspace file just to read the identifier row. The static
        /// overload returns an empty Guid when that row is missing.
        /// </summary>
        private Guid GetWorkSpaceIdentifier(WorkSpaceModel model)
        {
            var path = model.GetDataBasePath(dbFileName);
            var dbConnection = new SQLiteConnection($"Data Source={path};Version=3;");
            dbConnection.Open();
            var result = GetWorkSpaceIdentifier(dbConnection);
            dbConnection.Close();
            return result;
        }

        /// <summary>
        /// Returns only scales not flagged Deleted. The projection runs inside the query, so only
        /// the needed columns are read, and the long key is narrowed to int.
        /// </summary>
        public List<ScaleModel> GetScales()
        {
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                return db.Scales.Where(a => !a.Deleted).Select(s => new ScaleModel()
                                                                    {
                                                                        Id = (int) s.Id,
                                                                        FactoryNumber = s.FactoryNumber,
                                                                        Deleted = s.Deleted,
                                                                        Operating = s.Operating,
                                                                        SerialNumber = s.SerialNumber,
                                                                        ValidDate = s.ValidDate,
                                                                        WorkNumber = s.WorkNumber,
                                                                        IssueDate = s.IssueDate
                                                                    })
                         .ToList();
            }
        }

        /// <summary>
        /// Seeds roles and the first user through InitDataBase. The workspace store, the save safe
        /// and the Change callback are left unset by this constructor.
        /// </summary>
        public LiteDataBase()
        {
            InitDataBase();
        }

        /// <summary>
        /// Lazy load under the lock. A cached model is returned directly. Otherwise the AppSettings
        /// key is read, and when it is absent or its JSON does not parse, a default model with no
        /// last user and emulation off is cached without being saved.
        /// </summary>
        public AppSettingsModel GetAppSettingsModel()
        {
            lock (_appSettingsLock)
            {
                if (_appSettingsModel != null) return _appSettingsModel;
                // GetValue returns default(T), which is null here, on a missing key, a null value
                // or invalid JSON. All three cases lead to the default model.
                _appSettingsModel = GetValue<AppSettingsModel>(AppSettingsKey)
                                    ?? (_appSettingsModel = new AppSettingsModel {LastLoginUserId = null, IsEmulationMode = false});
                return _appSettingsModel;
            }
        }

        /// <summary>
        /// The cache is replaced before the write, so later reads return this instance even if
        /// SaveValue throws.
        /// </summary>
        public void SaveAppSettings(AppSettingsModel settings)
        {
            _appSettingsModel = settings;
            SaveValue(AppSettingsKey, settings);
        }

        /// <summary>
        /// Returns the global settings. A cached instance has a null PaymentOptions filled with the
        /// fixed payment text, and that change is made on the cached object itself. Without a cache
        /// the stored JSON is loaded. If it exists, the method calls itself once and takes the
        /// cached branch.
        /// </summary>
        public GlobalSettings GetGlobalSettings()
        {
            if (_globalSettings != null)
            {
                // The fixed payment text is added on read and is not saved back to the database,
                // so it is persisted only if SaveGlobalSettings is called later.
                if (_globalSettings.PaymentOptions == null)
                {
                    _globalSettings.PaymentOptions = "Наименование получателя платежа: УФК по региону (ГКУ \"Дорожное управление\" л/с 00000000000) ИНН: 0000000000 КПП: 000000000 Номер счета получателя платежа: 00000000000000000000 Наименование банка: ОТДЕЛЕНИЕ БАНКА БИК: 000000000 Наименование платежа: возмещение вреда причиняемого автомобильным дорогам регионального и межмуниципального значения транспортными средствами, осуществляющими перевозки тяжеловесных и (или) крупногабаритных грузов, зачисляемого в бюджеты субъектов Российской Федерации.Код бюджетной классификации: 00000000000000000000 Код ОКТМО: 00000000";
                }

                return _globalSettings;
            }
            // When nothing is stored, _globalSettings stays null. Every later call then queries
            // the database again until SaveGlobalSettings stores a value.
            _globalSettings = GetValue<GlobalSettings>(GlobalSettingsKey);
            // The fallback object has both roulette verification dates set to now and the fixed
            // payment text. It is returned without being cached or saved.
            return _globalSettings != null ? GetGlobalSettings() : new GlobalSettings()
                                      {
                                          RouletteVerificationDate = DateTime.Now,
                                          RouletteVerificationEndDate = DateTime.Now,
                                          PaymentOptions = "Наименование получателя платежа: УФК по региону (ГКУ \"Дорожное управление\" л/с 00000000000) ИНН: 0000000000 КПП: 000000000 Номер счета получателя платежа: 00000000000000000000 Наименование банка: ОТДЕЛЕНИЕ БАНКА БИК: 000000000 Наименование платежа: возмещение вреда причиняемого автомобильным дорогам регионального и межмуниципального значения транспортными средствами, осуществляющими перевозки тяжеловесных и (или) крупногабаритных грузов, зачисляемого в бюджеты субъектов Российской Федерации.Код бюджетной классификации: 00000000000000000000 Код ОКТМО: 00000000"
                                      };
        }

        public void SaveGlobalSettings(GlobalSettings settings)
        {
            _globalSettings = settings;
            SaveValue(GlobalSettingsKey, settings);
        }

        /// <summary>
        /// Returns false when the workspace file is missing. Otherwise it opens and closes a
        /// connection as a check, so an open failure comes out as an exception, not as false.
        /// </summary>
        public bool Connect()
        {
            var workspace = _workSpaceStore.GetWorkSpace();

            var path = workspace.GetDataBasePath(dbFileName);
            if (File.Exists(path))
            {
                var dbConnection =
                    new SQLiteConnection($"Data Source={path};Version=3;");
                dbConnection.Open();
                dbConnection.Close();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the schema version from VersionTable and returns true only when it equals
        /// CurentVersion. A file without VersionTable reads as version 0.
        /// </summary>
        public bool NeedMerge()
        {
            var workspace = _workSpaceStore.GetWorkSpace();

            var path = workspace.GetDataBasePath(dbFileName);

            var dbConnection =
                new SQLiteConnection($"Data Source={path};Version=3;");
            dbConnection.Open();

            var version = GetVersion(dbConnection);

            var result = version == CurentVersion;

            dbConnection.Close();

            return result;
        }

        /// <summary>
        /// Returns 0 when VersionTable is absent or empty. Otherwise it returns the first row's
        /// value. WriteVersion keeps that table to a single row.
        /// </summary>
        private int GetVersion(SQLiteConnection dbConnection)
        {
            var version = 0;

            if (isTableExists(dbConnection, "VersionTable"))
            {
                var sql = "SELECT Version FROM VersionTable";
                var command = new SQLiteCommand(sql, dbConnection);
                var reader = command.ExecuteReader();

                if (reader.Read())
                {
                    version = reader.GetInt32(0);
                }
                reader.Close();
            }
            return version;
        }

        /// <summary>
        /// Reads the workspace Guid from the WorkspaceData table and returns an empty Guid when the
        /// row is absent. If the stored text is not a Guid, Guid.Parse throws, and if the table
        /// does not exist the query throws.
        /// </summary>
        public static Guid GetWorkSpaceIdentifier(SQLiteConnection dbConnection)
        {
            Guid result = default(Guid);
            var instanceSql = "select [Value] from WorkspaceData where Key ='WorkspaceIdentifier'";
            var instanceCommand = new SQLiteCommand(instanceSql, dbConnection);
            var instanceReader = instanceCommand.ExecuteReader();

            if (instanceReader.Read())
            {
                // The value is stored as text by the migration for version 3, so it is parsed back
                // into a Guid here.
                result = Guid.Parse(instanceReader.GetString(0));
            }
            instanceReader.Close();

            return result;
        }

        /// <summary>
        /// Keeps VersionTable at exactly one row. It deletes every existing row, or creates the
        /// table when missing, and then inserts the new version. A fresh file takes the delete
        /// branch, because the version 0 step creates the table.
        /// </summary>
        private void WriteVersion(SQLiteConnection db, int version)
        {
            if (isTableExists(db, "VersionTable"))
            {
                new SQLiteCommand($"delete from VersionTable", db).ExecuteNonQuery();
            }
            else
            {
                new SQLiteCommand($"CREATE TABLE VersionTable (Version INTETER)", db).ExecuteNonQuery();
            }
            var sql = $"insert into VersionTable (Version) values ({version});";
            var command = new SQLiteCommand(sql, db);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Looks the table up in sqlite_master with a bound parameter and returns false for a null
        /// connection or name. A count above zero means the table exists.
        /// </summary>
        private bool isTableExists(SQLiteConnection db, string tableName)
        {
            if (tableName == null || db == null) { return false; }
            var sql =
                "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = @tableName";
            var command = new SQLiteCommand(sql, db);
            command.Parameters.AddWithValue("@tableName", tableName);
            var reader = command.ExecuteReader(CommandBehavior.Default);
            var result = 0;
            if (reader.Read())
            {
                result = reader.GetInt32(0);
            }
            reader.Close();
            return result > 0;
        }

        /// <summary>
        /// Runs every pending schema step in one transaction and then writes the resulting version.
        /// Any exception is logged and swallowed, so callers continue with whatever schema the file
        /// had before.
        /// </summary>
        public void Migration(string path)
        {
            var version = 0;
            try
            {
                using (var dbConnection =
                    new SQLiteConnection($"Data Source={path};Version=3;"))
                {
                    dbConnection.Open();

                    version = GetVersion(dbConnection);

                    // The steps and the version write share this transaction. If any step throws,
                    // Commit is skipped, disposing the transaction rolls it back, and the stored
                    // version stays as it was.
                    using (var transaction = dbConnection.BeginTransaction())
                    {
                        var result = Migration(version, dbConnection);

                        WriteVersion(dbConnection, result);

                        transaction.Commit();
                    }

                    dbConnection.Close();
                }
            }
            catch (Exception ex)
            {
                // After a logged failure the file keeps its earlier version, and the next start-up
                // tries the same steps again.
                Logger.WriteLog(ex);
            }
        }

        /// <summary>
        /// Upgrade chain. Each block checks the version and moves it up by one, so a single call
        /// runs every step from the stored version onwards. Example: a new file at 0 runs all
        /// blocks and returns 9, while a file at 5 runs only the blocks for 5 to 8. A new step goes
        /// in as another block placed before the return.
        /// </summary>
        private static int Migration(int curentVersion, SQLiteConnection db)
        {
            // Version 0 builds the base schema. SQLite accepts a foreign key that names a table
            // created later in the sequence, so WeighingProgress can refer to Weighings before
            // Weighings exists.
            if (curentVersion == 0)
            {
                ToTonnUtil.Execute(
                    db,
                    "CREATE TABLE [AppSettings] ([Key] varchar(50) PRIMARY KEY NOT NULL,[Value] nvarchar(1500) NOT NULL)");
                ToTonnUtil.Execute(
                    db,
                    "CREATE TABLE [WeighingProgress] ([ProcessId] integer PRIMARY KEY AUTOINCREMENT NOT NULL,[WeighingId] integer NOT NULL,[Truck] bit NOT NULL,[Trailer] bit NOT NULL,[ScaleValue] decimal,[Saved] bit NOT NULL,[Date] datetime NOT NULL,CONSTRAINT [FK_WeighingProgress] FOREIGN KEY ([WeighingId]) REFERENCES [Weighings] ([Id]))");
                ToTonnUtil.Execute(
                    db,
                    "CREATE TABLE [WeighingValues] ([Id] integer PRIMARY KEY AUTOINCREMENT NOT NULL,[WeighingValue] decimal NOT NULL,[Sucess] bit NOT NULL,[Position] smallint NOT NULL,[ScaleId] integer NOT NULL,[ProcessId] integer NOT NULL,CONSTRAINT [FK_WeighingValues] FOREIGN KEY ([ProcessId]) REFERENCES [WeighingProgress] ([ProcessId]) MATCH NONE ON UPDATE NO ACTION ON DELETE NO ACTION,CONSTRAINT [FK_WeighingValues] FOREIGN KEY ([ScaleId]) REFERENCES [Scales] ([Id]))");
                ToTonnUtil.Execute(
                    db,
                    "CREATE TABLE [Users] ([Id] integer PRIMARY KEY AUTOINCREMENT NOT NULL,[Login] nvarchar(50) NOT NULL,[Password] nvarchar(50) NOT NULL,[PasswordLength] integer NOT NULL,[Role] integer NOT NULL,[Blocked] bit NOT NULL,[Deleted] bit NOT NULL,CONSTRAINT [FK_Users] FOREIGN KEY ([Role]) REFERENCES [Roles] ([Id]))");
                ToTonnUtil.Execute(
                    db,
                    "CREATE TABLE [Roles] ([Id] integer PRIMARY KEY NOT NULL,[RoleName] nvarchar(50) NOT NULL,[Import] bit NOT NULL,[Export] bit NOT NULL,[CanCreateUser] bit NOT NULL)");
                // Seeds the administrator and manager roles with their import, export and
                // user-creation permissions. Each flag's ...Int property supplies the number
                // written into the bit column.
                var list = new List<RoleModel>
                           {
                               new RoleModel
                               {
                                   Id = (int)UserRoles.Admin,
                                   CanCreateUser = true,
                                   Export = true,
                                   Import = true,
                                   RoleName = "Администратор"
                               },
                               new RoleModel
                               {
                                   Id = (int)UserRoles.Manager,
                                   CanCreateUser = false,
                                   Export = false,
                                   Import = false,
                                   RoleName = "Менеджер"
                               }
                           };
                foreach (var role in list)
                {
                    var sql =
                        $"INSERT INTO [Roles] ([Id],[RoleName],[Import],[Export],[CanCreateUser]) values ({role.Id},'{role.RoleName}',{role.ImportInt},{role.ExportInt},{role.CanCreateUserInt});";
                    ToTonnUtil.Execute(db, sql);
                }
                // Inserts the default administrator login. The password column gets the Md5Hash of
                // the fixed initial password, and PasswordLength stores that password's character
                // count.
                ToTonnUtil.Execute(
                    db,
                    $"INSERT INTO [Users] ([Login],[Password],[PasswordLength],[Role],[Blocked],[Deleted]) values ('{"Администратор"}','{"123456".Md5Hash()}',{"123456".Length},1,0,0);");


                ToTonnUtil.Execute(
                    db,
                    "CREATE TABLE Scales (Id integer PRIMARY KEY AUTOINCREMENT NOT NULL, WorkNumber smallint NOT NULL, FactoryNumber nvarchar (50) NOT NULL, SerialNumber nvarchar (50) NOT NULL, ValidDate datetime NOT NULL, Deleted bit NOT NULL, Operating bit NOT NULL, IssueDate DATETIME NOT NULL)");
                ToTonnUtil.Execute(
                    db,
                    "CREATE TABLE Weighings (Id integer PRIMARY KEY AUTOINCREMENT NOT NULL, WeighingsDate datetime NOT NULL, UserId integer NOT NULL, WeighingOptions nvarchar (200000) NOT NULL, Saved bit NOT NULL, Printed bit NOT NULL, PrintedCount int NOT NULL, SaveDate datetime NOT NULL, Overweight bit NOT NULL, AxisOverweight bit NOT NULL, CONSTRAINT FK_Weighings_0_0 FOREIGN KEY (UserId) REFERENCES Users (Id) MATCH NONE ON UPDATE NO ACTION ON DELETE NO ACTION)");
                // VersionTable is created inside the version 0 step, so the WriteVersion call that
                // follows deletes and inserts instead of creating the table.
                ToTonnUtil.Execute(db, "CREATE TABLE VersionTable(Version INTETER)");
                curentVersion = 1;
            }

            // The step from version 1 to 2 changes nothing in the schema and only moves the
            // version up.
            if (curentVersion == 1)
            {
                curentVersion = 2;
            }

            // SavedWeighings gives every saved weighing its own autoincrement Id. SaveOptions
            // later uses that Id as the act number, and existing saved weighings are backfilled
            // here in Id order.
            if (curentVersion == 2)
            {
                ToTonnUtil.Execute(
                    db,
                    "CREATE TABLE [SavedWeighings] ([Id]  INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,WeighingId INTEGER NOT NULL, CONSTRAINT FK_Weighings_Saved FOREIGN KEY (WeighingId) REFERENCES Weighings (Id) MATCH NONE ON UPDATE NO ACTION ON DELETE NO ACTION) ;");

                // Adds one row for each weighing whose Saved flag is set, so weighings saved
                // earlier also get an act number row.
                ToTonnUtil.Execute(
                    db,
                    "insert into [SavedWeighings] (WeighingId)   select Id from Weighings where Saved;");
                curentVersion = 3;
            }

            // Creates the WorkspaceData key/value table and stores a new random Guid as the
            // identifier. Because the step runs once per file, the Guid stays fixed for the life
            // of the file.
            if (curentVersion == 3)
            {
                ToTonnUtil.Execute(
                    db,
                    "CREATE TABLE [WorkspaceData] ([Key] varchar(50) PRIMARY KEY NOT NULL,[Value] nvarchar(1500) NOT NULL);");

                // The Guid is formatted into the SQL text in its standard hyphenated form, which
                // Guid.Parse reads back.
                ToTonnUtil.Execute(
                    db,
                    $"INSERT INTO[WorkspaceData]([Key],[Value]) values('WorkspaceIdentifier', '{Guid.NewGuid()}');");
                curentVersion = 4;
            }

            // Version 4 adds the workspace column to weighings and creates the first autocomplete
            // tables.
            if (curentVersion == 4)
            {
                // Reads the identifier that step 3 inserted earlier on the same connection. It
                // becomes the column default, so existing weighings get this workspace's Guid.
                var workSpaceId = GetWorkSpaceIdentifier(db);

                ToTonnUtil.Execute(
                    db,
                    $"ALTER TABLE Weighings ADD COLUMN WorkSpaceId TEXT NOT NULL default('{workSpaceId}');");


                ToTonnUtil.Execute(
                    db,
                    "CREATE TABLE AutoCompeteTrailer (Id INTEGER PRIMARY KEY AUTOINCREMENT, TrailerModel TEXT, TrailerOwner TEXT, TrailerBrand TEXT, TrailerRegMark TEXT, TrailerOwnerAddress TIME,AxisData TEXT);");
                ToTonnUtil.Execute(
                    db,
                    "CREATE TABLE AutoCompeteTruck (Id INTEGER PRIMARY KEY AUTOINCREMENT, TruckOwner TEXT, TruckOwnerAddress TEXT, DriverName TEXT, TruckRegMark TEXT, TruckBrand TEXT, TruckModel TEXT, DriverLicenseNumber TEXT, AxisData TEXT)");


                ToTonnUtil.Execute(
                    db,
                    "CREATE TABLE AutoComleteRoadSectionData ( Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT, Length TEXT, LoadBearingCapacity TEXT);");


                ToTonnUtil.Execute(
                    db,
                    "CREATE TABLE AutoCompleteSpecialResolution (Id INTEGER PRIMARY KEY AUTOINCREMENT, SpecialResolutionNumber TEXT, SpecialResolutionDate DATETIME, SpecialResolutionIssueDate DATETIME, SpecialResolutionNorm INTEGER)");


                curentVersion = 5;
            }

            // Drops and recreates the trailer autocomplete table so that TrailerOwnerAddress
            // becomes TEXT. Any trailer rows stored before this step are discarded.
            if (curentVersion == 5)
            {
                ToTonnUtil.Execute(db,
                                   "DROP TABLE AutoCompeteTrailer;");

                ToTonnUtil.Execute(
                    db,
                    "CREATE TABLE AutoCompeteTrailer (Id INTEGER PRIMARY KEY AUTOINCREMENT, TrailerModel TEXT, TrailerOwner TEXT, TrailerBrand TEXT, TrailerRegMark TEXT, TrailerOwnerAddress TEXT,AxisData TEXT);");
                curentVersion = 6;
            }

            // Adds the Border column to WeighingProgress. Rows that already exist receive the
            // default value 7.
            if (curentVersion == 6)
            {
                ToTonnUtil.Execute(
                    db, $"ALTER TABLE [WeighingProgress] ADD COLUMN Border INTEGER NOT NULL default (7);");
                curentVersion = 7;
            }

            // Creates the table that GetAllRoadSections and SaveRoadSections work with.
            if (curentVersion == 7)
            {
                ToTonnUtil.Execute(db,
                    "CREATE TABLE [RoadSection] (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT NULL, Length INTEGER NOT NULL,RoadType INTEGER NOT NULL);");
                curentVersion = 8;
            }

            // Moves driver data into its own AutoCompeteDriver table and recreates
            // AutoCompeteTruck with a nullable DriverId that the schema sets to NULL when the
            // driver is deleted. The earlier truck rows are dropped and not carried over, and IF
            // EXISTS lets the drop pass when the table is absent.
            if (curentVersion == 8)
            {
                ToTonnUtil.Execute(db,
                                   "DROP TaBLe IF EXISTS  AutoCompeteTruck;");
                ToTonnUtil.Execute(db,
                                   "CREATE TABLE AutoCompeteDriver(Id INTEGER PRIMARY KEY AUTOINCREMENT, DriverName TEXT, DriverLicenseNumber TEXT);");
                ToTonnUtil.Execute(db,
                                   "CREATE TABLE AutoCompeteTruck(Id INTEGER PRIMARY KEY AUTOINCREMENT, TruckOwner TEXT, TruckOwnerAddress TEXT, DriverId INTEGER NULL, TruckRegMark TEXT, TruckBrand TEXT, TruckModel TEXT, AxisData TEXT,FOREIGN KEY(DriverId) REFERENCES AutoCompeteDriver(Id)   ON DELETE SET NULL);");
                curentVersion = 9;
            }

            return curentVersion;
        }

        /// <summary>
        /// Entity Framework counterpart of the raw reader. Single throws when the identifier row is
        /// missing, unlike the raw version, which returns an empty Guid.
        /// </summary>
        public static Guid GetWorkSpaceIdentifier(SqlDataBase db)
        {
            return Guid.Parse(db.WorkspaceData.Single(a => a.Key == "WorkspaceIdentifier").Value);
        }

        /// <summary>
        /// CreateFile writes an empty file, which SQLite opens as a database with no tables.
        /// </summary>
        public void CreateDatabaseIfNotExists(WorkSpaceModel workSpace)
        {
            var path = workSpace.GetDataBasePath(dbFileName);
            if (!File.Exists(path))
            {
                SQLiteConnection.CreateFile(path);
            }
        }

        /// <summary>
        /// Seeds roles and the administrator once per database. The InitFlag row in AppSettings
        /// marks that this has happened. Roles are added only when their Id is not present yet, and
        /// the flag, roles and user are written together in one SaveChanges. Errors go to the
        /// console and are otherwise ignored.
        /// </summary>
        private void InitDataBase()
        {
            try
            {
                using (var db = new SqlDataBase(GetConnectionString()))
                {
                    // Once InitFlag exists, the whole block is skipped, so restarting the app does
                    // not add a second administrator.
                    if (!db.AppSettings.Any(a => a.Key == "InitFlag"))
                    {
                        var roles = db.Roles.ToList();
                        foreach (var role in RolesCollection.Reles)
                        {
                            if (roles.All(a => a.Id != role.Id))
                            {
                                db.Roles.Add(new Roles()
                                             {
                                                 Id = role.Id,
                                                 RoleName = role.RoleName,
                                                 Export = role.Export,
                                                 Import = role.Import
                                             });
                            }
                        }

                        // The flag is written in the same SaveChanges as the roles and the user,
                        // so a failed save leaves no flag and the seeding runs again on the next
                        // call.
                        db.AppSettings.Add(new AppSettings() {Key = "InitFlag", Value = "True"});
                        db.Users.Add(new Users()
                                     {
                                         Login = "Администратор",
                                         Password = "123456".Md5Hash(),
                                         Blocked = false,
                                         Role = (long)UserRoles.Admin,
                                         PasswordLength = "123456".Length
                                     });
                        db.SaveChanges();
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Inserts the user with the password value exactly as the model carries it. Blocked and
        /// Deleted are not set and keep their defaults.
        /// </summary>
        public UserModel AddUser(UserModel user)
        {
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                var users = new Users
                            {
                                PasswordLength = user.PasswordLength,
                                Role = user.Role,
                                Login = user.Login,
                                Password = user.Password
                            };
                db.Users.Add(users);
                db.SaveChanges();
                // SaveChanges has filled in the autoincrement key, which is copied back to the
                // model and returned to the caller.
                user.Id = (int) users.Id;
                return user;
            }
        }

        /// <summary>
        /// Upsert into the AppSettings key/value table. The value is serialised with Json.NET and
        /// either updates the existing row or adds a new one.
        /// </summary>
        public void SaveValue(string name, object value)
        {
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                var appSettings = db.AppSettings.SingleOrDefault(a => a.Key == name);
                if (appSettings == null)
                {
                    db.AppSettings.Add(new AppSettings
                                       {
                                           Key = name,
                                           Value = JsonConvert.SerializeObject(value)
                                       });
                }
                else
                {
                    appSettings.Value = JsonConvert.SerializeObject(value);
                }
                db.SaveChanges();
            }
        }

        /// <summary>
        /// Reads an AppSettings row and deserialises its JSON into T. A missing key, a null value
        /// or JSON that fails to parse all give default(T). Example: a row that holds plain
        /// unquoted text instead of a JSON string comes back as null for T = string.
        /// </summary>
        public T GetValue<T>(string name)
        {
            using (var connection = new SqlDataBase(GetConnectionString()))
            {
                var appSettings = connection.AppSettings.SingleOrDefault(a => a.Key == name);
                if (appSettings != null)
                {
                    var deserializeObject = appSettings.Value;
                    if (deserializeObject == null)
                    {
                        return default(T);
                    }
                    try
                    {
                        // Parse errors are swallowed here on purpose so that callers fall back to
                        // their own defaults.
                        return JsonConvert.DeserializeObject<T>(deserializeObject);
                    }
                    catch (Exception)
                    {
                        // ignore
                    }
                }
            }
            return default(T);
        }

        public string GetSettingString(string name)
        {
            return GetValue<string>(name);
        }

        /// <summary>
        /// Only a scale that is not deleted can be updated. Single throws when the id is unknown or
        /// already soft-deleted, and nothing is saved.
        /// </summary>
        public void UpdateScale(int id, ScaleModel scale)
        {
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                var scales = db.Scales.Single(a => a.Id == id && !a.Deleted);
                scales.Deleted = false;
                scales.FactoryNumber = scale.FactoryNumber;
                scales.Operating = scale.Operating;
                scales.SerialNumber = scale.SerialNumber;
                scales.ValidDate = scale.ValidDate;
                // A null WorkNumber is stored as 0.
                scales.WorkNumber = (short) (scale.WorkNumber ?? 0);
                scales.IssueDate = scale.IssueDate;
                db.SaveChanges();
            }
        }

        /// <summary>
        /// Names are fetched from the database and blanks are dropped in memory. Duplicate names
        /// are kept.
        /// </summary>
        public List<string> GetDriverNameOptions()
        {
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                return db.AutoCompeteDriver.Select(a => a.DriverName).ToList().Where(a => !string.IsNullOrWhiteSpace(a)).ToList();
            }
        }


        /// <summary>
        /// Inserts the scale only when it has a WorkNumber. Without one the model is returned
        /// unchanged and nothing is written.
        /// </summary>
        public ScaleModel AddNewScales(ScaleModel scale)
        {
            using (var connection = new SqlDataBase(GetConnectionString()))
            {
                // Inside this branch WorkNumber is known to be set, so the ?? 0 fallback never
                // applies here.
                if (scale.WorkNumber != null)
                {
                    var scales = new LiteEntity.Scales
                                 {
                                     Deleted = false,
                                     FactoryNumber = scale.FactoryNumber,
                                     Operating = scale.Operating,
                                     SerialNumber = scale.SerialNumber,
                                     ValidDate = scale.ValidDate,
                                     WorkNumber = (short) (scale.WorkNumber ?? 0),
                                     IssueDate = scale.IssueDate
                                 };
                    connection.Scales.Add(scales);
                    connection.SaveChanges();
                    scale.Id = (int) scales.Id;
                }
            }
            return scale;
        }


        /// <summary>
        ///     Получить настройки подключения к весам
        /// </summary>
        public ConnectSettings GetConnectSetting()
        {
            // Null when no connection settings have been saved or their JSON fails to parse.
            // Otherwise the stored data is wrapped in a new ConnectSettings.
            var value = GetValue<ConnectSettingsData>(Connectsettings);
            return value == null ? null : new ConnectSettings(value);
        }

        /// <summary>
        ///     Сохранить настройки подключения к весам
        /// </summary>
        /// <param name="connectSettings"></param>
        public void SaveConnectSettings(ConnectSettings connectSettings)
        {
            // Only the data object returned by GetData is serialised, and the ConnectSettings
            // wrapper itself is not stored.
            SaveValue(Connectsettings, connectSettings.GetData());
        }

        /// <summary>
        ///     Сбросить пароль
        /// </summary>
        /// <param name="id"></param>
        /// <param name="newPassword"></param>
        public void ResetPassword(int id, string newPassword)
        {
            // Stores the Md5Hash of the new password and its length. Single throws if the user id
            // does not exist.
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                var users = db.Users.Single(a => a.Id == id);
                users.Password = newPassword.Md5Hash();
                users.PasswordLength = newPassword.Length;
                db.SaveChanges();
            }
        }

        /// <summary>
        ///     Заблокировать пользователя
        /// </summary>
        /// <param name="id"></param>
        /// <param name="blocked"></param>
        public void BlockUser(int id, bool blocked)
        {
            // Sets or clears the Blocked flag. GetUsers still returns blocked users.
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                var users = db.Users.Single(a => a.Id == id);
                users.Blocked = blocked;
                db.SaveChanges();
            }
        }

        /// <summary>
        ///     Удалить пользователя
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public UserModel RemoveUser(UserModel user)
        {
            // Soft delete: the row stays for earlier weighings that refer to it and is only hidden
            // from GetUsers.
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                var users = db.Users.Single(a => a.Id == user.Id);
                users.Deleted = true;
                db.SaveChanges();
            }
            return user;
        }

        /// <summary>
        /// Сохраняет процесс взвешивания в БД
        /// </summary>
        /// <param name="weighingId"></param>
        /// <param name="truck"></param>
        /// <param name="trailer"></param>
        /// <param name="points"></param>
        public int SaveWeighingProgress(int weighingId, bool truck, bool trailer, int border, List<WeighingPoint> points)
        {
            // Records one weighing snapshot, with every point linked to a scale by its work number
            // among the scales that are not deleted. If a point's work number matches no scale, or
            // matches two, Single throws and nothing is saved. The new ProcessId is returned.
            // SaveOptions later marks that process as saved, and GetReportData lists only the
            // scales of saved processes.
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                // Active scales are loaded once, so each point is matched in memory and not with
                // one query per point.
                var scales = db.Scales.Where(a => !a.Deleted).ToList();
                var progress = new WeighingProgress
                               {
                                   Saved = false,
                                   WeighingId = weighingId,
                                   Truck = truck,
                                   Trailer = trailer,
                                   Border = border,
                                   Date = DateTime.Now,
                                   WeighingValues = points.Select(p => new WeighingValues
                                                                       {
                                                                           Sucess = p.Sucess,
                                                                           Position = (short) p.Position,
                                                                           ScaleId = scales.Single(a => a.WorkNumber == p.WorkNumber).Id,
                                                                           WeighingValue = Convert.ToDecimal(p.Result)
                                                                       }).ToList()
                               };
                db.WeighingProgress.Add(progress);
                db.SaveChanges();
                return (int) progress.ProcessId;
            }
        }

        public List<WeighingPoint> GetWeighingProgress(int processId)
        {
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                // Returns null for an unknown processId, so callers can tell a missing snapshot
                // from one with no readings.
                var progress = db.WeighingProgress.SingleOrDefault(a => a.ProcessId == processId);
                if (progress == null) return null;
                // The context is still open here, so WeighingValues and each value's Scales can be
                // read. The decimal weight is cast to long, which drops the fraction: 1234.9
                // becomes 1234.
                return progress.WeighingValues.Select(w => new WeighingPoint
                                                           {
                                                               Position = w.Position,
                                                               Sucess = w.Sucess,
                                                               ResultModel = new PainoTieto()
                                                                             {
                                                                                 Weight = (long)w.WeighingValue
                                                                             },
                                                               WorkNumber = w.Scales.WorkNumber
                                                           })
                              .ToList();
            }
        }

        /// <summary>
        /// Looks up the first truck with this registration mark. The driver fields stay null when
        /// the truck has no linked driver.
        /// </summary>
        public TruckAutoComplete GetTruckAutoComplete(string regMark)
        {
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                var autoCompeteTruck = db.AutoCompeteTruck.FirstOrDefault(a => a.TruckRegMark == regMark);
                if (autoCompeteTruck == null) return null;
                return new TruckAutoComplete
                {
                    SetTruckBrand = true,
                    SetTruckModel = true,
                    SetTruckOwner = true,
                    TruckBrand = autoCompeteTruck.TruckBrand,
                    TruckModel = autoCompeteTruck.TruckModel,
                    TruckOwner = autoCompeteTruck.TruckOwner,
                    TruckRegMark = autoCompeteTruck.TruckRegMark,
                    TruckOwnerAddress = autoCompeteTruck.TruckOwnerAddress,
                    DriverName = autoCompeteTruck.AutoCompeteDriver?.DriverName,
                    DriverLicenseNumber = autoCompeteTruck.AutoCompeteDriver?.DriverLicenseNumber,
                    TruckAxisData = autoCompeteTruck.AxisData
                };
            }
        }

        /// <summary>
        /// Replaces every truck row with this registration mark by a single new row, all in one
        /// SaveChanges. The driver is linked only when both name and licence number are given. An
        /// existing driver with exactly that pair is reused, and otherwise a new driver row is
        /// created. Example: stored pair "A"/"123" and saved pair "A"/"124" create a second driver.
        /// </summary>
        public void SaveTruckAutoComplete(TruckAutoComplete autoCompeteTruck)
        {
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                var trucks = db.AutoCompeteTruck.Where(a => a.TruckRegMark == autoCompeteTruck.TruckRegMark);
                foreach (var a in trucks)
                {
                    db.AutoCompeteTruck.Remove(a);
                }
                db.AutoCompeteTruck.Add(new AutoCompeteTruck
                {
                    TruckBrand = autoCompeteTruck.TruckBrand,
                    TruckModel = autoCompeteTruck.TruckModel,
                    TruckOwner = autoCompeteTruck.TruckOwner,
                    AxisData = autoCompeteTruck.TruckAxisData,
                    TruckOwnerAddress = autoCompeteTruck.TruckOwnerAddress,
                    TruckRegMark = autoCompeteTruck.TruckRegMark,
                    AutoCompeteDriver = autoCompeteTruck.DriverName != null && autoCompeteTruck.DriverLicenseNumber != null ? db.AutoCompeteDriver.FirstOrDefault(d => d.DriverName == autoCompeteTruck.DriverName && d.DriverLicenseNumber == autoCompeteTruck.DriverLicenseNumber) ?? new AutoCompeteDriver()
                    {
                        DriverName = autoCompeteTruck.DriverName,
                        DriverLicenseNumber = autoCompeteTruck.DriverLicenseNumber
                    } : null

                });
                db.SaveChanges();
            }
        }

        /// <summary>
        /// Looks up the first trailer with this registration mark, or returns null when there is
        /// none.
        /// </summary>
        public TrailerAutoComplete GetTrailerAutoComplete(string regMark)
        {
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                var trailer = db.AutoCompeteTrailer.FirstOrDefault(a => a.TrailerRegMark == regMark);
                if (trailer == null) return null;
                return new TrailerAutoComplete()
                       {
                           TrailerBrand = trailer.TrailerBrand,
                           TrailerModel = trailer.TrailerModel,
                           TrailerOwner = trailer.TrailerOwner,
                           TrailerRegMark = trailer.TrailerRegMark,
                           TrailerOwnerAddress = trailer.TrailerOwnerAddress,
                           TrailerAxisData = trailer.AxisData
                       };
            }
        }

        /// <summary>
        /// Lists all trucks without driver fields. The Id is included so that
        /// RemoveTruckAutoComplete can delete the chosen row.
        /// </summary>
        public List<TruckAutoComplete> GetTruckAutoComplete()
        {
            using (var connection = new SqlDataBase(GetConnectionString()))
            {
                return connection.AutoCompeteTruck.Select(a => new TruckAutoComplete()
                       {
                           Id = a.Id,
                           TruckBrand = a.TruckBrand,
                           TruckModel = a.TruckModel,
                           TruckOwner = a.TruckOwner,
                           TruckRegMark = a.TruckRegMark,
                           TruckOwnerAddress = a.TruckOwnerAddress,
                           TruckAxisData = a.AxisData
                       }).ToList();
            }
        }

        public List<TrailerAutoComplete> GetTrailerAutoComplete()
        {
            using (var connection = new SqlDataBase(GetConnectionString()))
            {
                return connection.AutoCompeteTrailer.Select(a => new TrailerAutoComplete()
                       {
                           Id = a.Id,
                           TrailerBrand = a.TrailerBrand,
                           TrailerModel = a.TrailerModel,
                           TrailerOwner = a.TrailerOwner,
                           TrailerRegMark = a.TrailerRegMark,
                           TrailerOwnerAddress = a.TrailerOwnerAddress,
                           TrailerAxisData = a.AxisData
                       }).ToList();
            }
        }

        /// <summary>
        /// Replaces every trailer row with this registration mark by one new row, in a single
        /// SaveChanges.
        /// </summary>
        public void SaveTrailerAutoComplete(TrailerAutoComplete model)
        {
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                var autoCompeteTrailer = db.AutoCompeteTrailer.Where(a => a.TrailerRegMark == model.TrailerRegMark);

                foreach (var a in autoCompeteTrailer)
                {
                    db.AutoCompeteTrailer.Remove(a);
                }

                db.AutoCompeteTrailer.Add(new AutoCompeteTrailer()
                {
                    TrailerBrand = model.TrailerBrand,
                    TrailerModel = model.TrailerModel,
                    TrailerOwner = model.TrailerOwner,
                    TrailerOwnerAddress = model.TrailerOwnerAddress,
                    TrailerRegMark = model.TrailerRegMark,
                    AxisData = model.TrailerAxisData
                });
                db.SaveChanges();
            }
        }

        /// <summary>
        /// Distinct runs in the database, and blank or null marks are filtered out in memory
        /// afterwards.
        /// </summary>
        public List<string> GetTracktorRegMarkOptions()
        {
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                return db.AutoCompeteTruck.Select(a => a.TruckRegMark).Distinct().ToList().Where(a => !string.IsNullOrWhiteSpace(a)).ToList();
            }
        }

        public List<string> GetTrailerRegMarkOptions()
        {
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                return db.AutoCompeteTrailer.Select(a => a.TrailerRegMark).Distinct().ToList().Where(a => !string.IsNullOrWhiteSpace(a)).ToList();
            }
        }

        /// <summary>
        /// Loads the whole truck table and returns owner name and address pairs. Duplicates are
        /// removed by the result of AutoCompleteOwner.ToString, keeping the first of each.
        /// </summary>
        public List<AutoCompleteOwner> GetTruckOwnerOptions()
        {
            using (var conection = new SqlDataBase(GetConnectionString()))
            {
                return conection.AutoCompeteTruck.ToList().Select(a => new AutoCompleteOwner()
                {
                    Name = a.TruckOwner,
                    Address = a.TruckOwnerAddress
                }).DistinctBy(a => a.ToString()).ToList();
            }
        }

        public List<AutoCompleteOwner> GetTrailerOwnerOptions()
        {
            using (var conection = new SqlDataBase(GetConnectionString()))
            {
                return conection.AutoCompeteTrailer.ToList().Select(a => new AutoCompleteOwner()
                {
                    Name = a.TrailerOwner,
                    Address = a.TrailerOwnerAddress
                }).DistinctBy(a => a.ToString()).ToList();
            }
        }

        /// <summary>
        /// Only drivers with both a name and a licence number are listed. They are deduplicated in
        /// memory by ToString, so two rows with the same pair but different Ids show up once.
        /// </summary>
        public List<AutoCompleteDriverLicenseNumber> GetDriverLicenseNumberOptions()
        {
            using (var connection = new SqlDataBase(GetConnectionString()))
            {
                return connection.AutoCompeteDriver.Where(a => a.DriverLicenseNumber != null && a.DriverName != null).Select(a => new AutoCompleteDriverLicenseNumber()
                {
                    Id = a.Id,
                    DriverLicenseNumber = a.DriverLicenseNumber,
                    DriverName = a.DriverName
                }).ToList().DistinctBy(a => a.ToString()).ToList();
            }
        }

        /// <summary>
        /// Brand and model pairs are deduplicated by their ToString result after loading.
        /// </summary>
        public List<AutoCompleteBrandModel> GetTruckBrandOptions()
        {
            using (var conection = new SqlDataBase(GetConnectionString()))
            {
                return conection.AutoCompeteTruck.Select(a => new AutoCompleteBrandModel()
                {
                    Model = a.TruckModel,
                    Brand = a.TruckBrand
                }).ToList().DistinctBy(a => a.ToString()).ToList();
            }
        }

        public List<AutoCompleteBrandModel> GetTrailerBrandOptions()
        {
            using (var conection = new SqlDataBase(GetConnectionString()))
            {
                return conection.AutoCompeteTrailer.Select(a => new AutoCompleteBrandModel()
                {
                    Model = a.TrailerModel,
                    Brand = a.TrailerBrand
                }).ToList().DistinctBy(a => a.ToString()).ToList();
            }
        }

        /// <summary>
        /// Deletes by Id. An Id that no longer exists is ignored.
        /// </summary>
        public void RemoveTrailerAutoComplete(TrailerAutoComplete selectedItem)
        {
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                var trailer = db.AutoCompeteTrailer.FirstOrDefault(a=>a.Id == selectedItem.Id);
                if (trailer != null)
                {
                    db.AutoCompeteTrailer.Remove(trailer);
                    db.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Deletes every driver row with the same name and licence number, because the option list
        /// shows such rows only once. The schema declares ON DELETE SET NULL for the DriverId of
        /// trucks that point at them.
        /// </summary>
        public void RemoveDriverLicenseNumber(AutoCompleteDriverLicenseNumber selectedItem)
        {
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                var drivers = db.AutoCompeteDriver.Where(a => a.DriverName == selectedItem.DriverName && a.DriverLicenseNumber == selectedItem.DriverLicenseNumber).ToList();
                if (drivers.Any())
                {
                    db.AutoCompeteDriver.RemoveRange(drivers);
                    db.SaveChanges();
                }
            }
        }

        public void RemoveTruckAutoComplete(TruckAutoComplete selectedItem)
        {
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                var truck = db.AutoCompeteTruck.FirstOrDefault(a => a.Id == selectedItem.Id);
                if (truck != null)
                {
                    db.AutoCompeteTruck.Remove(truck);
                    db.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Returns road sections, with duplicates removed by Hash. Any exception outside the
        /// per-row handler gives an empty list.
        /// </summary>
        public List<RoadSectionModel> GetAllRoadSections()
        {
            using (var connection = new SqlDataBase(GetConnectionString()))
            {
                try
                {
                    // The second lambda logs the exception it receives for a row whose conversion
                    // fails.
                    return connection.RoadSection.ToList().TrySelect(a => new RoadSectionModel
                                                       {
                                                           Id = (int) a.Id,
                                                           Length = (int) a.Length,
                                                           Name = a.Name,
                                                           RoadType = (RoadTypes) a.RoadType
                                                       },
                                                  (a, e) =>
                                                  {
                                                      Logger.WriteLog(e);
                                                  }).DistinctBy(a => a.Hash())
                                      .ToList();
                }
                catch (Exception)
                {
                    return new List<RoadSectionModel>();
                }
            }
        }

        /// <summary>
        /// Only adds rows and never removes or updates the ones already stored. Duplicates within
        /// the given list are removed by Hash first.
        /// </summary>
        public void SaveRoadSections(List<RoadSectionModel> optionsRoadSections)
        {
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                db.RoadSection.AddRange(optionsRoadSections.DistinctBy(a => a.Hash()).Select(a => new RoadSection
                                                                                                  {
                                                                                                      Id = a.Id,
                                                                                                      Length = a.Length,
                                                                                                      Name = a.Name,
                                                                                                      RoadType = (int) a.RoadType
                                                                                                  }));
                db.SaveChanges();
            }
        }

        /// <summary>
        /// Creates a weighing in two saves. The first save gets the autoincrement Id. That Id goes
        /// into the options, and the second save stores them as JSON. The options start with 14
        /// axis entries indexed 0 to 13 and copy organisation, scale and roulette data from the
        /// global settings.
        /// </summary>
        public WeighingModel GetNewWeighing(UserModel user)
        {
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                // WeighingOptions starts as an empty string because the column is NOT NULL. It is
                // replaced by real JSON before the method returns.
                var weighings = new Weighings
                                {
                                    UserId = user.Id,
                                    Saved = false,
                                    Overweight = false,
                                    WeighingOptions = "",
                                    WeighingsDate = DateTime.Now,
                                    WorkSpaceId = GetWorkSpaceIdentifier(db).ToString()
                                };
                db.Weighings.Add(weighings);
                db.SaveChanges();

                var globalSettings = GetGlobalSettings();

                // GetGlobalSettings and GetSettingString each open their own context while this
                // one is still open. SpvkOrPpvk 0 maps to "СПВК" and any other value to "ППВК".
                // WeigherName falls back to the user's login.
                var options = new WeighingOptions
                              {
                                  Version = 1,
                                  SpecialResolutionOptions = new SpecialResolutionOptions(),
                                  TrailerOptions = new TrailerOptions(),
                                  TruckOptions = new TruckOptions(),
                                  AxisOptions = Enumerable.Range(0, 14).Select((a, i) => new AxisOption(i)).ToList(),
                                  RoadSections = new List<RoadSectionModel>(),
                                  RoadType = RoadTypes.RoadType10,
                                  CargoType = CargoTypes.Divisible,
                                  Id = weighings.Id,
                                  OrganizationName = globalSettings.OrganizationName,
                                  OrganizationAddress = globalSettings.OrganizationAddress,
                                  ScalesName = globalSettings.ScalesName,
                                  WeighingsDate = weighings.WeighingsDate,
                                  SPVK = globalSettings.SPVK,
                                  RouletteNumber = globalSettings.RouletteNumber,
                                  SpvkOrPpvk = globalSettings.SpvkOrPpvk == 0 ? "СПВК": "ППВК",
                                  RouletteVereficationNumber = globalSettings.RouletteVereficationNumber,
                                  RouletteVereficationDate = globalSettings.RouletteVerificationDate,
                                  RouletteVereficationEndDate = globalSettings.RouletteVerificationEndDate,
                                  RegionSelected = globalSettings.RegionSelected,
                                  WeigherName = GetSettingString("WeigherName") ?? user.Login,
                                  WeigherPlace = GetSettingString("WeigherPlace"),
                                  WeigherPlaceOwner = GetSettingString("WeigherPlaceOwner"),
                                  PaymentOptions = globalSettings.PaymentOptions
                              };
                // The second save stores the options that now include the Id assigned by the first
                // save.
                weighings.WeighingOptions = JsonConvert.SerializeObject(options);
                db.SaveChanges();
                return new WeighingModel
                       {
                           Id = (int) weighings.Id,
                           Saved = weighings.Saved,
                           Overweight = weighings.Overweight,
                           WeighingOptions = options,
                           WeighingsDate = weighings.WeighingsDate
                       };
            }
        }

        /// <summary>
        /// Single throws for an unknown id. The stored JSON is deserialised into the options model
        /// each time.
        /// </summary>
        public WeighingModel GetWeighing(int id)
        {
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                var weighings = db.Weighings.Single(a => a.Id == id);
                var weighingOptions = JsonConvert.DeserializeObject<WeighingOptions>(weighings.WeighingOptions);
                return new WeighingModel
                       {
                           Id = (int) weighings.Id,
                           Saved = weighings.Saved,
                           Overweight = weighings.Overweight,
                           WeighingOptions = weighingOptions,
                           WeighingsDate = weighings.WeighingsDate
                       };
            }
        }

        /// <summary>
        /// Проверить наличие весов
        /// </summary>
        /// <param name="workNumbers"></param>
        /// <returns></returns>
        public int[] NotExistsScales(int[] workNumbers)
        {
            // Returns the requested work numbers that no active scale uses. Example: a request for
            // 1, 2 and 3 while active scales use 1 and 3 gives 2.
            using (var connection = new SqlDataBase(GetConnectionString()))
            {
                var scales = connection.Scales.Where(a => !a.Deleted).Select(a => a.WorkNumber).ToList();
                // Each requested number is cast to short to compare it with the WorkNumber column,
                // which is a smallint.
                return workNumbers.Where(a => !scales.Contains((short) a)).ToArray();
            }
        }

        /// <summary>
        /// Counts only scales that are not soft-deleted.
        /// </summary>
        public int ScalesCount()
        {
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                return db.Scales.Count(a => !a.Deleted);
            }
        }

        /// <summary>
        /// Soft delete. The row stays so that earlier weighing values can still refer to the scale.
        /// </summary>
        public ScaleModel RemoveScales(ScaleModel scale)
        {
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                var scales = db.Scales.Single(a => a.Id == scale.Id);
                scales.Deleted = true;
                db.SaveChanges();
            }
            return scale;
        }

        /// <summary>
        /// Saves the options of a weighing. The first save with saved = true adds a SavedWeighings
        /// row, and that row's Id becomes ActNumber, which gives sequential act numbers. Later
        /// saves keep whatever ActNumber the given options carry. Saved never goes back to false.
        /// Every exception is rethrown to the caller.
        /// </summary>
        public void SaveOptions(int id, WeighingOptions options, bool saved)
        {
            try
            {
                using (var db = new SqlDataBase(GetConnectionString()))
                {
                    var weighings = db.Weighings.Single(a => a.Id == id);
                    if (saved)
                    {
                        // An existing SavedWeighings row means the act number was already given
                        // out, so no new one is created.
                        var savedWeighings = weighings.SavedWeighings.SingleOrDefault();
                        if (savedWeighings == null)
                        {
                            var weighingsSaved = new SavedWeighings()
                                                 {
                                                     WeighingId = weighings.Id
                                                 };
                            db.SavedWeighings.Add
                            (weighingsSaved);
                            db.SaveChanges();
                            options.ActNumber = weighingsSaved.Id;
                        }
                    }
                    weighings.WeighingOptions = JsonConvert.SerializeObject(options);
                    // When the options name a trailer process, that snapshot is marked saved so
                    // that GetReportData lists its scales. Single throws if the process does not
                    // belong to this weighing.
                    if (options.TrailerProcessId != 0)
                        weighings.WeighingProgress.Single(a => a.ProcessId == options.TrailerProcessId)
                                 .Saved = true;
                    // The flag is sticky: a weighing once saved stays saved even when later calls
                    // pass false.
                    weighings.Saved = weighings.Saved || saved;
                    weighings.WeighingsDate = options.WeighingsDate;
                    db.SaveChanges();
                }
            }
            catch (Exception e)
            {
                // Both branches rethrow the same exception with its stack trace intact.
                if (e is DbEntityValidationException)
                {
                    var e1 = e as DbEntityValidationException;
                    var outputLines = new StringBuilder();
                    foreach (var eve in e1.EntityValidationErrors)
                    {
                        outputLines.Append(
                            $"Entity of type \"{eve.Entry.Entity.GetType().Name}\" in state \"{eve.Entry.State}\" has the following validation errors:");
                        foreach (var ve in eve.ValidationErrors)
                        {
                            outputLines.Append($"- Property: \"{ve.PropertyName}\", Error: \"{ve.ErrorMessage}\"");
                        }
                    }
                    throw;
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Pages through weighings, newest Id first. OnlySaved false returns every weighing.
        /// Example: offset 20 and count 10 return the 21st to 30th newest. Each label is built from
        /// the options JSON, and the row Id is added afterwards.
        /// </summary>
        public List<WeightLabels> GetWeighingsLog(FileterOptions fileterOptions, int offset, int count)
        {
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                // When OnlySaved is false the condition is true for every row, so the filter has
                // no effect.
                var list = db.Weighings.Where(a => a.Saved || !fileterOptions.OnlySaved).OrderByDescending(a => a.Id).Skip(offset).Take(count).ToList();
                var result = new List<WeightLabels>();
                foreach (var weighings in list)
                {
                    var weightLabels = new WeightLabels(weighings.WeighingOptions);
                    result.Add(weightLabels);
                    weightLabels.Id = (int) weighings.Id;
                }
                return result;
            }
        }

        /// <summary>
        /// Uses the same filter as GetWeighingsLog, so the count matches the paged list.
        /// </summary>
        public int GetWeighingsCount(FileterOptions fileterOptions)
        {
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                return db.Weighings.Count(a => a.Saved || !fileterOptions.OnlySaved);
            }
        }

        public WeighingOptions GetReportOptions(int id)
        {
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                var weighings = db.Weighings.Single(a => a.Id == id);
                return JsonConvert.DeserializeObject<WeighingOptions>(weighings.WeighingOptions);
            }
        }

        /// <summary>
        /// Builds the act data from a weighing's options JSON. Single throws for an unknown id.
        /// </summary>
        public ActData GetReportData(int id)
        {
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                var weighings = db.Weighings.Single(a => a.Id == id);
                var weighingOptions = JsonConvert.DeserializeObject<WeighingOptions>(weighings.WeighingOptions);
                // ScalesInformation lists the distinct scales of saved progress snapshots,
                // numbered from 1, with factory number, certificate number and validity date. The
                // entries are joined with "; " and end with a period. Violation is both kinds when
                // any axis and the total are overweight, otherwise axis only, otherwise total
                // only, otherwise none. The axle distance list skips the last axis, since n axles
                // have n - 1 gaps. The permits list is null unless special resolution or manual
                // limits apply.
                return new ActData()
                              {
                                  OrganizationName = weighingOptions.OrganizationName,
                                  ActNumber = weighingOptions.ActNumber.ToString(),
                                  NameScales = weighingOptions.ScalesName,
                                  ScalesInformation = string.Join("; ", weighings.WeighingProgress.Where(a => a.Saved).SelectMany(a => a.WeighingValues).Select(a => a.Scales).Distinct()
                                      .Select((a, i) =>string.Format("{0}:зав.№:{1}. Свидетельство №{2}. Действительно до {3}", (i + 1).ToString("##"), a.FactoryNumber, a.SerialNumber, a.ValidDate.ToString("dd.MM.yy")))
                                      .ToArray()) + ".",
                                  Violation = weighingOptions.AxisOptions.Any(a => a.Overweight) ? weighingOptions.Overweight ? Settings.OverweightAndAxisOverweight : Settings.AxisOverweight
                                                  : weighingOptions.Overweight ? Settings.OverweightWeigh : Settings.No,
                                  SpecialPermits = weighingOptions.IsSpecialResolutionEnable ? weighingOptions.SpecialResolutionOptions.SpecialResolutionNumber : Settings.No,
                                  MakeModelVehicle = weighingOptions.TruckOptions.TruckModel + " " + weighingOptions.TruckOptions.TruckBrand,
                                  StateNumberVehicle = weighingOptions.TruckOptions.TruckRegMark,
                                  MakeModelTrailer = weighingOptions.TrailerOptions.TrailerModel + " " + weighingOptions.TrailerOptions.TrailerBrand,
                                  CountAxle = weighingOptions.AxisOptions.Count,
                                  StateNumberTrailer = weighingOptions.TrailerOptions.TrailerRegMark,
                                  DirectionMotion = weighingOptions.CargoVectorCaption,
                                  OwnerVehicle = weighingOptions.TruckOptions.TruckOwner,
                                  OwnerTrailer = weighingOptions.TrailerOptions.TrailerOwner,
                                  CharacteristicsCargo = weighingOptions.CargoType == CargoTypes.Divisible ? Settings.Divisible : Settings.Indivisible,
                                  TypeCargo = weighingOptions.CargoTypeCaption,
                                  PermissibleStandard = weighingOptions.PermissibleStandard,
                                  PermissibleStandardAvailabilityPermits = weighingOptions.PermissibleStandardAvailabilityPermits,
                                  //*--ИТОГИ ВЗВЕШИВАНИЙ для текущего а/п-
                                  ActualMass = weighingOptions.Weight,
                                  ErrorMeasurement = weighingOptions.ErrorMeasurement,
                                  ActualMassWithError = weighingOptions.ActualMassWithError,
                                  Excess = weighingOptions.Excess,
                                  ExcessPersent = weighingOptions.ExcessPersent,
                                  Overload = weighingOptions.AxisOptions.Any(a => a.Overweight) || weighingOptions.Overweight ? Settings.Yes : Settings.No,
                                  DistanceBetweenAxles = new ObservableCollection<float>(weighingOptions.AxisOptions.Select(a => (float)a.Distance).Take(weighingOptions.AxisOptions.Count - 1)),
                                  ActualMassList = new ObservableCollection<int>(weighingOptions.AxisOptions.Select(a => a.ActualMass)),
                                  ActualWeightWithErrorList = new ObservableCollection<int>(weighingOptions.AxisOptions.Select(a => a.ActualMassWithError)),
                                  ErrorMeasurementList = new ObservableCollection<int>(weighingOptions.AxisOptions.Select(a => a.ErrorMeasurement)),
                                  ExcessList = new ObservableCollection<int>(weighingOptions.AxisOptions.Select(a => a.Excess)),
                                  OverloadList = new ObservableCollection<string>(weighingOptions.AxisOptions.Select(a => a.Overweight ? Settings.Yes : Settings.No)),
                                  PermissibleStandardAvailabilityPermitsList = weighingOptions.IsSpecialResolutionEnable || weighingOptions.IsManualLimits ? new ObservableCollection<int>(
                                          weighingOptions.AxisOptions.Select(a => a.PermissibleStandardAvailabilityPermits)) : null,
                                  PermissibleStandardList = new ObservableCollection<int>(weighingOptions.AxisOptions.Select(a => a.PermissibleStandard))
                              };
            }
        }

        /// <summary>
        /// Casting to DateTime? makes Min and Max return null on an empty table. Without the cast
        /// they would throw. An empty table then gives now for both dates and a count of 0.
        /// </summary>
        public DateRange GetExportMaxMinDates()
        {
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                // Min and Max come from separate queries, and the max falls back to min so that
                // the range is never inverted.
                var min = db.Weighings.Min(weighings => (DateTime?) weighings.WeighingsDate) ?? DateTime.Now;
                var max = db.Weighings.Max(weighings => (DateTime?) weighings.WeighingsDate) ?? min;
                var count = db.Weighings.Count();
                return new DateRange
                       {
                           MinDate = min,
                           MaxDate = max,
                           Count = count
                       };
            }
        }

        /// <summary>
        /// Exports weighings whose date falls within the range, both ends included. The options
        /// JSON is carried as raw text, and row Ids and user ids are left out.
        /// </summary>
        public WeighingsExportModel ExportModel(WeighingExportOptionModel model, InstanceModel instanceModel)
        {
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                return new WeighingsExportModel
                                           {
                                               ExportOptions = model,
                                               Installation = instanceModel,
                                               Weighings = db.Weighings.Where(a=>a.WeighingsDate >= model.FromDate && a.WeighingsDate <= model.ToDate).Select(a => new WeighingExportModel()
                                                                                                                   {
                                                                                                                       WorkSpaceId = a.WorkSpaceId,
                                                                                                                       WeighingOptions = a.WeighingOptions,
                                                                                                                       Overweight = a.Overweight,
                                                                                                                       WeighingsDate = a.WeighingsDate,
                                                                                                                       Saved = a.Saved,
                                                                                                                       AxisOverweight = a.AxisOverweight,
                                                                                                                       Printed = a.Printed,
                                                                                                                       PrintedCount = a.PrintedCount,
                                                                                                                       SaveDate = a.SaveDate
                                                                                                                   }).ToList()
                                           };
            }
        }

        /// <summary>
        /// Adds each imported weighing as a new row with a new Id and assigns it to the given user,
        /// all in one SaveChanges. Nothing checks for repeated imports, and no SavedWeighings rows
        /// are created, so the ActNumber inside the JSON is kept as it is.
        /// </summary>
        public void ImportModel(WeighingsExportModel model, int userId)
        {
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                foreach (var weighingExportModel in model.Weighings)
                {
                    db.Weighings.Add(new Weighings()
                                     {
                                         WorkSpaceId = weighingExportModel.WorkSpaceId,
                                         WeighingOptions = weighingExportModel.WeighingOptions,
                                         Overweight = weighingExportModel.Overweight,
                                         WeighingsDate = weighingExportModel.WeighingsDate,
                                         Saved = weighingExportModel.Saved,
                                         AxisOverweight = weighingExportModel.AxisOverweight,
                                         Printed = weighingExportModel.Printed,
                                         PrintedCount = weighingExportModel.PrintedCount,
                                         SaveDate = weighingExportModel.SaveDate,
                                         UserId = userId
                                     });
                }
                db.SaveChanges();
            }
        }

        /// <summary>
        /// Lists users that are not soft-deleted, blocked ones included, together with their stored
        /// password value and length.
        /// </summary>
        public List<UserModel> GetUsers()
        {
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                var query = db.Users.Where(a => !a.Deleted);
                return query.Select(u => new UserModel()
                                               {
                                                   Id = (int) u.Id,
                                                   Blocked = u.Blocked,
                                                   Login = u.Login,
                                                   Password = u.Password,
                                                   PasswordLength = (int) u.PasswordLength,
                                                   Role = (int) u.Role
                                               })
                                  .ToList();
            }
        }

        /// <summary>
        /// Built from the current workspace on every call, so contexts opened after a workspace
        /// switch use the new file without further changes.
        /// </summary>
        private string GetConnectionString()
        {
            var workspace = _workSpaceStore.GetWorkSpace();
            var path = workspace.GetDataBasePath(dbFileName);
            return $"data source=\"{path}\"";
        }

        /// <summary>
        /// Получить роли
        /// </summary>
        /// <returns></returns>
        public List<RoleModel> GetRoles()
        {
            // Returns every role with its permissions. The long key is narrowed to int for the
            // model.
            using (var db = new SqlDataBase(GetConnectionString()))
            {
                return db.Roles.Select(r => new RoleModel()
                                            {
                                                CanCreateUser = r.CanCreateUser,
                                                Export = r.Export,
                                                Id = (int) r.Id,
                                                Import = r.Import,
                                                RoleName = r.RoleName
                                            }).ToList();
            }
        }
    }
}
