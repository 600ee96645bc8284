using System;
using System.IO;
using Scales.Models;
using Scales.ViewModel;

namespace Scales.Printer
{
    /// <summary>
    /// Reports of a weighing: the act of its region (Templates/Act{region}.cshtml) and the short
    /// report of the log (Templates/Short.cshtml), rendered by ReportViewerViewModel.
    /// </summary>
    public static class Util
    {
        public static void PrintReport(RegionType region, WeighingOptions options)
        {
            new ReportViewerViewModel(TemplatePath($"Act{region}.cshtml"), options).PrintWebCommand.Execute(null);
        }

        public static string GenerateMiniReport(RegionType region, WeighingOptions options)
        {
            return new ReportViewerViewModel(TemplatePath("Short.cshtml"), options).HtmlToDisplay;
        }

        private static string TemplatePath(string fileName)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates", fileName);
        }
    }
}
