/*
 * Exercises the weighing log, the short HTML report, the act template, the report data, and the
 * export and import of weighings, each against a LiteDataBase created inside a fresh TestFolder.
 * Every test first stores weighings through SaveWeighing, which gives each one known values: a
 * registration mark, total weight 41250, a violation name, and axle 0 at 3250 with mass 7125. The
 * test then looks for those values in what the code under test returns. The export test also
 * switches the workspace before importing, then edits the exported file to check that the import
 * refuses it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Scales.DataBase;
using Scales.Entity;
using Scales.ExportDataManager;
using Scales.Manager;
using Scales.Models;
using Scales.Printer;
using Scales.ViewModel;
using Xunit;

namespace Scales.Tests
{
    public class ReportTests
    {
        /// <summary>
        /// Creates a weighing for the first user of the database, so a new database must already
        /// hold at least one user. It fills the options with the fixed values the tests look for,
        /// saves them, and returns the weighing id that GetReportOptions and GetReportData take.
        /// </summary>
        private static int SaveWeighing(LiteDataBase db, string mark)
        {
            var weighing = db.GetNewWeighing(db.GetUsers()[0]);
            var options = weighing.WeighingOptions;
            options.TruckOptions.TruckRegMark = mark;
            options.Weight = 41250;
            options.ViolationTypeName = "Превышение полной массы";
            options.AxisOptions[0].InReport = true;
            options.AxisOptions[0].Distance = 3250;
            options.AxisOptions[0].ActualMass = 7125;
            options.AxisResults = new List<WeighingPoint>();
            db.SaveOptions(weighing.Id, options, true);
            return weighing.Id;
        }

        [DbFact]
        public void LogPagesNewestFirstAndShowsShortReport()
        {
            using (new TestFolder())
            {
                var db = new LiteDataBase(new WorkSpaceStore.WorkSpaceStore(), new SaveSafe());
                SaveWeighing(db, "А001АА22");
                SaveWeighing(db, "А002АА22");
                SaveWeighing(db, "А003АА22");

                // With three weighings saved in order, newest first is А003, А002, А001; the
                // arguments 1 and 2 are expected to skip one entry and take two, giving А002 then
                // А001.
                var page = db.GetWeighingsLog(new FileterOptions(), 1, 2);

                Assert.Equal(new[] { "А002АА22", "А001АА22" }, page.Select(a => a.RegMark));
                var html = Util.GenerateMiniReport(page[0].options.RegionSelected, page[0].options);
                Assert.Contains("А002АА22", html);
                Assert.Contains("41250", html);
                Assert.Contains("Превышение полной массы", html);
            }
        }

        [DbFact]
        public void ActTemplateRendersTheWeighing()
        {
            using (new TestFolder())
            {
                var db = new LiteDataBase(new WorkSpaceStore.WorkSpaceStore(), new SaveSafe());
                var options = db.GetReportOptions(SaveWeighing(db, "А001АА22"));
                var template = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates", $"Act{RegionType.Tatarstan}.cshtml");

                var html = new ReportViewerViewModel(template, options).HtmlToDisplay;

                Assert.Contains($"АКТ № {options.ActNumber}", html);
                // The stored distance 3250 is expected to be printed as 3.25 in the axle row,
                // beside its mass 7125; interpolating 3.25 makes the expected text use the current
                // culture's decimal separator.
                Assert.Contains($"<td>{3.25}</td><td>7125</td>", html);
                Assert.Contains("41250", html);
            }
        }

        [DbFact]
        public void ReportDataFillsTheAxleLists()
        {
            using (new TestFolder())
            {
                var db = new LiteDataBase(new WorkSpaceStore.WorkSpaceStore(), new SaveSafe());

                var act = db.GetReportData(SaveWeighing(db, "А001АА22"));

                // Thirteen distance slots are expected even though only axle 0 was set, and here
                // the raw 3250 is kept rather than the 3.25 the act shows.
                Assert.Equal(13, act.DistanceBetweenAxles.Count);
                Assert.Equal(3250f, act.DistanceBetweenAxles[0]);
                Assert.Equal(7125, act.ActualMassList[0]);
                Assert.Equal("А001АА22", act.StateNumberVehicle);
            }
        }

        [DbFact]
        public void ExportedWeighingsImportIntoAnotherWorkspaceAndAChangedFileIsRefused()
        {
            using (new TestFolder())
            {
                var store = new WorkSpaceStore.WorkSpaceStore();
                var safe = new SaveSafe();
                var db = new LiteDataBase(store, safe);
                SaveWeighing(db, "А001АА22");
                // The export window's default range: from the first weighing to the last.
                var dates = db.GetExportMaxMinDates();
                var range = new WeighingExportOptionModel { FromDate = dates.MinDate, ToDate = dates.MaxDate };
                new ExportImportManager().Export("log.scaledb", ExportImportDataType.Weighing, db.ExportModel(range, safe.InstanceModel));
                // Pointing the store at ./Other/ after exporting means the Single check below
                // holds only if the log read after import contains just the imported weighing.
                store.SaveWorkSpace(new WorkSpaceModel { Path = "./Other/" });
                var user = db.GetUsers()[0];

                var model = new ExportImportManager().Import<WeighingsExportModel>("log.scaledb", ExportImportDataType.Weighing);
                db.ImportModel(model, user.Id);

                Assert.Equal("А001АА22", db.GetWeighingsLog(new FileterOptions(), 0, 100).Single().RegMark);
                // Changing one digit of the weight in the exported text must make Import return
                // null instead of a model.
                File.WriteAllText("log.scaledb", File.ReadAllText("log.scaledb").Replace("41250", "41251"));
                Assert.Null(new ExportImportManager().Import<WeighingsExportModel>("log.scaledb", ExportImportDataType.Weighing));
            }
        }
    }
}
