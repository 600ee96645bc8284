/*
 * Backs a vehicle weighing form by exposing the fields of one WeighingOptions record (_options) as
 * bindable properties that read and write straight through to it. Axis data lives in three
 * parallel collections: AsixContexts holds results, AsixSettings holds per-axis flags and
 * AsixDistance holds the gaps between axes, with AsixSettings and AsixContexts sized 14. Edits to
 * settings or distances are copied into _options.AxisOptions, after which CallMath,
 * UpdateAxisLimitsView and ChangeAxisSettings recompute limits and refresh the view. Weighing runs
 * arrive through SetWeightResults, are stored, and are split into truck and trailer reports at
 * BorderIndex. Saving writes the options, truck and trailer autocomplete records and new road
 * sections, then raises UpdateLogList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using Scales.Manager;
using Scales.Models;
using Scales.Printer;
using Scales.ScalesMath;
using Scales.Wpf;
using Scales.DataBase;
using Scales.Entity;

namespace Scales.ViewModel
{
    /// <summary>
    /// Storage goes through _dbm, which comes from DataBaseViewModel through the base(dbm) call.
    /// Either constructor must leave _options, Weighing and the three axis collections set, because
    /// almost every property reads them without a null check.
    /// </summary>
    public class FormViewModel : DataBaseViewModel
    {
        /// <summary>
        /// Shared record behind nearly every property. It is replaced in NewWeight and in the
        /// loading constructor, and it is never copied, so setters change the stored Weighing's
        /// options in place.
        /// </summary>
        private WeighingOptions _options;
        private readonly IScalesMath _math;
        private IAutoCompleteProvider _autoCompleteProvider;
        /// <summary>
        /// Offset of the seven-item window AsixContexts0..6 into AsixContexts. With 14 contexts,
        /// values 0 to 7 keep AsixContexts6 (offset + 6) within index 13.
        /// </summary>
        private int _startAsixIndex;
        private bool _saveBtnEnable;
        private bool _ptintBtnEnable;
        private bool _notSaved;
        /// <summary>
        /// Set directly by NewWeight, which bypasses the AsixContexts setter and its notification,
        /// and through the setter by the loading constructor.
        /// </summary>
        private ObservableCollection<AxisViewModel> _asixContexts;
        private ICommand _addRoadSection;
        private ICommand _saveRoadSection;
        private ICommand _removeRoadSection;

        public UserModel User { get; set; }

        #region Trucks Properties

        /// <summary>
        /// Raised as the last step of SaveCommandClick(bool), so listeners reload only after
        /// options, autocomplete data and road sections are stored.
        /// </summary>
        public event Action UpdateLogList;

        public int StartAsixIndex
        {
            get { return _startAsixIndex; }
            set
            {
                // The notification is skipped when the value is unchanged, so the window rebinds
                // only on a real scroll.
                if (_startAsixIndex != value)
                {
                    _startAsixIndex = value;
                    AsixContextsChange();
                }
            }
        }

        private ICommand _saveCommand;
        /// <summary>
        /// Each command property creates its command on first read and caches it, so every binding
        /// gets the same instance.
        /// </summary>
        public ICommand SaveCommand => _saveCommand ?? (_saveCommand = new ExceptionHandlingRelayCommand(SaveCommandClick));

        private ICommand _printCommand;
        public ICommand PrintCommand => _printCommand ?? (_printCommand = new ExceptionHandlingRelayCommand(PrintCommandClick));

        private ICommand _tractorOpenAutoCompleteCommand;
        public ICommand TractorOpenAutoCompleteCommand { get { return _tractorOpenAutoCompleteCommand ?? (_tractorOpenAutoCompleteCommand = new ExceptionHandlingRelayCommand(TractorOpenAutoComplete)); } }

        /// <summary>
        /// Opens the tractor popup, whose content is TractorAutoCompleteModel as found by the last
        /// OnTruckMarkChange lookup.
        /// </summary>
        void TractorOpenAutoComplete()
        {
            TractorPopupIsOpen = true;
        }

        private bool _tractorPopupIsOpen;
        public bool TractorPopupIsOpen
        {
            get { return _tractorPopupIsOpen; }
            set { _tractorPopupIsOpen = value; OnPropertyChanged("TractorPopupIsOpen"); }
        }

        private bool _trailerPopupIsOpen;
        public bool TrailerPopupIsOpen
        {
            get { return _trailerPopupIsOpen; }
            set { _trailerPopupIsOpen = value; OnPropertyChanged("TrailerPopupIsOpen"); }
        }

        /// <summary>
        /// Stays Hidden until a registration mark lookup returns a record.
        /// </summary>
        Visibility _tractorAutoCompleteVisibility = Visibility.Hidden;

        public Visibility TractorAutoCompleteVisibility
        {
            get { return _tractorAutoCompleteVisibility; }
            set { _tractorAutoCompleteVisibility = value; OnPropertyChanged("TractorAutoCompleteVisibility"); }
        }

        Visibility _trailerAutoCompleteVisibility = Visibility.Hidden;

        public Visibility TrailerAutoCompleteVisibility
        {
            get { return _trailerAutoCompleteVisibility; }
            set { _trailerAutoCompleteVisibility = value; OnPropertyChanged("TrailerAutoCompleteVisibility"); }
        }

        /// <summary>
        /// Filled by OnTruckMarkChange from _dbm.GetTruckAutoComplete. It is null when the lookup
        /// finds nothing, and TractorAutoCompleteCommandAction reads it without a check, so it must
        /// be non-null when that command runs.
        /// </summary>
        public TruckAutoComplete TractorAutoCompleteModel { get; set; }
        public TrailerAutoComplete TrailerAutoCompleteModel { get; set; }

        private ICommand _tractorAutoCompleteCommand;
        public ICommand TractorAutoCompleteCommand { get { return _tractorAutoCompleteCommand ?? (_tractorAutoCompleteCommand = new ExceptionHandlingRelayCommand(TractorAutoCompleteCommandAction)); } }

        /// <summary>
        /// Copies a stored tractor record into the form. Owner, brand and model are copied only
        /// when their Set flag is on, while address, driver name and licence are copied whenever
        /// present. A blank stored value never overwrites what the user typed. The axis data is
        /// then placed in two passes: trailer slots are shifted, then the leading slots receive the
        /// tractor axes.
        /// </summary>
        void TractorAutoCompleteCommandAction()
        {
            if (TractorAutoCompleteModel.SetTruckOwner && !String.IsNullOrWhiteSpace(TractorAutoCompleteModel.TruckOwner))
                TruckOwner = TractorAutoCompleteModel.TruckOwner;
            if (TractorAutoCompleteModel.SetTruckBrand && !String.IsNullOrWhiteSpace(TractorAutoCompleteModel.TruckBrand))
                TruckBrand = TractorAutoCompleteModel.TruckBrand;
            if (TractorAutoCompleteModel.SetTruckModel && !String.IsNullOrWhiteSpace(TractorAutoCompleteModel.TruckModel))
                TruckModel = TractorAutoCompleteModel.TruckModel;
            if (!String.IsNullOrWhiteSpace(TractorAutoCompleteModel.TruckOwnerAddress))
                TruckOwnerAddress = TractorAutoCompleteModel.TruckOwnerAddress;
            if (!String.IsNullOrWhiteSpace(TractorAutoCompleteModel.DriverName))
                DriverName = TractorAutoCompleteModel.DriverName;
            if (!String.IsNullOrWhiteSpace(TractorAutoCompleteModel.DriverLicenseNumber))
                DriverLicenseNumber = TractorAutoCompleteModel.DriverLicenseNumber;

            // A null or empty list skips both axis passes and the AsixContextsChange refresh, so
            // only the text fields change.
            var axesData = TractorAutoCompleteModel.GetAxisData();
            if (axesData != null && axesData.Count > 0)
            {
                var tractorAxisCount = axesData.Count;

                // This walks the trailer axis settings from the end towards the start. Each
                // visible trailer axis at index + tractorAxisCount has its state copied to index + 1.
                // When tractorAxisCount is 1, the copy lands on the same slot.
                for (int index = AsixSettings.Count - 1 - tractorAxisCount; index >= 0; index--)
                {
                    // Traced with 14 slots and tractorAxisCount 3: the first step, index 10, reads
                    // slot 13 and writes slot 11, and the last step, index 0, reads slot 3 and
                    // writes slot 1. Only trailer slots that are visible are copied, and their
                    // Visible and Type are copied along with the flags.
                    var asixSetting = AsixSettings[index + tractorAxisCount];
                    if (asixSetting.Type == AxisType.Trailer)
                    {
                        var moveToAxis = AsixSettings[index + 1];
                        if (asixSetting.Visible == Visibility.Visible)
                        {
                            moveToAxis.IsBiaxial = asixSetting.IsBiaxial;
                            AsixSettings[index + 1].IsPneumatics = asixSetting.IsPneumatics;
                            AsixSettings[index + 1].AutoCalcStandard = asixSetting.AutoCalcStandard;
                            AsixSettings[index + 1].Value = asixSetting.Value;
                            AsixSettings[index + 1].Visible = asixSetting.Visible;
                            AsixSettings[index + 1].Type = asixSetting.Type;
                        }
                    }
                }

                // Slot index and list index advance together. A slot that is not visible is
                // skipped, and its tractor record is dropped rather than moved to the next slot.
                for (int index = 0; index < axesData.Count; index++)
                {
                    var axisData = axesData[index];
                    var axisSettings = AsixSettings[index];
                    // Slot i's distance is the gap after axis i. When i is past the end of
                    // AsixDistance, there is no gap to write.
                    var distance = index < AsixDistance.Count ? AsixDistance[index] : null;
                    if (axisSettings.Visible == Visibility.Visible)
                    {
                        axisSettings.IsBiaxial = axisData.IsBiaxial;
                        axisSettings.IsPneumatics = axisData.IsPneumatics;
                        if (distance != null) distance.IntValue = axisData.Distance;
                        axisSettings.Visible = Visibility.Visible;
                        axisSettings.Type = axisData.Type;
                    }
                }

                // The window refresh runs only when a Work view model is attached. Work is not
                // assigned in this class.
                if (Work != null)
                {
                    AsixContextsChange();
                }
            }
        }

        private ICommand _trailerOpenAutoComplete;
        public ICommand TrailerOpenAutoCompleteCommand
        {
            get { return _trailerOpenAutoComplete ?? (_trailerOpenAutoComplete = new ExceptionHandlingRelayCommand(TrailerOpenAutoComplete)); }
        }

        void TrailerOpenAutoComplete()
        {
            TrailerPopupIsOpen = true;
        }

        private ICommand _trailerAutoComplete;
        public ICommand TrailerAutoCompleteCommand { get { return _trailerAutoComplete ?? (_trailerAutoComplete = new ExceptionHandlingRelayCommand(TrailerAutoComplete)); } }

        /// <summary>
        /// Copies a stored trailer record into the form. All four text fields need both their Set
        /// flag and a non-blank value. The axes are written starting at the first slot whose Type
        /// is not Truck.
        /// </summary>
        void TrailerAutoComplete()
        {
            if (TrailerAutoCompleteModel.SetTrailerOwner && !String.IsNullOrWhiteSpace(TrailerAutoCompleteModel.TrailerOwner))
                TrailerOwner = TrailerAutoCompleteModel.TrailerOwner;
            if (TrailerAutoCompleteModel.SetTrailerOwnerAddress && !String.IsNullOrWhiteSpace(TrailerAutoCompleteModel.TrailerOwnerAddress))
                TrailerOwnerAddress = TrailerAutoCompleteModel.TrailerOwnerAddress;
            if (TrailerAutoCompleteModel.SetTrailerModel && !String.IsNullOrWhiteSpace(TrailerAutoCompleteModel.TrailerModel))
                TrailerModel = TrailerAutoCompleteModel.TrailerModel;
            if (TrailerAutoCompleteModel.SetTrailerBrand && !String.IsNullOrWhiteSpace(TrailerAutoCompleteModel.TrailerBrand))
                TrailerBrand = TrailerAutoCompleteModel.TrailerBrand;

            var axesData = TrailerAutoCompleteModel.GetAxisData();
            if (axesData != null)
            {
                var trailerCount = axesData.Count;
                // If every slot has Type Truck, the search never breaks and indexStart stays 0, so
                // the trailer data is written from slot 0.
                var indexStart = 0;
                for (int index = 0; index < AsixSettings.Count; index++)
                {
                    var asixSetting = AsixSettings[index];
                    if (asixSetting.Type != AxisType.Truck)
                    {
                        indexStart = index;
                        break;
                    }
                }

                // Traced with two truck slots (0 and 1): indexStart becomes 2, and a three-axis
                // trailer record fills slots 2 to 4 using list indexes 0 to 2. An empty list runs
                // no steps. Unlike the tractor path, nothing here raises AsixContextsChange.
                var indexAxisData = 0;
                // There is no bounds check against AsixSettings. Trailer data longer than the
                // remaining slots would throw past slot 13; that exception is left to
                // ExceptionHandlingRelayCommand. Slot 13 has no distance after it.
                for (int index = indexStart; index < axesData.Count + indexStart; index++)
                {
                    var axisData = axesData[indexAxisData];
                    var distance = index < AsixDistance.Count ? AsixDistance[index] : null;
                    var axisSettings = AsixSettings[index];
                    if (axisSettings.Visible == Visibility.Visible)
                    {
                        axisSettings.IsBiaxial = axisData.IsBiaxial;
                        axisSettings.IsPneumatics = axisData.IsPneumatics;
                        if (distance != null) distance.IntValue = axisData.Distance;
                        axisSettings.Visible = Visibility.Visible;
                        axisSettings.Type = axisData.Type;
                    }

                    indexAxisData++;
                }
            }
        }
        
        /// <summary>
        /// Saves with save set to true before printing. The report region is taken from the global
        /// settings, not from _options.RegionSelected.
        /// </summary>
        private void PrintCommandClick()
        {
            SaveCommandClick(true);
            var mainRegion = _dbm.GetGlobalSettings().RegionSelected;
            Util.PrintReport(mainRegion, _options);
        }

        /// <summary>
        /// Final save followed by a confirmation message. Exceptions from the save prevent the
        /// message, because the command wrapper receives them before MessageBox.Show runs.
        /// </summary>
        public void SaveCommandClick()
        {
            SaveCommandClick(true);
            MessageBox.Show("Данные успешно сохранены.");
        }

        /// <summary>
        /// Raises AsixContexts0, AsixContexts1 and so on, up to WorkViewModel.AxisCount names, so
        /// the windowed properties are read again at the current StartAsixIndex.
        /// </summary>
        void AsixContextsChange()
        {
            for (int i = 0; i < WorkViewModel.AxisCount; i++)
            {
                OnPropertyChanged(string.Format("AsixContexts{0}", i));
            }
        }

        /// <summary>
        /// False after NewWeight. It becomes true once results arrive (SetWeightResults) or when an
        /// existing weighing is loaded.
        /// </summary>
        public bool SaveBtnEnable
        {
            get { return _saveBtnEnable; }
            set { _saveBtnEnable = value;
                OnPropertyChanged("SaveBtnEnable");
            }
        }

        /// <summary>
        /// The name is spelled PtintBtnEnable in both the property and its notification string, so
        /// bindings must use that spelling.
        /// </summary>
        public bool PtintBtnEnable
        {
            get { return _ptintBtnEnable; }
            set { _ptintBtnEnable = value;
                OnPropertyChanged("PtintBtnEnable");
            }
        }

        public ObservableCollection<AxisViewModel> AsixContexts
        {
            get { return _asixContexts; }
            set
            {
                _asixContexts = value;
                OnPropertyChanged("AsixContexts");
            }
        }

        /// <summary>
        /// The stored weighing record. Its WeighingOptions becomes _options, and Date, Time and
        /// WeightNumber read it directly.
        /// </summary>
        public WeighingModel Weighing { get; set; }
        #endregion

        /// <summary>
        /// Fresh-form constructor. User has to be assigned before NewWeight, because NewWeight
        /// passes it to _dbm.GetNewWeighing.
        /// </summary>
        public FormViewModel(IDataBase dbm,IUserSaveSafe safe, IScalesMath math, IAutoCompleteProvider autoCompleteProvider):base(dbm)
        {
            _math = math;
            _autoCompleteProvider = autoCompleteProvider;
            User = safe.User;
            NewWeight();
        }

        /// <summary>
        /// Loading constructor for a stored weighing. Truck and Trailer reports are created first,
        /// and BorderIndex is taken from the options, because the progress loaded below is pushed
        /// into those reports at that border. NotSaved mirrors the record's Saved flag.
        /// </summary>
        public FormViewModel(IDataBase dbm, IScalesMath math, WeighingModel weighing, IUserSaveSafe safe, IAutoCompleteProvider autoCompleteProvider):base(dbm)
        {
            _math = math;
            PtintBtnEnable = true;
            SaveBtnEnable = true;
            NotSaved = !weighing.Saved;
            Trailer = new WeightReportViewModel("Прицеп (кг.)");
            Truck = new WeightReportViewModel("Грузовик (кг.)");
            _autoCompleteProvider = autoCompleteProvider;
            User = safe.User;
            Weighing = weighing;
            _options = Weighing.WeighingOptions;
            BorderIndex = _options.BorderIndex;

            // Fourteen result contexts indexed 0 to 13. Axis numbers are filled in only on the
            // shared-run branch below.
            List<AxisViewModel> axisViewModels = Enumerable.Range(0, 14).Select(a => new AxisViewModel(a)).ToList();

            var truckProcessId = _options.TruckProcessId;
            var trailerProcessId = _options.TrailerProcessId;

            // Differing ids mean truck and trailer were weighed in separate runs. Each run is then
            // loaded into its own report: the truck from position 0 and the trailer at
            // BorderIndex. An id of 0 means that part has no stored run, and its report stays
            // empty.
            if (truckProcessId != trailerProcessId)
            {
                if (truckProcessId !=0)
                {
                var results = _dbm.GetWeighingProgress(truckProcessId);
                if (results != null)
                {
                    Truck.SetData(results,0); 
                }
                }
                if (trailerProcessId!=0)
                {
                var results = _dbm.GetWeighingProgress(trailerProcessId);
                if (results != null)
                {
                    Trailer.SetData(results,BorderIndex);
                }
                }
            }
            else
            {
                // Equal ids mean one run covered both parts, and SetWeighingResults splits its
                // points at BorderIndex. This branch dereferences results without the null check
                // used above.
                var results = _dbm.GetWeighingProgress(trailerProcessId);
                SetWeighingResults(results,BorderIndex);

                foreach (var result in results)
                {
                    // Each axis has two point positions, and only the even one carries the work
                    // number. Position 4 gives axis 2 and sets its number, while position 5 also
                    // maps to axis 2 but changes nothing.
                    var position = result.Position;
                    var index = position/2;
                    AxisViewModel axis = axisViewModels[index];
                    if (position%2 == 0)
                    {
                        axis.AxisNumber = result.WorkNumber ?? 0;
                        axis.WithNumbers = true;
                    }
                }
            }

            AsixContexts = new ObservableCollection<AxisViewModel>(axisViewModels);

            // Tatarstan takes distances in metres, the other regions in millimetres, as DistanceLabel shows.
            var distnceFormat = _options.RegionSelected == RegionType.Tatarstan ? DistanceFormat.Meters : DistanceFormat.Millimeters;
            // One distance per stored AxisOptions entry, seeded from its Distance. The handler is
            // attached after construction, so the seeded values do not trigger UpdateAxisDistance.
            List<AsixDistance> asixDistance = _options.AxisOptions.Select((a,i) => new AsixDistance(i, distnceFormat, a.Distance){ Enable = true }).ToList();
            asixDistance.ForEach(a => a.PropertyChanged += UpdateAxisDistance);

            // On this constructor nothing has set _asixDistance yet, so the first branch runs. Its
            // setter raises AsixDistance and calls ChangeDistance.
            if (AsixDistance == null)
            {
                AsixDistance = new ObservableCollection<AsixDistance>(asixDistance);
            }
           else
            {
                AsixDistance.Clear();
                asixDistance.ForEach(a => AsixDistance.Add(a));
            }

            // RoadSections is a separate collection from _options.RoadSections. AddRoadSetion and
            // RemoveRoadSection update both lists.
            RoadSections = new ObservableCollection<RoadSectionModel>(_options.RoadSections);

            // Settings are rebuilt from the stored flags and limits. Visible and Type keep the
            // AxisSettings defaults until SetAxisCount runs.
            var asixSettings = _options.AxisOptions.Select((a, i) => new AxisSettings(i) {  IsBiaxial = a.IsBiaxial,  IsPneumatics = a.IsPneumatics, PermissibleStandard = a.PermissibleStandard,SpecialResolution = _options.IsSpecialResolutionEnable, Enable = true }).ToList();
            AsixSettings = new ObservableCollection<AxisSettings>(asixSettings);
            // Pushes the stored special-resolution flag into every axis and resets each
            // PermissibleStandard to its AutoCalcStandard.
            OnChangeSpecialResolution(_options.IsSpecialResolutionEnable);
            // A weighing saved before any axis count was set has both counts at zero. In that case
            // the visibility and type of the axes are left at the AxisSettings defaults. This also
            // runs before the handlers are attached, so the stored results are not recomputed.
            if (_options.TrailerAxisCount + _options.TruckAxisCount != 0) SetAxisCount(_options.TruckAxisCount, _options.TrailerAxisCount);
            asixSettings.ForEach(a =>
            {
                a.PropertyChanged += UpdateAxisSettings;
            });


            // One broad notification pass so the view reads every field of the loaded _options.
            UpdateAllProperties();
        }

        /// <summary>
        /// Resets the form for a new weighing. AsixContexts, AsixSettings and AsixDistance are
        /// reused when they already exist (cleared and refilled), so views bound to those
        /// collections stay attached. New Truck and Trailer reports and a new weighing record from
        /// _dbm replace the old ones.
        /// </summary>
        public void NewWeight()
        {
            PtintBtnEnable = false;
            SaveBtnEnable = false;
            NotSaved = true;
            Trailer = new WeightReportViewModel("Прицеп (кг.)");
            Truck = new WeightReportViewModel("Грузовик (кг.)");

            // The contexts are created on the first call and only cleared on later calls.
            if (_asixContexts == null)
            {
                List<AxisViewModel> axisViewModels = Enumerable.Range(0, 14).Select(a => new AxisViewModel(a)).ToList();
                _asixContexts = new ObservableCollection<AxisViewModel>(axisViewModels);
            }
            else
            {
                foreach (var axis in _asixContexts)
                {
                    axis.Clear();
                }
            }
            AsixContextsChange();
            Weighing = _dbm.GetNewWeighing(User);
            _options = Weighing.WeighingOptions;

            // Fresh settings with default flags, each with its handler attached. Because nothing
            // changes them here, no recomputation runs during the reset.
            var axes = Enumerable.Range(0, 14).Select((a, i) => new AxisSettings(i){ Enable = true }).ToList();
            axes.ForEach(a =>
            {
                a.PropertyChanged += UpdateAxisSettings;
            });
            // AsixSettings is an auto property that raises no notification. After the first call
            // it is refilled rather than replaced, so existing bindings see the Clear and Add
            // events.
            if (AsixSettings == null)
            {
                AsixSettings = new ObservableCollection<AxisSettings>(axes);
            }
            else
            {
                AsixSettings.Clear();
                axes.ForEach(a =>
                {
                    AsixSettings.Add(a);
                });
            }

            var globalSettings = _dbm.GetGlobalSettings();
            var distnceFormat = globalSettings.RegionSelected == RegionType.Tatarstan ? DistanceFormat.Meters : DistanceFormat.Millimeters;
            // Thirteen zero gaps, one between each pair of the 14 axes. Unlike the loading
            // constructor, the unit comes from the global region setting.
            List<AsixDistance> asixDistance = Enumerable.Range(0, 13).Select((a,i) => new AsixDistance(i, distnceFormat,0){ Enable = true }).ToList();
            asixDistance.ForEach(a => a.PropertyChanged += UpdateAxisDistance);
            if (AsixDistance == null)
            {
                AsixDistance = new ObservableCollection<AsixDistance>(asixDistance );
            }
            else
            {
                AsixDistance.Clear();
                asixDistance.ForEach(a => AsixDistance.Add(a));
            }

            RoadSections = new ObservableCollection<RoadSectionModel>(_options.RoadSections);

            UpdateAllProperties();
        }

        public bool NotSaved
        {
            get { return _notSaved; }
            set
            {
                _notSaved = value;
                OnPropertyChanged("NotSaved");
            }
        }

        public WorkViewModel Work { get; set; }

        /// <summary>
        /// Computed on every read. Nothing here raises a notification for it when Work changes.
        /// </summary>
        public Visibility IsNewWeightVisibility => Work == null ? Visibility.Collapsed : Visibility.Visible;
        
        /// <summary>
        /// Reacts only to the property names in _reMathProperties. It writes the axis's visibility
        /// and flags into the AxisOptions entry with the same Index, which must therefore be within
        /// _options.AxisOptions. The user's limit is copied only in special-resolution or
        /// manual-limits mode. Errors from the refresh are shown to the user rather than rethrown,
        /// so a failed recomputation leaves the edit in place.
        /// </summary>
        private void UpdateAxisSettings(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (sender is AxisSettings && _reMathProperties.Contains(e.PropertyName))
            {
                var axisSetting = (AxisSettings)sender;
                var axisOption = _options.AxisOptions[axisSetting.Index];
                axisOption.UsedAxis = axisSetting.Visible == System.Windows.Visibility.Visible;
                axisOption.IsBiaxial = axisSetting.IsBiaxial;
                axisOption.IsPneumatics = axisSetting.IsPneumatics;
                if (IsSpecialResolutionEnable || IsManualLimits)
                {
                    axisOption.PermissibleStandardAvailabilityPermits = axisSetting.PermissibleStandard;
                }

                try
                {
                    CallMath();
                    UpdateAxisLimitsView();
                    ChangeAxisSettings();                   
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Recomputes limits from the contexts, BorderIndex and _options. A failure inside the math
        /// is logged and reported, and the InReport marking still runs.
        /// </summary>
        private void CallMath()
        {
            try
            {
                _math.MathWeightingLimits(AsixContexts.ToList(), BorderIndex, _options);
            }
            catch (Exception exception)
            {
                Logger.WriteLog(exception);
                MessageBox.Show("Math Exception in Log File");
            }
            // Marks every axis that has a nonzero gap after it, together with the following axis.
            // For distances 3000, 0, 2000, axes 0, 1, 2 and 3 are marked. Flags are only set here
            // and never cleared.
            for (int i = 0; i < _options.AxisOptions.Count; i++)
            {
                var axisOption = _options.AxisOptions[i];
                if (axisOption.Distance != 0)
                {
                    axisOption.InReport = true;
                    if (_options.AxisOptions.Count > i + 1)
                    {
                        _options.AxisOptions[i + 1].InReport = true;
                    }
                    Console.WriteLine(string.Format("In Report {0}", i));
                    Console.WriteLine(string.Format("In Report {0}", i + 1));
                }
            }
        }

        /// <summary>
        /// Copies each axis's computed limit into AutoCalcStandard. The special-resolution limit is
        /// used when that mode is on, and the standard limit otherwise. _options.AxisOptions must
        /// have at least as many entries as AsixSettings.
        /// </summary>
        private void UpdateAxisLimitsView()
        {
            for (int i = 0; i < AsixSettings.Count; i++)
            {
                AxisSettings axisSetting = AsixSettings[i];
                var axisOption = _options.AxisOptions[i];
                var val = IsSpecialResolutionEnable ? axisOption.PermissibleStandardAvailabilityPermits : axisOption.PermissibleStandard;

                axisSetting.AutoCalcStandard = val;
            }
            OnPropertyChanged(nameof(SpecialResolutionNorm));
            OnPropertyChanged(nameof(WeightE));
            OnPropertyChanged("Weight");
        }

        /// <summary>
        /// Reacts to any property change of an AsixDistance, not filtered by name. It stores
        /// IntValue as that axis's Distance and recomputes, but it does not raise the AxisSettings
        /// notifications.
        /// </summary>
        private void UpdateAxisDistance(object sender,System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (sender is AsixDistance)
            {
                var axisDistance = (AsixDistance) sender;
                var axisoption = _options.AxisOptions[axisDistance.Index];
                axisoption.Distance = axisDistance.IntValue;
                CallMath();
                UpdateAxisLimitsView();
            }
        }

        public string Date
        {
            get
            {
                {
                    // The date part formatted with the short pattern "d" of the current culture.
                    return Weighing.WeighingsDate.Date.ToString("d");
                }
            }
        }

        /// <summary>
        /// 24-hour hours and minutes, for example 14:05.
        /// </summary>
        public string Time { get { return Weighing.WeighingsDate.ToString("HH:mm"); } }

        /// <summary>
        /// Names outside this list, such as Type, leave the limits unchanged when an AxisSettings
        /// raises them.
        /// </summary>
        private List<string> _reMathProperties = new List<string> {"Value", "IsPneumatics", "IsBiaxial", "Visible"};
        /// <summary>
        /// Read from Weighing rather than _options. SaveCommandClick raises this notification after
        /// each save.
        /// </summary>
        public string WeightNumber => Weighing.WeighingOptions.ActNumber.ToString();

        /// <summary>
        /// The weigher fields are written to _options and also stored at once through
        /// _dbm.SaveValue on every set.
        /// </summary>
        public string WeigherName
        {
            get { return _options.WeigherName; }
            set
            {
                _options.WeigherName = value;
                _dbm.SaveValue("WeigherName",value);
                OnPropertyChanged(nameof(WeigherName));
            }
        }

        public string WeigherPlace
        {
            get { return _options.WeigherPlace; }
            set
            {
                _options.WeigherPlace = value;
                _dbm.SaveValue("WeigherPlace", value);
                OnPropertyChanged(nameof(WeigherPlace));
            }
        }

        public string WeigherPlaceOwner
        {
            get { return _options.WeigherPlaceOwner; }
            set
            {
                _options.WeigherPlaceOwner = value;
                _dbm.SaveValue("WeigherPlaceOwner", value);
                OnPropertyChanged(nameof(WeigherPlaceOwner));
            }
        }

        private WeightReportViewModel _truck;
        public WeightReportViewModel Truck
        {
            get { return _truck; }
            set { _truck = value; OnPropertyChanged("Truck");}
        }

        private WeightReportViewModel _trailer;
        public WeightReportViewModel Trailer
        {
            get { return _trailer; }
            set { _trailer = value;OnPropertyChanged("Trailer");}
        }

        /// <summary>
        /// Reads the global settings on every access and returns the metre caption for Tatarstan
        /// and the millimetre caption otherwise, matching the unit chosen for AsixDistance.
        /// </summary>
        public string DistanceLabel
        {
            get
            {
                var globalSettings = _dbm.GetGlobalSettings();

                if (globalSettings.RegionSelected == RegionType.Tatarstan)
                    return " осями, м:";
                return " осями, мм:";
            }
        }

        public bool IsManualLimits
        {
            get { return _options.IsManualLimits; }
            set
            {
                _options.IsManualLimits = value;
                OnChangeIsManualLimits(value);
                OnPropertyChanged(nameof(IsManualLimits));
                OnPropertyChanged(nameof(IsAxisLimitTextBoxEnable));
            }
        }

        /// <summary>
        /// Gives every axis the new mode and resets its PermissibleStandard to the current computed
        /// value. An exception is only written to the console, and axes after the failing one are
        /// left unchanged.
        /// </summary>
        private void OnChangeIsManualLimits(bool isManualLimits)
        {
            try
            {
                foreach (var axisSetting in AsixSettings)
                {
                    axisSetting.IsManualLimits = isManualLimits;
                    axisSetting.PermissibleStandard = axisSetting.AutoCalcStandard;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public bool IsSpecialResolutionEnable
        {
            get { return _options.IsSpecialResolutionEnable; }
            set
            {
                _options.IsSpecialResolutionEnable = value;
                OnChangeSpecialResolution(value);
                OnPropertyChanged(nameof(IsSpecialResolutionEnable));
                OnPropertyChanged(nameof(IsAxisLimitTextBoxEnable));
            }
        }

        /// <summary>
        /// Both mode setters raise this notification, since it depends on both modes.
        /// </summary>
        public bool IsAxisLimitTextBoxEnable => IsSpecialResolutionEnable || IsManualLimits;

        /// <summary>
        /// Same reset as OnChangeIsManualLimits, applied to the special-resolution flag.
        /// </summary>
        private void OnChangeSpecialResolution(bool specialResolutionEnable)
        {
            try
            {
                foreach (var axisSetting in AsixSettings)
                {
                    axisSetting.SpecialResolution = specialResolutionEnable;
                    axisSetting.PermissibleStandard = axisSetting.AutoCalcStandard;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public string SpecialResolutionNumber {
            get { return  _options.SpecialResolutionOptions.SpecialResolutionNumber; }
            set
            {
                _options.SpecialResolutionOptions.SpecialResolutionNumber = value;
                OnPropertyChanged("SpecialResolutionNumber");
            }
        }
        
        public DateTime SpecialResolutionDate {
            get { return _options.SpecialResolutionOptions.SpecialResolutionDate; }
            set
            {
                _options.SpecialResolutionOptions.SpecialResolutionDate = value;
                OnPropertyChanged(nameof(SpecialResolutionDate));
            }
        }

        public DateTime SpecialResolutionIssueDate {
            get { return _options.SpecialResolutionOptions.SpecialResolutionIssueDate; }
            set
            {
                _options.SpecialResolutionOptions.SpecialResolutionIssueDate = value;
                OnPropertyChanged(nameof(SpecialResolutionIssueDate));
            }
        }

        /// <summary>
        /// The getter shows the limit for the active mode, but the setter always writes the
        /// special-resolution limit. Convert.ToInt32 turns null into 0 and throws on non-numeric
        /// text, before any notification.
        /// </summary>
        public string SpecialResolutionNorm
        {
            get { return IsSpecialResolutionEnable ? _options.PermissibleStandardAvailabilityPermits.ToString() : _options.PermissibleStandard.ToString(); }
            set
            {
                _options.PermissibleStandardAvailabilityPermits = Convert.ToInt32(value);
                OnPropertyChanged("SpecialResolutionNorm");
                CallMath();
                UpdateAxisLimitsView();
            }
        }

        public int WeightSumm
        {
            get { return _options.Weight;}
            set
            {
                _options.Weight = value;
                OnPropertyChanged(nameof(WeightSumm));
                OnPropertyChanged(nameof(WeightSummText));
            }
        }

        /// <summary>
        /// For a weight of 40000 this reads "40000 кг.". It is raised together with WeightSumm.
        /// </summary>
        public string WeightSummText => _options.Weight + " кг.";

        public string DriverName
        {
            get { return _options.TruckOptions.DriverName; }
            set
            {
                _options.TruckOptions.DriverName = value;
                OnPropertyChanged(nameof(DriverName));
            }
        }

        private AutoCompleteDriverLicenseNumber _autoCompleteDriverLicenseNumber;

        /// <summary>
        /// Choosing an entry fills DriverName. Clearing the selection (null) leaves the name as it
        /// is.
        /// </summary>
        public AutoCompleteDriverLicenseNumber AutoCompleteDriverLicenseNumber
        {
            get { return _autoCompleteDriverLicenseNumber; }
            set
            {
                _autoCompleteDriverLicenseNumber = value;
                if (value != null)
                {
                    DriverName = value.DriverName;
                }

                OnPropertyChanged(nameof(AutoCompleteDriverLicenseNumber));
            }
        }

        public string DriverLicenseNumber
        {
            get { return _options.TruckOptions.DriverLicenseNumber; }
            set
            {
                _options.TruckOptions.DriverLicenseNumber = value;
                OnPropertyChanged(nameof(DriverLicenseNumber));
            }
        }

        public string TruckOwner
        {
            get { return _options.TruckOptions.TruckOwner; }
            set
            {
                _options.TruckOptions.TruckOwner = value;
                OnPropertyChanged(nameof(TruckOwner));
            }
        }

        AutoCompleteOwner _selectedTruckOwner;

        /// <summary>
        /// Choosing an owner fills TruckOwnerAddress, while the owner name itself is bound
        /// separately.
        /// </summary>
        public AutoCompleteOwner SelectedTruckOwner
        {
            get { return _selectedTruckOwner; }
            set
            {
                _selectedTruckOwner = value;
                if (value != null)
                {
                    TruckOwnerAddress = value.Address;
                }

                OnPropertyChanged(nameof(SelectedTruckOwner));
            }
        }


        private AutoCompleteBrandModel _tractorSelectedBrandModel;

        public AutoCompleteBrandModel TractorSelectedBrandModel
        {
            get { return _tractorSelectedBrandModel; }
            set
            {
                _tractorSelectedBrandModel = value; OnPropertyChanged(nameof(TractorSelectedBrandModel));
            }
        }

        private AutoCompleteBrandModel _trailerSelectedBrandModel;

        public AutoCompleteBrandModel TrailerSelectedBrandModel
        {
            get { return _trailerSelectedBrandModel; }
            set
            {
                _trailerSelectedBrandModel = value; OnPropertyChanged(nameof(TrailerSelectedBrandModel));
            }
        }

        public string TruckOwnerAddress
        {
            get { return _options.TruckOptions.TruckOwnerAddress; }
            set
            {
                _options.TruckOptions.TruckOwnerAddress = value;
                OnPropertyChanged(nameof(TruckOwnerAddress));
            }
        }

        /// <summary>
        /// Each change of the mark runs the autocomplete lookup. The untrimmed text is stored,
        /// while the trimmed text is used for the lookup.
        /// </summary>
        public string TruckRegMark
        {
            get { return _options.TruckOptions.TruckRegMark; }
            set
            {
                _options.TruckOptions.TruckRegMark = value;
                OnTruckMarkChange(value);
                OnPropertyChanged(nameof(TruckRegMark));
            }
        }

        /// <summary>
        /// regMark must not be null, because Trim runs first. A blank mark skips the lookup and
        /// leaves the previous model and popup visibility as they were.
        /// </summary>
        void OnTruckMarkChange(string regMark)
        {
            regMark = regMark.Trim();
            if (!string.IsNullOrWhiteSpace(regMark))
            {
                TractorAutoCompleteModel = _dbm.GetTruckAutoComplete(regMark);
                OnPropertyChanged(nameof(TractorAutoCompleteModel));

                TractorAutoCompleteVisibility = TractorAutoCompleteModel == null ? Visibility.Hidden : Visibility.Visible;
            }
        }

        /// <summary>
        /// Same lookup as the truck one, against trailer records.
        /// </summary>
        void OnTrailerMarkChange(string regMark)
        {
            regMark = regMark.Trim();
            if (!string.IsNullOrWhiteSpace(regMark))
            {
                TrailerAutoCompleteModel = _dbm.GetTrailerAutoComplete(regMark);
                OnPropertyChanged(nameof(TrailerAutoCompleteModel));

                TrailerAutoCompleteVisibility = TrailerAutoCompleteModel == null ? Visibility.Hidden : Visibility.Visible;
            }
        }

        public string TruckBrand
        {
            get { return _options.TruckOptions.TruckBrand; }
            set
            {
                _options.TruckOptions.TruckBrand = value;
                OnPropertyChanged(nameof(TruckBrand));
            }
        }

        public string TruckModel
        {
            get { return _options.TruckOptions.TruckModel; }
            set
            {
                _options.TruckOptions.TruckModel = value;
                OnPropertyChanged(nameof(TruckModel));
            }
        }

        private string _trailerSelectedRegMark;

        public string TrailerSelectedRegMark
        {
            get { return _trailerSelectedRegMark; }
            set
            {
                _trailerSelectedRegMark = value; OnPropertyChanged(nameof(TrailerSelectedRegMark));
            }
        }

        public string TrailerRegMark
        {
            get { return _options.TrailerOptions.TrailerRegMark; }
            set
            {
                _options.TrailerOptions.TrailerRegMark = value;
                OnTrailerMarkChange(value);
                OnPropertyChanged(nameof(TrailerRegMark));
            }
        }

        /// <summary>
        /// Lets the road-section window take this instance as its DataContext in AddRoadSection.
        /// </summary>
        public FormViewModel Self => this;

        public string TrailerOwner
        {
            get { return _options.TrailerOptions.TrailerOwner; }
            set
            {
                _options.TrailerOptions.TrailerOwner = value;
                OnPropertyChanged(nameof(TrailerOwner));
            }
        }

        AutoCompleteOwner _selectedTrailerOwner;

        public AutoCompleteOwner SelectedTrailerOwner
        {
            get { return _selectedTrailerOwner; }
            set
            {
                _selectedTrailerOwner = value;
                if (value != null)
                {
                    TrailerOwnerAddress = value.Address;
                }

                OnPropertyChanged(nameof(SelectedTrailerOwner));
            }
        }
        
        
        public string TrailerOwnerAddress
        {
            get { return _options.TrailerOptions.TrailerOwnerAddress; }
            set
            {
                _options.TrailerOptions.TrailerOwnerAddress = value;
                OnPropertyChanged(nameof(TrailerOwnerAddress));
            }
        }

        public string TrailerBrand
        {
            get { return _options.TrailerOptions.TrailerBrand; }
            set
            {
                _options.TrailerOptions.TrailerBrand = value;
                OnPropertyChanged(nameof(TrailerBrand));
            }
        }

        public string TrailerModel
        {
            get { return _options.TrailerOptions.TrailerModel; }
            set
            {
                _options.TrailerOptions.TrailerModel = value;
                OnPropertyChanged(nameof(TrailerModel));
            }
        }
        
        private ObservableCollection<AsixDistance> _asixDistance;
        /// <summary>
        /// Replacing the collection raises both AsixDistance and the per-item AsixDistanceN names.
        /// </summary>
        public ObservableCollection<AsixDistance> AsixDistance
        {
            get { return _asixDistance; }
            set
            {
                _asixDistance = value;
                OnPropertyChanged("AsixDistance");
                ChangeDistance();
            }
        }

        /// <summary>
        /// The two cargo flags are complementary: writing false to one selects the other, and both
        /// are raised.
        /// </summary>
        public bool CargoTypeDivisible
        {
            get { return _options.CargoType == CargoTypes.Divisible; }
            set
            {
                _options.CargoType = value ? CargoTypes.Divisible : CargoTypes.Indivisible;
                OnPropertyChanged(nameof(CargoTypeDivisible));
                OnPropertyChanged(nameof(CargoTypeIndivisible));
            } 
        }

        public bool CargoTypeIndivisible
        {
            get { return _options.CargoType == CargoTypes.Indivisible; }
            set
            {
                _options.CargoType = value ? CargoTypes.Indivisible : CargoTypes.Divisible;
                OnPropertyChanged(nameof(CargoTypeDivisible));
                OnPropertyChanged(nameof(CargoTypeIndivisible));
            }
        }

        /// <summary>
        /// Writing false here selects RoadType10. Each road-type change recomputes limits and
        /// refreshes the axis settings.
        /// </summary>
        public bool RoadType6
        {
            get { return _options.RoadType == RoadTypes.RoadType6; }
            set
            {
                _options.RoadType = value ? RoadTypes.RoadType6 : RoadTypes.RoadType10;
                OnPropertyChanged(nameof(RoadType6));
                OnPropertyChanged(nameof(RoadType10));
                OnPropertyChanged(nameof(RoadType115));
                CallMath();
                UpdateAxisLimitsView();
                ChangeAxisSettings();
            }
        }

        /// <summary>
        /// Writing false here selects RoadType115, not RoadType6.
        /// </summary>
        public bool RoadType10
        {
            get { return _options.RoadType == RoadTypes.RoadType10; }
            set
            {
                _options.RoadType = value ? RoadTypes.RoadType10 : RoadTypes.RoadType115;
                OnPropertyChanged(nameof(RoadType6));
                OnPropertyChanged(nameof(RoadType10));
                OnPropertyChanged(nameof(RoadType115));
                CallMath();
                UpdateAxisLimitsView();
                ChangeAxisSettings();
            }
        }

        /// <summary>
        /// Writing false here selects RoadType10.
        /// </summary>
        public bool RoadType115
        {
            get { return _options.RoadType == RoadTypes.RoadType115; }
            set
            {
                _options.RoadType = value ? RoadTypes.RoadType115 : RoadTypes.RoadType10;
                OnPropertyChanged(nameof(RoadType6));
                OnPropertyChanged(nameof(RoadType10));
                OnPropertyChanged(nameof(RoadType115));
                CallMath();
                UpdateAxisLimitsView();
                ChangeAxisSettings();
            }
        }
        
        /// <summary>
        /// Toggling the seasonal restriction runs the same recomputation chain as the road-type
        /// setters.
        /// </summary>
        public bool SpringRestrictionsEnabled
        {
            get { return _options.SpringRestrictionsEnabled; }
            set
            {
                _options.SpringRestrictionsEnabled = value;
                OnPropertyChanged(nameof(SpringRestrictionsEnabled));
                CallMath();
                UpdateAxisLimitsView();
                ChangeAxisSettings();
            }
        }

        public string CargoVectorCaption
        {
            get { return _options.CargoVectorCaption; }
            set
            {
                _options.CargoVectorCaption = value;
                OnPropertyChanged(nameof(CargoVectorCaption));
            }
        }

        public string CargoTypeCaption
        {
            get { return _options.CargoTypeCaption; }
            set
            {
                _options.CargoTypeCaption = value;
                OnPropertyChanged(nameof(CargoTypeCaption));
            }
        }

        /// <summary>
        /// A seven-axis view starting at StartAsixIndex. AsixContextsChange tells bindings to read
        /// these again.
        /// </summary>
        public AxisViewModel AsixContexts0 => AsixContexts[StartAsixIndex + 0];
        public AxisViewModel AsixContexts1 => AsixContexts[StartAsixIndex + 1];
        public AxisViewModel AsixContexts2 => AsixContexts[StartAsixIndex + 2];
        public AxisViewModel AsixContexts3 => AsixContexts[StartAsixIndex + 3];
        public AxisViewModel AsixContexts4 => AsixContexts[StartAsixIndex + 4];
        public AxisViewModel AsixContexts5 => AsixContexts[StartAsixIndex + 5];
        public AxisViewModel AsixContexts6 => AsixContexts[StartAsixIndex + 6];

        /// <summary>
        /// Fixed names for gaps 0 to 12. AsixDistance must hold at least 13 items for all of them
        /// to resolve. NewWeight creates exactly 13, and the loading constructor creates one per
        /// AxisOptions entry.
        /// </summary>
        public AsixDistance AsixDistance0 => AsixDistance[0];
        public AsixDistance AsixDistance1 => AsixDistance[1];
        public AsixDistance AsixDistance2 => AsixDistance[2];
        public AsixDistance AsixDistance3 => AsixDistance[3];
        public AsixDistance AsixDistance4 => AsixDistance[4];
        public AsixDistance AsixDistance5 => AsixDistance[5];
        public AsixDistance AsixDistance6 => AsixDistance[6];
        public AsixDistance AsixDistance7 => AsixDistance[7];
        public AsixDistance AsixDistance8 => AsixDistance[8];
        public AsixDistance AsixDistance9 => AsixDistance[9];
        public AsixDistance AsixDistance10 => AsixDistance[10];
        public AsixDistance AsixDistance11 => AsixDistance[11];
        public AsixDistance AsixDistance12 => AsixDistance[12];

        /// <summary>
        /// Raises AsixDistance0 through AsixDistance13.
        /// </summary>
        public void ChangeDistance()
        {
            for (int i = 0; i < 14; i++)
            {
                OnPropertyChanged(string.Format("AsixDistance{0}", i));
            }
        }

        /// <summary>
        /// Replaced only by the loading constructor, without notification. NewWeight refills it
        /// once it exists.
        /// </summary>
        public ObservableCollection<AxisSettings> AsixSettings { get; set; }
        public AxisSettings AxisSettings0 => AsixSettings[0];
        public AxisSettings AxisSettings1 => AsixSettings[1];
        public AxisSettings AxisSettings2 => AsixSettings[2];
        public AxisSettings AxisSettings3 => AsixSettings[3];
        public AxisSettings AxisSettings4 => AsixSettings[4];
        public AxisSettings AxisSettings5 => AsixSettings[5];
        public AxisSettings AxisSettings6 => AsixSettings[6];
        public AxisSettings AxisSettings7 => AsixSettings[7];
        public AxisSettings AxisSettings8 => AsixSettings[8];
        public AxisSettings AxisSettings9 => AsixSettings[9];
        public AxisSettings AxisSettings10 => AsixSettings[10];
        public AxisSettings AxisSettings11 => AsixSettings[11];
        public AxisSettings AxisSettings12 => AsixSettings[12];
        public AxisSettings AxisSettings13 => AsixSettings[13];

        /// <summary>
        /// Raises AxisSettings0 through AxisSettings13 so the per-slot bindings read their current
        /// objects again.
        /// </summary>
        private void ChangeAxisSettings()
        {
            for (int i = 0; i < 14; i++)
            {
                OnPropertyChanged(string.Format("AxisSettings{0}", i));
            }
        }

        /// <summary>
        /// Raises change notifications for the form's fields, the axis settings and the distances,
        /// so a view rebinds to a new or newly loaded _options in one pass.
        /// </summary>
        void UpdateAllProperties()
        {
            OnPropertyChanged(nameof(IsManualLimits));
            OnPropertyChanged("WeigherName");
            OnPropertyChanged("WeigherPlace");
            OnPropertyChanged("Truck");
            OnPropertyChanged("Trailer");
            OnPropertyChanged("IsSpecialResolutionEnable");
            OnPropertyChanged("SpecialResolutionNumber");
            OnPropertyChanged("SpecialResolutionDate");
            OnPropertyChanged("SpecialResolutionIssueDate");
            OnPropertyChanged("SpecialResolutionNorm");
            OnPropertyChanged("WeightSumm");
            OnPropertyChanged(nameof(WeightSummText));
            OnPropertyChanged(nameof(WeigherPlaceOwner));
            OnPropertyChanged(nameof(CargoVectorCaption));
            OnPropertyChanged("DriverName");
            OnPropertyChanged("DriverLicenseNumber");
            OnPropertyChanged("TruckOwner");
            OnPropertyChanged("TruckOwnerAddress");
            OnPropertyChanged("TruckRegMark");
            OnPropertyChanged("TruckBrand");
            OnPropertyChanged("TruckModel");
            OnPropertyChanged("TrailerRegMark");
            OnPropertyChanged("TrailerOwner");
            OnPropertyChanged("TrailerOwnerAddress");
            OnPropertyChanged("TrailerBrand");
            OnPropertyChanged("TrailerModel");
            OnPropertyChanged("AsixDistance");
            ChangeAxisSettings();
            OnPropertyChanged("CargoTypeDivisible");
            OnPropertyChanged("CargoTypeIndivisible");
            OnPropertyChanged("RoadType6");
            OnPropertyChanged("RoadType10");
            OnPropertyChanged("RoadType115");
            OnPropertyChanged("SpringRestrictionsEnabled");
            OnPropertyChanged("CargoTypeCaption");
            ChangeDistance();
            OnPropertyChanged("RoadSectionsText");
            OnPropertyChanged("IsRoadSectionSelected");
            OnPropertyChanged(nameof(Date));
            OnPropertyChanged(nameof(WeightNumber));
            OnPropertyChanged(nameof(WeightSumm));
            OnPropertyChanged(nameof(WeightE));
            OnPropertyChanged(nameof(Time));
        }

        /// <summary>
        /// Formatted with the invariant culture, so the decimal separator is always a point.
        /// </summary>
        public string WeightE => _options.ErrorMeasurement.ToString(System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>
        /// Takes the points of one weighing run. It counts the run, lets the math fill the axes and
        /// _options (the weight among them), stores the points, and records the returned id for
        /// each part that was checked. With both parts checked, they share one id, which the
        /// loading constructor later treats as a single run.
        /// </summary>
        public void SetWeightResults(List<WeighingPoint> points, bool truckChecked, bool trailerChecked)
        {
            SaveBtnEnable = true;
            PtintBtnEnable = true;
            SaveBtnEnable = true;
            _options.WeightCount = _options.WeightCount + 1;

            var axesViewModels = AsixContexts.ToList();

            _math.MathWeightingResult(axesViewModels, BorderIndex, points, _options);
            WeightSumm = _options.Weight;
            OnPropertyChanged(nameof(WeightE));
            var saveId = _dbm.SaveWeighingProgress(Weighing.Id, truckChecked, trailerChecked, BorderIndex, points);
            if (truckChecked) _options.TruckProcessId = saveId;
            if (trailerChecked) _options.TrailerProcessId = saveId;
            SetWeighingResults(points, BorderIndex);
        }

        /// <summary>
        /// Sorts by position and splits at borderIndex * 2. With borderIndex 3, positions 0 to 5
        /// (axes 0 to 2) go to the truck and positions 6 and up go to the trailer. The trailer
        /// report takes the BorderIndex property, which both callers pass in as borderIndex.
        /// </summary>
        private void SetWeighingResults(List<WeighingPoint> points, int borderIndex)
        {
            points = points.OrderBy(a => a.Position).ToList();
            var trailerPoints = new List<WeighingPoint>();
            var truckPoints = new List<WeighingPoint>();

            foreach (var point in points)
            {
                if (point.Position >= (borderIndex * 2))
                {
                    trailerPoints.Add(point);
                    Console.WriteLine("Add TrailerWeightResults");
                }
                else
                {
                    truckPoints.Add(point);
                    Console.WriteLine("Add TrankWeightResults");
                }
            }

            Trailer.SetData(trailerPoints, BorderIndex);
            Truck.SetData(truckPoints, 0);         
        }

        /// <summary>
        /// Route summary in list order. Sections "A" of 12 and "B" of 5 give "A (12км)-&gt;B
        /// (5км)".
        /// </summary>
        public string RoadSectionsText => string.Join("->", _options.RoadSections.Select(a => $"{a.Name} ({a.Length}км)"));

        public ICommand AddRoadSectionCommand => _addRoadSection ?? (_addRoadSection = new ExceptionHandlingRelayCommand(AddRoadSection));

        public List<RoadSectionModel> AllDataBaseSection { get; set; }

        /// <summary>
        /// Keeps at most one road-section window. Opening it loads every stored section into a
        /// working list and starts a fresh draft. Closing it drops both the draft and the window
        /// reference, so the next call builds them again, and a repeat call while it is open only
        /// brings it to the front.
        /// </summary>
        void AddRoadSection()
        {
            if (AddRoadWindow == null)
            {
                AllDataBaseSection = _dbm.GetAllRoadSections();
                DataBaseRoadSections = new ObservableCollection<RoadSectionModel>(AllDataBaseSection);
                _newRoadSection = new RoadSectionModel();
                AddRoadWindow = new View.RoadTypeList { DataContext = Self };
                AddRoadWindow.Closed += (o, e) =>
                {
                    _newRoadSection = null;
                    AddRoadWindow = null;
                    OnPropertyChanged(nameof(RoadSectionsText));
                };
                AddRoadWindow.Show();
            }
            else
            {
                AddRoadWindow.Activate();
            }
        }

        public ICommand SaveRoadSectionCommand => _saveRoadSection ?? (_saveRoadSection = new ExceptionHandlingRelayCommand(SaveRoadSection));

        public ObservableCollection<RoadSectionModel> RoadSections { get; set; }

        public ObservableCollection<RoadSectionModel> DataBaseRoadSections { get; set; }

        /// <summary>
        /// Filters the picker list as the road name is typed. When the text grows (for example "M"
        /// to "M7"), entries that do not contain the new text are removed from the current list.
        /// Otherwise the list is rebuilt from AllDataBaseSection. The removal loop walks a ToList
        /// copy, so removing items while looping is allowed. Matching uses string.Contains, which
        /// is case-sensitive. A null new value throws at Length, and the error is logged.
        /// </summary>
        public void UpdateHalpList(string newValue, string oldVlue)
        {
            try
            {
                if (oldVlue == null || oldVlue.Length < newValue.Length)
                {
                    var result = DataBaseRoadSections.Where(a => !a.Name.Contains(newValue)).ToList();
                    foreach (var roadSectionTypeModel in result)
                    {
                        DataBaseRoadSections.Remove(roadSectionTypeModel);
                    }
                }
                else
                {
                    DataBaseRoadSections = new ObservableCollection<RoadSectionModel>(AllDataBaseSection.Where(a => a.Name.Contains(newValue)));
                }

                OnPropertyChanged(nameof(DataBaseRoadSections));
            }
            catch (Exception e)
            {
                Logger.WriteLog(e);
            }

        }

        public ICommand DoubleClickDataBaseSectionCommand => _doubleClickDataBaseSection ?? (_doubleClickDataBaseSection = new ExceptionHandlingRelayCommand(DoubleClickDataBaseSection));

        private ICommand _doubleClickDataBaseSection = null;

        /// <summary>
        /// Adds the picked stored section to the route. It goes into the options list before
        /// AddRoadSetion sums the route length.
        /// </summary>
        private void DoubleClickDataBaseSection()
        {
            _options.RoadSections.Add(DataBaseSelectedRoadSection);
            AddRoadSetion(DataBaseSelectedRoadSection);
        }

        /// <summary>
        /// Adds the draft to the route, then starts a new draft that keeps the same road type so
        /// the next entry defaults to it. A draft added here has no stored Id, so
        /// SaveCommandClick(true) writes it to the database.
        /// </summary>
        void SaveRoadSection()
        {
            _options.RoadSections.Add(_newRoadSection);
            AddRoadSetion(_newRoadSection);
            _newRoadSection = new RoadSectionModel { RoadType = _newRoadSection.RoadType };
            OnPropertyChanged(nameof(RoadSectionValid));
            OnPropertyChanged(nameof(RoadNumber));
            OnPropertyChanged(nameof(RoadLenght));
            OnPropertyChanged("LoadBearingCapacity");
        }

        /// <summary>
        /// FullDistance is summed from the options list, not from RoadSections, so callers add the
        /// section to the options first.
        /// </summary>
        private void AddRoadSetion(RoadSectionModel model)
        {
            RoadSections.Add(model);
            _options.FullDistance =_options.RoadSections.Sum(a => a.Length);
            OnPropertyChanged(nameof(RoadSectionsText));
        }

        public ICommand RemoveRoadSectionCommand => _removeRoadSection ?? (_removeRoadSection = new ExceptionHandlingRelayCommand(RemoveRoadSection));
        
        /// <summary>
        /// Removes the selection from both lists and sums the route length again. The selection
        /// itself is not cleared.
        /// </summary>
        void RemoveRoadSection()
        {
            if (SelectedRoadSection != null)
            {
                _options.RoadSections.Remove(SelectedRoadSection);
                RoadSections.Remove(SelectedRoadSection);
                _options.FullDistance = _options.RoadSections.Sum(a => a.Length);
                OnPropertyChanged(nameof(RoadSectionsText));
            }
        }

        public View.RoadTypeList AddRoadWindow { get; set; }

        private RoadSectionModel _newRoadSection;

        private RoadSectionModel _selectedRoadSection;
        public RoadSectionModel SelectedRoadSection
        {
            get { return _selectedRoadSection; }
            set
            {
                _selectedRoadSection = value;
                OnPropertyChanged(nameof(IsRoadSectionSelected));
            }
        }

        private RoadSectionModel _dataBaseSelectedRoadSection;
        public RoadSectionModel DataBaseSelectedRoadSection
        {
            get
            {
                return _dataBaseSelectedRoadSection;
            }
            set
            {
                _dataBaseSelectedRoadSection = value;
                OnPropertyChanged(nameof(DataBaseSelectedRoadSection));
            }
        }

        public bool IsRoadSectionSelected => SelectedRoadSection != null;

        /// <summary>
        /// False while no draft exists, that is, while the road-section window is closed.
        /// </summary>
        public bool RoadSectionValid => _newRoadSection?.IsValid() ?? false;

        /// <summary>
        /// The filter is updated before the name changes, because UpdateHalpList compares the old
        /// length with the new one. It reads _newRoadSection, so it needs the window's draft to
        /// exist.
        /// </summary>
        public string RoadNumber
        {
            get { return _newRoadSection.Name; }
            set
            {
                UpdateHalpList(value, _newRoadSection.Name);
                _newRoadSection.Name = value;
                OnPropertyChanged(nameof(RoadNumber));
                OnPropertyChanged(nameof(RoadSectionValid));
            }
        }

        /// <summary>
        /// Writing false is ignored unless RoadType6 is the current type, in which case it selects
        /// RoadType10. Only the property of the old type and LoadBearingCapacity are raised. Going
        /// from RoadType10 to true here, for example, gives RoadType6 and raises
        /// RoadListRoadType10.
        /// </summary>
        public bool RoadListRoadType6
        {
            get { return _newRoadSection.RoadType == RoadTypes.RoadType6; }
            set
            {
                if (value == false && _newRoadSection.RoadType != RoadTypes.RoadType6)
                    return;
                var newType = value ? RoadTypes.RoadType6 : RoadTypes.RoadType10;
                if (_newRoadSection.RoadType != newType)
                {
                    Console.WriteLine(string.Format("Road Type {0} -> {1}", _newRoadSection.RoadType, newType));
                    var oldType = _newRoadSection.RoadType;
                    _newRoadSection.RoadType = newType;
                    if (oldType == RoadTypes.RoadType10) { OnPropertyChanged(nameof(RoadListRoadType10)); }
                    if (oldType == RoadTypes.RoadType115) { OnPropertyChanged(nameof(RoadListRoadType115)); }
                    OnPropertyChanged("LoadBearingCapacity");
                }
            }
        }

        /// <summary>
        /// Writing false while this is the current type selects RoadType115.
        /// </summary>
        public bool RoadListRoadType10
        {
            get { return _newRoadSection.RoadType == RoadTypes.RoadType10; }
            set
            {
                if (value == false && _newRoadSection.RoadType != RoadTypes.RoadType10)
                    return;
                var newType = value ? RoadTypes.RoadType10 : RoadTypes.RoadType115;
                if (_newRoadSection.RoadType != newType)
                {                  
                    Console.WriteLine(string.Format("Road Type {0} -> {1}", _newRoadSection.RoadType, newType));
                    var oldType = _newRoadSection.RoadType;
                    _newRoadSection.RoadType = newType;
                    if (oldType == RoadTypes.RoadType6) { OnPropertyChanged(nameof(RoadListRoadType6)); }
                    if (oldType == RoadTypes.RoadType115) { OnPropertyChanged(nameof(RoadListRoadType115)); }
                    OnPropertyChanged("LoadBearingCapacity");
                }
            }
        }

        /// <summary>
        /// Writing false while this is the current type selects RoadType6, completing the cycle 6
        /// to 10, 10 to 115, 115 to 6.
        /// </summary>
        public bool RoadListRoadType115
        {
            get { return _newRoadSection.RoadType == RoadTypes.RoadType115; }
            set
            {
                if (value == false && _newRoadSection.RoadType != RoadTypes.RoadType115)
                    return;
                var newType = value ? RoadTypes.RoadType115 : RoadTypes.RoadType6;
                if (_newRoadSection.RoadType != newType)
                {
                    Console.WriteLine(string.Format("Road Type {0} -> {1}", _newRoadSection.RoadType, newType));
                    var oldType = _newRoadSection.RoadType;
                    _newRoadSection.RoadType = newType;
                    if (oldType == RoadTypes.RoadType6) { OnPropertyChanged(nameof(RoadListRoadType6)); }
                    if (oldType == RoadTypes.RoadType10) { OnPropertyChanged(nameof(RoadListRoadType10)); }
                    OnPropertyChanged("LoadBearingCapacity");
                }
            }
        }

        /// <summary>
        /// A length of 0 is shown as empty text. "12" stores 12, while "1.5", overflowing text or
        /// other unparsable text stores 0, and null also gives 0.
        /// </summary>
        public string RoadLenght
        {
            get { return _newRoadSection.Length == 0 ? "" : _newRoadSection.Length.ToString(); }
            set
            {
                try
                {
                    _newRoadSection.Length = Convert.ToInt32(value);
                }
                catch (Exception)
                {
                    _newRoadSection.Length = 0;
                }

                OnPropertyChanged(nameof(RoadLenght));
                OnPropertyChanged(nameof(RoadSectionValid));
            }

        }

        /// <summary>
        /// Index of the first trailer axis. Point positions split at twice this value. It is loaded
        /// from the options and written back on each save.
        /// </summary>
        public int BorderIndex { get; set; }

        /// <summary>
        /// Collects the points of every shown axis and links each numbered point to the scales
        /// record with the same WorkNumber; Single throws unless exactly one record matches. It
        /// stores the options, then refreshes autocomplete records only for parts that have a
        /// stored run. With save set to true, it also stores road sections that have no Id. Both
        /// public callers pass true.
        /// </summary>
        public void SaveCommandClick(bool save)
        {
            var scales = _dbm.GetScales();

            var results = AsixContexts.Where(a => a.ShowAxis).SelectMany(a => a.GetAllWeighingPoints()).ToList();

            foreach (var point in results.Where(a => a.WorkNumber != null))
            {
                point.Scales = scales.Single(a => a.WorkNumber == point.WorkNumber);
            }

            // The log's form shows no axes: its stored points stay.
            if (results.Count > 0) _options.AxisResults = results;
            _options.BorderIndex = BorderIndex;
            _dbm.SaveOptions(Weighing.Id, _options, save);

            if (_options.TruckProcessId != 0)
            {
                var autoComplete = GetAutoCompleteTruck();
                _dbm.SaveTruckAutoComplete(autoComplete);
            }

            if (_options.TrailerProcessId != 0)
            {
                var autoComplete = GetAutoCompleteTrailer();
                _dbm.SaveTrailerAutoComplete(autoComplete);
            }

            if (save)
            {
                _dbm.SaveRoadSections(_options.RoadSections.Where(a => a.Id == 0).ToList());
            }

            _autoCompleteProvider.UpdateAllAutoComplete();
            OnPropertyChanged("WeightNumber");
            NotSaved = false;
            UpdateLogList?.Invoke();
        }

        /// <summary>
        /// Builds the trailer autocomplete record. It lists visible trailer slots in slot order
        /// with the gap after each, and a slot with no gap entry gets 0.
        /// </summary>
        TrailerAutoComplete GetAutoCompleteTrailer()
        {
            var result = new TrailerAutoComplete()
            {
                TrailerOwnerAddress = TrailerOwnerAddress,
                TrailerModel = TrailerModel,
                TrailerBrand = TrailerBrand,
                TrailerOwner = TrailerOwner,
                TrailerRegMark = TrailerRegMark,
            };

            var list = new List<AutoCompleteAxisData>();
            for (int index = 0; index < AsixSettings.Count; index++)
            {
                AxisSettings asixSetting = AsixSettings[index];

                if (asixSetting.Type == AxisType.Trailer && asixSetting.Visible == Visibility.Visible)
                {
                    list.Add(new AutoCompleteAxisData()
                    {
                        IsBiaxial = asixSetting.IsBiaxial,
                        IsPneumatics = asixSetting.IsPneumatics,
                        Type = asixSetting.Type,
                        Distance = index < AsixDistance.Count ? AsixDistance[index].IntValue : 0,
                    });
                }
            }

            result.SetAxisData(list);
            return result;
        }

        /// <summary>
        /// Builds the truck autocomplete record the same way, from visible truck slots, with the
        /// driver data included.
        /// </summary>
        TruckAutoComplete GetAutoCompleteTruck()
        {
            var result = new TruckAutoComplete()
            {
                TruckBrand = TruckBrand,
                TruckOwner = TruckOwner,
                TruckModel = TruckModel,
                TruckOwnerAddress = TruckOwnerAddress,
                TruckRegMark = TruckRegMark,
                DriverName = DriverName,
                DriverLicenseNumber = DriverLicenseNumber,
            };

            var listAxes = new List<AutoCompleteAxisData>();
            for (int index = 0; index < AsixSettings.Count; index++)
            {
                AxisSettings asixSetting = AsixSettings[index];

                if (asixSetting.Type == AxisType.Truck && asixSetting.Visible == Visibility.Visible)
                {
                    listAxes.Add(new AutoCompleteAxisData()
                    {
                        IsBiaxial = asixSetting.IsBiaxial,
                        IsPneumatics = asixSetting.IsPneumatics,
                        Type = asixSetting.Type,
                        Distance = index < AsixDistance.Count ? AsixDistance[index].IntValue : 0,
                    });
                }
            }

            result.SetAxisData(listAxes);

            return result;
        }

        /// <summary>
        /// Copies the organisation, scales and tape-measure data from the global settings into
        /// _options without raising notifications. SpvkOrPpvk 0 maps to the first label, and any
        /// other value maps to the second.
        /// </summary>
        public void UpdateSettings()
        {
            var gs = _dbm.GetGlobalSettings();
            _options.ScalesName = gs.ScalesName;
            _options.OrganizationName = gs.OrganizationName;
            _options.OrganizationAddress = gs.OrganizationAddress;
            _options.SpvkOrPpvk = gs.SpvkOrPpvk == 0 ? "СПВК" : "ППВК";
            _options.SPVK = gs.SPVK;
            _options.RouletteNumber = gs.RouletteNumber;
            _options.RouletteVereficationNumber = gs.RouletteVereficationNumber;
            _options.RouletteVereficationDate = gs.RouletteVerificationDate;
            _options.RouletteVereficationEndDate = gs.RouletteVerificationEndDate;
        }

        /// <summary>
        /// Lays out the slots from the start: the first truckAxisCount slots are visible trucks,
        /// the next trailerAxisCount slots are visible trailers, and the rest are hidden. With 2
        /// and 3, slots 0 to 1 are Truck, 2 to 4 are Trailer and 5 to 13 are Hidden. Once handlers
        /// are attached, each Visible change runs UpdateAxisSettings.
        /// </summary>
        public void SetAxisCount(int truckAxisCount, int trailerAxisCount)
        {
            int axisCount = truckAxisCount + trailerAxisCount;
            _options.TruckAxisCount = truckAxisCount;
            _options.TrailerAxisCount = trailerAxisCount;
            var assignedTruckAxes = 0;
            for (int index = 0; index < AsixSettings.Count; index++)
            {
                AxisSettings asixSetting = AsixSettings[index];
                if (index < axisCount)
                {
                    asixSetting.Visible = Visibility.Visible;
                    if (assignedTruckAxes < truckAxisCount)
                    {
                        asixSetting.Type = AxisType.Truck;
                        assignedTruckAxes++;
                    }
                    else
                    {
                        asixSetting.Type = AxisType.Trailer;
                    }
                }
                else
                {
                    asixSetting.Visible = Visibility.Hidden;
                }
            }
            ChangeAxisSettings();
        }

        /// <summary>
        /// Only the payment options are taken from the given settings.
        /// </summary>
        public void UpdateGlobalSettings(GlobalSettings gs)
        {
            _options.PaymentOptions = gs.PaymentOptions;
        }
    }
}
