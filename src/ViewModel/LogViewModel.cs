/*
 * Drives the weighing log window. It reads one page of weighings at a time from the database under
 * the current filter, keeps the paging flags and the page number in step, and opens detail, import
 * and export windows. UpdateLogList recounts rows and replaces PageItems, while UpdatePage refills
 * the existing collection and recounts only when asked. Selecting a row makes the overridden
 * OnPropertyChanged raise the properties that depend on the selection. Child views call
 * UpdateLogList back through their events. Closing the import or export window drops its cached
 * view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Scales.DataBase;
using Scales.Entity;
using Scales.ExportDataManager;
using Scales.Models;
using Scales.Printer;
using Scales.ScalesMath;
using Scales.View;
using Scales.Wpf;

namespace Scales.ViewModel
{
    public class LogViewModel : DataBaseViewModel
    {
        private ICommand _exitCommand;
        private ICommand _exportCommand;
        private ICommand _importCommand;
        private readonly IExportImportManager exportImportManager;
        private readonly IScalesMath _math;
        /// <summary>
        /// Rows per page, used both as the page size and as the offset multiplier in the page
        /// queries.
        /// </summary>
        public const int CountInPage = 100;

        /// <summary>
        /// Zero-based index of the last page. With 250 rows, 249 / 100 = 2. With 100 rows, 99 / 100
        /// = 0. With no rows, -1 / 100 is also 0, because integer division truncates toward zero,
        /// so an empty log still counts as one page.
        /// </summary>
        private int LastPageIndex => (_totalRowsCount - 1) / CountInPage;

        private WeightLabels _LogSelectedItem;
        public FileterOptions FileterOptions { get; set; }
        private LogFormViewWindow logFormWindow;
        private bool _ShowList;
        private ICommand _toStart;
        private ICommand _toEnd;
        private ICommand _prevPage;
        private ICommand _nextPage;
        private int _pageIndex;
        private int _pageCount;
        private WeightLabels _selectedLabel;
        private WeightLabels _selectedItem;
        private int _totalRowsCount;
        /// <summary>
        /// -1 means no row is selected; IndexSelected and DelalsIsVisable both test against it.
        /// </summary>
        private int _logSelectedIndex = -1;
        private ICommand _doubleClick = null;

        private bool _toStartEnable;
        private bool _toPrevEnable;
        private bool _toNextEnable;
        private bool _toEndEnable;
        private ICommand _printSelectedItem = null;
        private ICommand _editLogCommand = null;
        private ExportWindowViewModel _exportWindowViewModelContext;
        private ImportWindowViewModel _importWindowContext;
        private ImportWindow _importWindow;
        private ExportWindow _exportWindow;
        private ObservableCollection<WeightLabels>_pageItems;
        private readonly IUserSaveSafe _saveSafe;
        private readonly IAutoCompleteProvider autoCompleteProvider;
        private string _ReportHmtl;
        public LogViewModel(IDataBase dbm, IExportImportManager exportImportManager, IUserSaveSafe saveSafe, IScalesMath math, IAutoCompleteProvider autoCompleteProvider) : base(dbm)
        {
            this.exportImportManager = exportImportManager;
            this.autoCompleteProvider = autoCompleteProvider;
            _saveSafe = saveSafe;
            _math = math;
            // Must exist before UpdateLogList below, since both the count query and the page query
            // take it.
            FileterOptions =new FileterOptions();
            ToStartEnable = false;
            ToPrevEnable = false;
            ToNextEnable = true;
            ToEndEnable = true;
            UpdateLogList();
        }

        /// <summary>
        /// Recounts rows under the filter and loads page _pageIndex at offset CountInPage *
        /// _pageIndex; e.g. index 2 reads rows 200 to 299. Unlike UpdatePage, it replaces PageItems
        /// with a new collection and does not pull _pageIndex back when it lies past LastPageIndex.
        /// </summary>
        public void UpdateLogList()
        {
            _totalRowsCount = _dbm.GetWeighingsCount(FileterOptions);
            PageCountInt = LastPageIndex + 1;
            List<WeightLabels> weighingsLog = _dbm.GetWeighingsLog(FileterOptions, CountInPage * _pageIndex, CountInPage);
            PageItems = new ObservableCollection<WeightLabels>(weighingsLog);
            // An empty page turns ShowList off, so its inverse ShawLabel shows instead of the
            // list.
            ShowList = PageItems.Count > 0;

            // When there is a single page (index 0 equals LastPageIndex), all four flags come out
            // false.
            ToStartEnable = _pageIndex != 0;
            ToPrevEnable = _pageIndex != 0;
            ToNextEnable = _pageIndex != LastPageIndex;
            ToEndEnable = _pageIndex != LastPageIndex;
        }

        public ICommand ExitCommand
        {
            get { return _exitCommand ?? (_exitCommand = new ExceptionHandlingRelayCommand<Window>(ExitButtonClick)); }
        }

        public ICommand ExportCommand
        {
            get { return _exportCommand ?? (_exportCommand = new ExceptionHandlingRelayCommand(ExportButtonClick)); }
        }

        public ICommand ImportCommand
        {
            get { return _importCommand ?? (_importCommand = new ExceptionHandlingRelayCommand(ImportButtonClick)); }
        }

        public WeightLabels LogSelectedItem
        {
            get { return _LogSelectedItem; }
            set
            {
                _LogSelectedItem = value;
                OnPropertyChanged("LogSelectedItem");               
                OnPropertyChanged("ReportHmtl");
            }
        }

        public int LogSelectedIndex
        {
            get { return _logSelectedIndex; }
            set
            {
                _logSelectedIndex = value;
                OnPropertyChanged("LogSelectedIndex");
            }
        }

        public ICommand DoubleClickCommand
        {
            get { return _doubleClick ?? (_doubleClick = new ExceptionHandlingRelayCommand<WeightLabels>(DoubleClick)); }
        }

        private void DoubleClick(WeightLabels label)
        {
            OpenLogById(label.Id,label.SavedId);
        }

        /// <summary>
        /// Loads the full weighing by database id; saveId is used only in the window title, and
        /// {1:g} formats the date as short date and time in the current culture. Each call opens a
        /// new non-modal window and overwrites logFormWindow.
        /// </summary>
        private void OpenLogById(int id, int saveId)
        {
            var weighing = _dbm.GetWeighing(id);
            var logFormViewModel = new FormViewModel(_dbm, _math, weighing,_saveSafe, autoCompleteProvider);
            // Edits saved from the form raise this event, which reloads the current page here.
            logFormViewModel.UpdateLogList += UpdateLogList;
            logFormWindow = new LogFormViewWindow
            {
                DataContext = logFormViewModel,
                Title = string.Format("Взвешивание №{0} Дата взвешивания: {1:g}", saveId, weighing.WeighingsDate)
            };
            logFormWindow.Show();
        }
    
        /// <summary>
        /// Has no setter; ShowList's setter raises its change notification.
        /// </summary>
        public bool ShawLabel
        {
            get { return !_ShowList; }
        }
        
        public bool ShowList
        {
            get { return _ShowList; }
            set
            {
                _ShowList = value;
                OnPropertyChanged("ShawLabel");
                OnPropertyChanged("ShowList");               
            }
        }

        /// <summary>
        /// Has no setter; the OnPropertyChanged override raises it whenever LogSelectedIndex
        /// changes.
        /// </summary>
        public bool IndexSelected
        {
            get { return _logSelectedIndex != -1; }
        }

        public ICommand PrintSelectedItemCommand
        {
            get { return _printSelectedItem ?? (_printSelectedItem = new ExceptionHandlingRelayCommand(PrintSelectedItem)); }
        }


        public ICommand EditLogCommandCommand
        {
            get { return _editLogCommand ?? (_editLogCommand = new ExceptionHandlingRelayCommand(EditLogCommand)); }
        }

        /// <summary>
        /// Uses LogSelectedItem rather than the index; with nothing selected, reading Id throws.
        /// </summary>
        private void EditLogCommand()
        {
            OpenLogById(LogSelectedItem.Id, LogSelectedItem.SavedId);
        }

        /// <summary>
        /// Looks up the row by LogSelectedIndex in the current page, fetches that row's report
        /// options and prints with the region they carry. An index of -1, or one past the page,
        /// makes the indexer throw. The catch only rethrows, so errors reach the command wrapper.
        /// </summary>
        private void PrintSelectedItem()
        {
            try
            {
                var label = PageItems[LogSelectedIndex];
                var options = _dbm.GetReportOptions(label.Id);               
                Util.PrintReport(options.RegionSelected, options);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #region Paging

        public ICommand ToStartCommand
        {
            get { return _toStart ?? (_toStart = new ExceptionHandlingRelayCommand(ToStart)); }
        }

        private void ToStart()
        {
            _pageIndex = 0;
            UpdatePage();
        }

        public ICommand ToEndCommand
        {
            get { return _toEnd ?? (_toEnd = new ExceptionHandlingRelayCommand(ToEnd)); }
        }

        /// <summary>
        /// UpdatePage's upper-bound clamp also ends here, so both paths load the last page.
        /// </summary>
        private void ToEnd()

        {
            _pageIndex = LastPageIndex;
            UpdatePage();
        }

        public ICommand PrevPageCommand
        {
            get { return _prevPage ?? (_prevPage = new ExceptionHandlingRelayCommand(PrevPage)); }
        }

        private void PrevPage()
        {
            _pageIndex--;
            UpdatePage();
        }

        /// <summary>
        /// Reloads the current page into the existing PageItems. With updateCount it first recounts
        /// rows, which a filter change needs. If _pageIndex is past the last page it defers to
        /// ToEnd, which calls back in with the clamped index. E.g. 150 rows at index 5 gives
        /// LastPageIndex 1, so page 2 is shown. PageNumber is raised before the clamp and again by
        /// the nested call.
        /// </summary>
        private void UpdatePage(bool updateCount = false)
        {
            if (updateCount)
            {
                _totalRowsCount = _dbm.GetWeighingsCount(FileterOptions);
                PageCountInt = LastPageIndex + 1;
            }

            OnPropertyChanged("PageNumber");
            if (_pageIndex > LastPageIndex)
            {
                ToEnd();
                return;
            }

            ToStartEnable = _pageIndex != 0;
            ToPrevEnable = _pageIndex != 0;
            ToNextEnable = _pageIndex != LastPageIndex;
            ToEndEnable = _pageIndex != LastPageIndex;

            List<WeightLabels> weighingsLog = _dbm.GetWeighingsLog(FileterOptions, CountInPage * _pageIndex, CountInPage);

            // Clearing and refilling keeps the same instance, so the bound list gets Reset and Add
            // notifications rather than a replaced PageItems.
            PageItems.Clear();
            weighingsLog.ForEach(a=>PageItems.Add(a));

        }

        public ICommand NextPageCommand
        {
            get { return _nextPage ?? (_nextPage = new ExceptionHandlingRelayCommand(NextPage)); }
        }

        private void NextPage()
        {
            // Going past the last page is pulled back by UpdatePage through ToEnd.
            _pageIndex++;
            UpdatePage();
        }

        /// <summary>
        /// Shown one-based and stored zero-based. Text that fails to parse, or is zero or negative,
        /// selects the first page. E.g. "3" gives index 2 and "abc" gives index 0. A number above
        /// the page count is clamped to the last page by UpdatePage.
        /// </summary>
        public string PageNumber
        {
            get { return (_pageIndex + 1).ToString(); }
            set
            {
                _pageIndex = int.TryParse(value, out var page) && page > 0 ? page - 1 : 0;
                UpdatePage();
                OnPropertyChanged("PageNumber");
            }
        }

        /// <summary>
        /// Raises PageCount, the string form, rather than its own name.
        /// </summary>
        public int PageCountInt
        {
            get { return _pageCount; }
            set
            {
                _pageCount = value;
                OnPropertyChanged("PageCount");
            }
        }

        public string PageCount
        {
            get { return _pageCount.ToString(); }
        }

        public ObservableCollection<WeightLabels> PageItems
        {
            get { return _pageItems; }
            set
            {
                _pageItems = value;
                OnPropertyChanged("PageItems");
            }
        }

        public WeightLabels SelectedLabel
        {
            get { return _selectedLabel; }
            set
            {
                _selectedLabel = value;
                OnPropertyChanged("SelectedLabel");
            }
        }

        public bool ToStartEnable
        {
            get { return _toStartEnable; }
            set
            {
                _toStartEnable = value;
                OnPropertyChanged("ToStartEnable");
            }
        }

        public bool ToPrevEnable
        {
            get { return _toPrevEnable; }
            set
            {
                _toPrevEnable = value;
                OnPropertyChanged("ToPrevEnable");
            }
        }

        public bool ToNextEnable
        {
            get { return _toNextEnable; }
            set
            {
                _toNextEnable = value;
                OnPropertyChanged("ToNextEnable");
            }
        }

        public bool ToEndEnable
        {
            get { return _toEndEnable; }
            set
            {
                _toEndEnable = value;
                OnPropertyChanged("ToEndEnable");
            }
        }

        /// <summary>
        /// The filter changes the row count, so the page is refreshed with a recount, which also
        /// clamps the current page to the new last page.
        /// </summary>
        public bool OnlySaved
        {
            get { return FileterOptions.OnlySaved; }
            set
            {
                FileterOptions.OnlySaved = value;
                UpdatePage(true);
                OnPropertyChanged("OnlySaved");
            }
        }

        #endregion


        #region Экспорт/импорт

        /// <summary>
        /// Built on first read; the export window's Closing handler sets it back to null, so the
        /// next read creates a fresh one.
        /// </summary>
        public ExportWindowViewModel ExportWindowContext
        {
            get
            {
                return _exportWindowViewModelContext ?? (_exportWindowViewModelContext = new ExportWindowViewModel(_dbm, exportImportManager, _saveSafe));
            }
            set { _exportWindowViewModelContext = value; }
        }

        /// <summary>
        /// A read while the field is null builds and caches a new view model through
        /// CreateImportWindow, including its import event subscription.
        /// </summary>
        public ImportWindowViewModel ImportWindowContext
        {
            get
            {
               return _importWindowContext ?? CreateImportWindow();
            }
            set
            {
                _importWindowContext = value;
                OnPropertyChanged("ImportWindow");
            }
        }

        


        #endregion

        /// <summary>
        /// Every LogSelectedIndex change also raises the selection-dependent properties, which are
        /// getters only. The nested calls re-enter this override with other names, so they do not
        /// cascade further.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == "LogSelectedIndex")
            {
                OnPropertyChanged("IndexSelected");
                OnPropertyChanged("DelalsIsVisable");
                OnPropertyChanged("DelalsLabelVisable");
                OnPropertyChanged("TractorWeightReportVisibility");
                OnPropertyChanged("TrailerWeightReportVisibility");
                OnPropertyChanged("ReportHmtl");
            }
        }


        /// <summary>
        /// Same test as IndexSelected, written as &gt;= 0.
        /// </summary>
        public bool DelalsIsVisable
        {
            get { return LogSelectedIndex >= 0; }
        }

        public bool DelalsLabelVisable
        {
            get { return !DelalsIsVisable; }
        }


        /// <summary>
        /// Regenerated on every read from the selected row's options; null when no row is selected.
        /// </summary>
        public string ReportHmtl
        {
            get { return  GetReportHtml(); }
        }

        private string GetReportHtml()
        {
            return LogSelectedItem == null ? null : Util.GenerateMiniReport(LogSelectedItem.options.RegionSelected, LogSelectedItem.options);
        }

        public WeightReportViewModel SelectedTractor
        {
            get { return GetTractorWeightReport();}
        }

        public Visibility TractorWeightReportVisibility
        {
            // Visible only when the selected row has a positive truck process id; Hidden keeps the
            // element's layout space.
            get { return (LogSelectedItem!=null && LogSelectedItem.options.TruckProcessId > 0) ? Visibility.Visible : Visibility.Hidden; }
        }

        public Visibility TrailerWeightReportVisibility
        {
            get { return (LogSelectedItem != null && LogSelectedItem.options.TrailerProcessId >0) ? Visibility.Visible : Visibility.Hidden; }
        }

        /// <summary>
        /// Returns a new view model on each read, carrying only the caption "Truck (kg.)".
        /// </summary>
        private WeightReportViewModel GetTractorWeightReport()
        {
            return new WeightReportViewModel("Грузовик (кг.)");
        }
 
        public WeightReportViewModel SelectedTrailer
        {
            get { return GetTrailerWeightReport(); }
        }

        private WeightReportViewModel GetTrailerWeightReport()
        {
            // Like the tractor report, a new view model per read, captioned "Trailer (kg.)".
            return new WeightReportViewModel("Прицеп (кг.)");
        }

        /// <summary>
        /// Writes the field directly rather than the property, so no change notification is raised.
        /// The new view model's import event is wired to UpdateLogList so imported rows reload the
        /// page.
        /// </summary>
        private ImportWindowViewModel CreateImportWindow()
        {
            ImportWindowViewModel context =
                _importWindowContext =
                    new ImportWindowViewModel(_dbm, exportImportManager, _saveSafe);
            context.import += UpdateLogList;
            return context;
        }

        /// <summary>
        /// The window opens non-modally; Activated brings it forward while its reference is set.
        /// </summary>
        private void ImportButtonClick()
        {
            _importWindow = new ImportWindow();
            _importWindow.Closing += _importWindow_Closing;
            _importWindow.Show();
        }

        /// <summary>
        /// Clears the reference so Activated stops forwarding, and drops the view model so a
        /// reopened window gets a new one with a fresh subscription.
        /// </summary>
        private void _importWindow_Closing(object sender, CancelEventArgs e)
        {
            _importWindow = null;
            ImportWindowContext = null;
        }

        /// <summary>
        /// Fetches the date range from GetExportMaxMinDates and hands it to the export view model
        /// (built lazily if needed) before the window is shown.
        /// </summary>
        private void ExportButtonClick()
        {
            DateRange exportMaxMinDates = _dbm.GetExportMaxMinDates();
            _exportWindow = new ExportWindow();
            ExportWindowContext.DateRange = exportMaxMinDates;
            _exportWindow.Closing += _exportWindow_Closing;
            _exportWindow.Show();
        }

        private void _exportWindow_Closing(object sender, CancelEventArgs e)
        {
            _exportWindow = null;
            ExportWindowContext = null;
        }

        private void ExitButtonClick(Window window)
        {
            window.Close();
        }

        /// <summary>
        /// Public handler with an event signature. An open import window is brought forward first;
        /// only when there is none is an open export window brought forward.
        /// </summary>
        public void Activated(object sender, EventArgs e)
        {
            if (_importWindow != null)
            {
                _importWindow.Activate();
            }
            else if(_exportWindow!=null)
                _exportWindow.Activate();
        }
    }
}
