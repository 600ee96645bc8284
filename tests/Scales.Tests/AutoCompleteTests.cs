/*
 * Tests the truck and trailer auto-complete entries kept by LiteDataBase. They cover five cases:
 * saving again under a mark replaces the entry, AutoCompleteProvider leaves out owners and brands
 * with missing parts, the truck and driver view models filter and remove rows, and an export
 * imports into another workspace without duplicates. Each test works inside a TestFolder using
 * block. It builds LiteDataBase over a new WorkSpaceStore and SaveSafe.
 */
using System.IO;
using System.Linq;
using Scales.DataBase;
using Scales.Entity;
using Scales.Models;
using Scales.ViewModel;
using Xunit;

namespace Scales.Tests
{
    public class AutoCompleteTests
    {
        /// <summary>
        /// Builds a truck entry whose licence number ends with the mark, so different marks give
        /// different drivers unless a test overwrites it. The axle JSON holds one axle at distance
        /// 3250.
        /// </summary>
        private static TruckAutoComplete Truck(string mark, string owner = "ООО Груз", string brand = "КАМАЗ", string model = "65115")
        {
            return new TruckAutoComplete
            {
                TruckRegMark = mark, TruckOwner = owner, TruckBrand = brand, TruckModel = model,
                DriverName = "Иванов", DriverLicenseNumber = "22 11 " + mark, TruckAxisData = "[{\"Distance\":3250}]"
            };
        }

        [DbFact]
        public void SavingTheSameMarkReplacesTheEntry()
        {
            using (new TestFolder())
            {
                var db = new LiteDataBase(new WorkSpaceStore.WorkSpaceStore(), new SaveSafe());
                // Two saves under А001АА22; only the second, with the default owner ООО Груз,
                // should remain.
                db.SaveTruckAutoComplete(Truck("А001АА22", owner: "Старый"));
                db.SaveTruckAutoComplete(Truck("А001АА22"));
                // Same for trailers: the second save brings a new owner and the axle data "[]".
                db.SaveTrailerAutoComplete(new TrailerAutoComplete { TrailerRegMark = "АА0001 22", TrailerOwner = "Старый" });
                db.SaveTrailerAutoComplete(new TrailerAutoComplete { TrailerRegMark = "АА0001 22", TrailerOwner = "ООО Груз", TrailerAxisData = "[]" });

                var truck = db.GetTruckAutoComplete("А001АА22");
                var trailer = db.GetTrailerAutoComplete("АА0001 22");

                // Single shows that the second save replaced the row instead of adding one; the
                // fields checked next come from that save.
                Assert.Single(db.GetTruckAutoComplete());
                Assert.Equal(new[] { "ООО Груз", "Иванов", "22 11 А001АА22" }, new[] { truck.TruckOwner, truck.DriverName, truck.DriverLicenseNumber });
                Assert.Equal(3250, truck.GetAxisData().Single().Distance);
                Assert.Single(db.GetTrailerAutoComplete());
                Assert.Equal("ООО Груз", trailer.TrailerOwner);
                Assert.Equal("[]", trailer.TrailerAxisData);
            }
        }

        [DbFact]
        public void ProviderDropsNamelessOwnersAndIncompleteBrands()
        {
            using (new TestFolder())
            {
                var db = new LiteDataBase(new WorkSpaceStore.WorkSpaceStore(), new SaveSafe());
                db.SaveTruckAutoComplete(Truck("А001АА22"));
                // This entry has no owner and no model, so neither it nor its КАМАЗ brand may
                // become an option; each list then holds only the first truck's values.
                db.SaveTruckAutoComplete(Truck("А002АА22", owner: null, model: null));
                var provider = new AutoCompleteProvider(db);

                Assert.Equal("ООО Груз", provider.TruckOwnerOptions.Single().Name);
                Assert.Equal("65115", provider.TruckBrandOptions.Single().Model);
            }
        }

        [DbFact]
        public void TruckWindowNarrowsWidensAndRemoves()
        {
            using (new TestFolder())
            {
                var db = new LiteDataBase(new WorkSpaceStore.WorkSpaceStore(), new SaveSafe());
                db.SaveTruckAutoComplete(Truck("А001АА22"));
                db.SaveTruckAutoComplete(Truck("А002АА22"));
                var vm = new AutoCompleteTruckDataViewModel(db, new AutoCompleteProvider(db));

                // The text narrows from "А00" to "А002", switches to "А001А", then widens back to
                // "А00". There both rows must return, so narrowing must not lose rows.
                vm.SearchText = "А00";
                vm.SearchText = "А002";
                Assert.Equal("А002АА22", vm.Items.Single().TruckRegMark);
                vm.SearchText = "А001А";
                Assert.Equal("А001АА22", vm.Items.Single().TruckRegMark);
                vm.SearchText = "А00";
                Assert.Equal(2, vm.Items.Count);

                // Items[0] is А001АА22 here, as the database afterwards holds only А002АА22;
                // removal reaches the database.
                vm.SelectedItem = vm.Items[0];
                vm.RemoveCommand.Execute(null);
                Assert.Equal("А002АА22", db.GetTruckAutoComplete().Single().TruckRegMark);
                vm.SearchText = "А";
                Assert.Equal("А002АА22", vm.Items.Single().TruckRegMark);
            }
        }

        [DbFact]
        public void DriverWindowRemovesEveryRowOfTheShownDriver()
        {
            using (new TestFolder())
            {
                var db = new LiteDataBase(new WorkSpaceStore.WorkSpaceStore(), new SaveSafe());
                // Both trucks share one licence number, so the driver window shows a single driver
                // for two rows.
                foreach (var mark in new[] { "А001АА22", "А002АА22" })
                {
                    var truck = Truck(mark);
                    truck.DriverLicenseNumber = "22 11 000001";
                    db.SaveTruckAutoComplete(truck);
                }
                var vm = new AutoCompleteDriveerDataViewModel(db, new AutoCompleteProvider(db));

                vm.SelectedItem = vm.Items.Single();
                // Removing that driver must clear the licence from both rows, leaving no licence
                // options.
                vm.RemoveCommand.Execute(null);
                Assert.Empty(db.GetDriverLicenseNumberOptions());
            }
        }

        [DbFact]
        public void ExportedDataImportsOnceIntoAnotherWorkspace()
        {
            using (new TestFolder())
            {
                var store = new WorkSpaceStore.WorkSpaceStore();
                var db = new LiteDataBase(store, new SaveSafe());
                db.SaveTruckAutoComplete(Truck("А001АА22"));
                db.SaveTrailerAutoComplete(new TrailerAutoComplete { TrailerRegMark = "АА0001 22", TrailerOwnerAddress = "г. Образцово" });
                Assert.True(db.ExportAutoComleteData("data.scacdb"));
                // Saving another workspace moves this database object to ./Other/, so the import
                // lands in that workspace.
                store.SaveWorkSpace(new WorkSpaceModel { Path = "./Other/" });

                Assert.True(db.ImportAutoComleteData("data.scacdb"));
                // The repeated import is not asserted, but the Single checks below show it adds no
                // second truck.
                db.ImportAutoComleteData("data.scacdb");
                // A file that is no database is refused, not reported as imported.
                File.WriteAllText("notes.scacdb", "текст");
                Assert.False(db.ImportAutoComleteData("notes.scacdb"));

                Assert.Equal("Иванов", db.GetTruckAutoComplete("А001АА22").DriverName);
                Assert.Single(db.GetTruckAutoComplete());
                Assert.Equal("АА0001 22", db.GetTrailerAutoComplete().Single().TrailerRegMark);
            }
        }
    }
}
