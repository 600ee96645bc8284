/*
 * Drives the main weighing screen: the truck and trailer toggles, the slider that splits one axis
 * range between truck and trailer, and the settings, log, user, emulation and database windows.
 * Form.AsixContexts is the shared state, with the first AxisCount entries treated as truck axes
 * and the rest as trailer axes. Each toggle, slider or axis edit reruns
 * OnSliderOrTooglePointChange, which sets the weigh button and its tooltip. ClickWeight locks the
 * active axes and hands the unfinished points to WeighManager. The manager's events return through
 * the dispatcher into SucessEvent and _manager_EndEvent, and NewWeightClick resets everything for
 * the next vehicle.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Scales.Manager;
using System.Linq;
using Scales.Entity;
using Scales.View;
using GalaSoft.MvvmLight.Ioc;
using Scales.ScalesMath;
using System.Windows.Threading;
using Scales.DataBase;
using System.Windows.Media;
using Scales.Wpf;
using Scales.Models;
using System.Windows;

namespace Scales.ViewModel {
	public class WorkViewModel : DataBaseViewModel {


		/// <summary>
		/// Number of axis slots per vehicle part: index ranges [0, AxisCount) and [AxisCount,
		/// 2*AxisCount) of Form.AsixContexts are the truck and trailer halves throughout this
		/// class.
		/// </summary>
		public const Int32 AxisCount = 7;

		ICommand _addWorkCommand;
		public ICommand WorkSpaseAddCommand {
			get {
				// Bound command closes the window passed as its parameter; a null parameter does
				// nothing.
				return _addWorkCommand ?? (_addWorkCommand = new ExceptionHandlingRelayCommand<Window>(ExitButtonClick));
			}
		}



		ICommand _addResetAxisCommand;
		public ICommand ResetAxisClick {
			get {
				return _addResetAxisCommand ?? (_addResetAxisCommand = new ExceptionHandlingRelayCommand(ResetAxis));
			}
		}

		/// <summary>
		/// Acts as a toggle: if any axis is shown, all are hidden, and only when none is shown are
		/// all shown. Each change raises ShowAxis, which revalidates for axes subscribed in
		/// NewWeightClick.
		/// </summary>
		private void ResetAxis() {

			bool anyAxisShown = Form.AsixContexts.Any(a => a.ShowAxis);

			foreach (var item in Form.AsixContexts) {
				item.ShowAxis = !anyAxisShown;
			}


		}

		#region OnClickWeigh

		private ICommand _onClickWeigh;

		public ICommand OnClickWeigh {
			get {
				return _onClickWeigh ?? (_onClickWeigh = new ExceptionHandlingRelayCommand(ClickWeight));
			}
		}
		#endregion


		ICommand _weighingSettingsWindow;
		public ICommand AddWeighingSettingsWindow {
			get {
				return _weighingSettingsWindow ?? (_weighingSettingsWindow = new ExceptionHandlingRelayCommand<Window>(OpenWeighingSettingsWindow));
			}
		}

		ICommand _addOpenLog;
		public ICommand AddOpenLogView {
			get {
				return _addOpenLog ?? (_addOpenLog = new ExceptionHandlingRelayCommand(OpenLogWindow));
			}
		}




		ICommand _newWeightCommand;

		public ICommand NewWeightCommand {
			get {
				return _newWeightCommand ?? (_newWeightCommand = new ExceptionHandlingRelayCommand<System.Windows.Controls.Button>(NewWeightClick));
			}
		}






		/// <summary>
		/// Green when the toggle is checked, red otherwise; the Checked setters raise change for
		/// this name so the colour follows.
		/// </summary>
		public Brush TruckToggleBackground {
			get {
				return TruckChecked ? Brushes.Green : Brushes.Red;
			}
		}

		public Brush TrailerToggleBackground {
			get {
				return TrailerChecked ? Brushes.Green : Brushes.Red;
			}
		}


		public string WindowTitle {
			get {


				var assembly = System.Reflection.Assembly.GetExecutingAssembly();
				var version = assembly.GetName().Version;

				return "Evo Data " + $"{version.Major}.{version.Minor}.{version.Build}";
			}
		}

		/// <summary>
		/// Calls Form.SaveCommandClick(false) while the window is closing; e.Cancel is not touched
		/// here.
		/// </summary>
		public void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e) {
			Form.SaveCommandClick(false);
		}


		/// <summary>
		/// Holds the windows opened through OpenDataBaseWindow so that Activated can bring them
		/// forward; each window removes itself when closed.
		/// </summary>
		private List<Window> databaseWindows = new List<Window>();

		public void OpenDataBaseWindow(Window window) {
			databaseWindows.Add(window);
			window.Closed += (sender, e) => {
				databaseWindows.Remove(window);
			};
			window.Show();
		}



		ICommand _TruckDataBaseWindowCommand = null;

		public ICommand TruckDataBaseWindowCommand {
			get {
				return _TruckDataBaseWindowCommand ?? (_TruckDataBaseWindowCommand = new ExceptionHandlingRelayCommand(TruckDataBaseWindow));
			}
		}

		private void TruckDataBaseWindow() {
			OpenDataBaseWindow(new AutoCompleteTruckDataWindow());

		}


		ICommand _TrailerDataBaseWindowCommand = null;

		public ICommand TrailerDataBaseWindowCommand {
			get {
				return _TrailerDataBaseWindowCommand ?? (_TrailerDataBaseWindowCommand = new ExceptionHandlingRelayCommand(TrailerDataBaseWindow));
			}
		}

		private void TrailerDataBaseWindow() {
			OpenDataBaseWindow(new AutoCompleteTrailerDataWindow());
		}


		ICommand _DriverDataBaseWindowCommand = null;

		public ICommand DriverDataBaseWindowCommand {
			get {
				return _DriverDataBaseWindowCommand ?? (_DriverDataBaseWindowCommand = new ExceptionHandlingRelayCommand(DriverDataBaseWindow));
			}
		}

		private void DriverDataBaseWindow() {
			OpenDataBaseWindow(new AutoCompleteDriverDataWindow());

		}

		System.Windows.Forms.SaveFileDialog saveFileDialog;

		ICommand _ExportDataBase = null;
		public ICommand ExportDataBaseCommand {
			get {
				return _ExportDataBase ?? (_ExportDataBase = new ExceptionHandlingRelayCommand(ExportDataBase));
			}
		}
		/// <summary>
		/// The dialog is kept in a field. Its FileOk handler runs the export on the chosen path and
		/// shows a success or failure message based on the returned bool.
		/// </summary>
		private void ExportDataBase() {
			saveFileDialog = new System.Windows.Forms.SaveFileDialog() {
				DefaultExt = ".scacdb",
				Filter = "Scate Auto Comlete DB Files | *.scacdb"
			};
			saveFileDialog.FileOk += (sender, e) => {
				var fileName = saveFileDialog.FileName;
				MessageBox.Show(_dbm.ExportAutoComleteData(fileName) ? "Данные успешно экспартированы." : "Не удалось экспортировать данные.");

			};
			saveFileDialog.ShowDialog();
		}



		ICommand _ImportDataBase = null;

		public ICommand ImportDataBaseCommand {
			get {
				return _ImportDataBase ?? (_ImportDataBase = new ExceptionHandlingRelayCommand(ImportDataBase));
			}
		}

		/// <summary>
		/// Same pattern as ExportDataBase, calling ImportAutoComleteData instead; here the dialog
		/// is a local.
		/// </summary>
		private void ImportDataBase() {
			var openFileDialog = new System.Windows.Forms.OpenFileDialog() {
				DefaultExt = ".scacdb",
				Filter = "Scate Auto Comlete DB Files | *.scacdb"
			};
			openFileDialog.FileOk += (sender, e) => {
				var fileName = openFileDialog.FileName;
				MessageBox.Show(_dbm.ImportAutoComleteData(fileName) ? "Данные успешно импортированы." : "Не удалось импортировать данные.");

			};
			openFileDialog.ShowDialog();


		}





		/// <summary>
		/// Resets the screen for a new weighing: truck on, trailer off, slider at 2, toggles and
		/// Reset Axis enabled, New Weight disabled. BindInvertToggleButton is cleared only after
		/// the toggles are set. Even while it is false, assigning TrailerChecked = false still
		/// forces the truck on.
		/// </summary>
		private void NewWeightClick(System.Windows.Controls.Button button) {


			PrintTabItemEnabel = true;
			TruckChecked = true;
			TrailerChecked = false;
			SliderValue = 2;
			TruckChecked = true;
			TrailerChecked = false;
			NewWeightBtnEnable = false;
			ResetAxisEnable = true;
			TrailerToggleEnable = true;
			TruckToggleEnable = true;
			BindInvertToggleButton = false;
			Form.NewWeight();
			// Each axis is subscribed so that ShowAxis and point edits revalidate; it is then
			// unlocked and cleared.
			foreach (var item in Form.AsixContexts) {
				item.PropertyChanged += AxisViewModel_PropertyChanged; ;
				item.CheckBoxEnable = true;
				item.TopPointEnable = true;
				item.BottomPointEnable = true;
				item.Clear();
			}
			// Final validation pass after every axis is cleared sets the weigh button and tooltip
			// for the empty form.
			OnSliderOrTooglePointChange();
		}



		/// <summary>
		/// When true, the Checked setters keep the two toggles mutually exclusive. ClickWeight sets
		/// it for single-vehicle weighing and NewWeightClick clears it.
		/// </summary>
		public bool BindInvertToggleButton {
			get;set;
		}

		public FormViewModel Form { get; set; }

		/// <summary>
		/// Only logs; Form, _manager and _dispatcher stay unset. SimpleIoc uses the constructor
		/// marked PreferredConstructor below.
		/// </summary>
		public WorkViewModel() {
			Console.WriteLine("Create WorkViewModel");
		}

		/// <summary>
		/// Container entry point. Manager events are re-run on the dispatcher of the constructing
		/// thread, and when the database holds no scales the weighing settings window opens first.
		/// </summary>
		[PreferredConstructor]
		public WorkViewModel(IDataBase dbm,
			WeighManager manager,
			IUserSaveSafe userSaveSafe,
			IScalesMath math,
			IAutoCompleteProvider autoCompleteProvider
			) : base(dbm) {

			// The handlers read _dispatcher only when an event fires, so capturing it after
			// subscribing is enough for events raised after construction.
			_manager = manager;
			_manager.SucessEvent += point => _dispatcher.Invoke(() => SucessEvent(point));
			_manager.EndEvent += (result, points, message) => _dispatcher.Invoke(() => _manager_EndEvent(result, points, message));

			// The form view model gets a back reference through Work. Its UpdateLogList event
			// refreshes the log window only while one is open.
			var viewModel = new FormViewModel(dbm,userSaveSafe, math, autoCompleteProvider) { Work = this };
			viewModel.UpdateLogList += () => {
				_logView?.UpdateLogList();
			};

			_dispatcher = Dispatcher.CurrentDispatcher;
			// Form is not set yet at this point, but the settings window's Closed handler, which
			// reads Form, only runs later when the window closes.
			if (_dbm.ScalesCount() == 0) {
				OpenWeighingSettingsWindow(null);
			}

			// The admin menu is visible only to users whose Role is Admin.
			ShowAdminMenu = userSaveSafe.User.Role == (int)UserRoles.Admin ? Visibility.Visible : Visibility.Hidden;

			// Form must be set before SetScales and NewWeightClick, because both read
			// Form.AsixContexts; NewWeightClick also runs the first validation pass.
			Form = viewModel;
			SetScales();
			NewWeightClick(null);
			// App settings load after the reset. IsEmulationMode reads this model, and its setter
			// saves the whole model at once.
			appSettingsModel = _dbm.GetAppSettingsModel();
			_workMode = appSettingsModel.WorkMode;
			OnSliderOrTooglePointChange();
		}

		public bool IsEmulationMode {
			get {

				return appSettingsModel.IsEmulationMode;
			}
			set {
				appSettingsModel.IsEmulationMode = value;
				_dbm.SaveAppSettings(appSettingsModel);
				OnPropertyChanged(nameof(IsEmulationMode));
			}
		}

		ICommand _openEmulationSettings;
		public ICommand OpenEmulationSettingsCommand {
			get {
				return _openEmulationSettings ?? (_openEmulationSettings = new ExceptionHandlingRelayCommand(OpenEmulationSettings));
			}
		}
		EmulationWindow _emulationWindow;
		/// <summary>
		/// Keeps a single emulation window. A second call only activates the open one, and the
		/// reference is cleared on Closed so the next call creates a fresh window.
		/// </summary>
		private void OpenEmulationSettings() {
			if (_emulationWindow != null) {
				_emulationWindow.Activate();
				return;
			}

			_emulationWindow = new EmulationWindow();
			((EmulationViewModel)_emulationWindow.DataContext).Activate();
			_emulationWindow.Closed += (a, b) => {
				_emulationWindow = null;
			};
			_emulationWindow.Show();

		}

		/// <summary>
		/// Fills axis point numbers from the stored scales, sorted by WorkNumber, two per visible
		/// axis: an even index goes to BottomPoint and an odd one to TopPoint. For example, scales
		/// 1,2,3,4 with visible axes A and B give A bottom 1, top 2 and B bottom 3, top 4. Extra
		/// scales or extra axes are left as they are.
		/// </summary>
		private void SetScales() {
			var scales = _dbm.GetScales().OrderBy(a => a.WorkNumber).ToList();
			var visibleAxes = Form.AsixContexts.Where(a => a.ShowAxis).ToList();
			for (var i = 0; i < scales.Count && i < visibleAxes.Count * 2; i++) {
				var currentAxis = visibleAxes[i / 2];
				var scale = scales[i];
				if (i % 2 == 0) {
					currentAxis.BottomPoint = scale.WorkNumber.ToString();
				} else {
					currentAxis.TopPoint = scale.WorkNumber.ToString();
				}
			}
		}
		/// <summary>
		/// ShowAxis changes from any sender, and point-number changes from an AxisViewModel,
		/// trigger revalidation.
		/// </summary>
		private void AxisViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			if (e.PropertyName == "ShowAxis")
				OnSliderOrTooglePointChange();

			if (sender is AxisViewModel && (e.PropertyName == "BottomPoint" || e.PropertyName == "TopPoint")) {
				OnSliderOrTooglePointChange();
			}
		}

		/// <summary>
		/// Runs on the UI dispatcher. On Error, each not-yet-valid axis in the active half is
		/// unlocked for correction, shown numbered axes get red labels, and the message appears in
		/// a modal box. On Sucess, results go to Form and printing and New Weight are enabled.
		/// </summary>
		private void _manager_EndEvent(EndEventResult result, List<WeighingPoint> points, string message) {
			switch (result) {
				case EndEventResult.Error:
					var axises = Form.AsixContexts;
					for (var i = Form.StartAsixIndex; i < Form.StartAsixIndex + AxisCount; i++) {
						var axis = axises[i];
						if (!axis.AxisResultValid) {
							if (axis.ShowAxis && axis.WithNumbers) {
								axis.BottomLabelColor = new SolidColorBrush(System.Drawing.Color.Red.ToMediaColor());
								axis.TopLabelColor = new SolidColorBrush(System.Drawing.Color.Red.ToMediaColor());
							}
							axis.TopPointEnable = true;
							axis.BottomPointEnable = true;
							axis.CheckBoxEnable = true;
						}
					}
					ResetAxisEnable = false;
					IsWeighButtonEnable = true;
					MessageBox.Show(message);

					break;
				case EndEventResult.Sucess:
					Form.SetWeightResults(points,TruckChecked, TrailerChecked);
					PrintTabItemEnabel = true;
					NewWeightBtnEnable = true;
					break;
			}
			// Re-enabled for every result value, including values the switch does not list.
			IsWeighButtonEnable = true;
		}

		/// <summary>
		/// Maps a point to its axis as Position / 2, with even positions as bottom points and odd
		/// ones as top points, the same pairing SetScales uses. For example, Position 5 is the top
		/// point of axis index 2. The label turns green or red from point.Sucess.
		/// </summary>
		private void SucessEvent(WeighingPoint point) {
			var pointIndex = point.Position;
			var axis = Form.AsixContexts[pointIndex / 2];
			if (pointIndex % 2 == 0) {
				//нижня точка
				axis.SetBottomSemiPoint();
				axis.BottomLabelColor = new SolidColorBrush(
					(point.Sucess ?
					System.Drawing.Color.Green : System.Drawing.Color.Red).ToMediaColor());
			} else {
				//верхняя точка
				axis.SetTopSemiPoint();
				axis.TopLabelColor = new SolidColorBrush(
					(point.Sucess ?
						System.Drawing.Color.Green : System.Drawing.Color.Red).ToMediaColor());
			}

			// Once any of its points is reported, a numbered axis has both point-number inputs
			// locked.
			if (axis.WithNumbers) {
				axis.TopPointEnable = false;
				axis.BottomPointEnable = false;
			}


		}




		/// <summary>
		/// Starts a weighing; without a stored connection setting it opens the connection settings
		/// window and stops.
		/// </summary>
		private void ClickWeight() {
			var connectSetting = _dbm.GetConnectSetting();

			if (connectSetting == null) {
				this.ConnectSettings();
				return;
			}



			_manager.ConnectSetting = connectSetting.GetData();
			
			// When both toggles are on, the slider splits one axis range, so SliderValue 2 gives
			// BorderIndex 3; otherwise the border is AxisCount.
			Form.BorderIndex = TrailerChecked && TruckChecked ? SliderValue + 1 : AxisCount;

			// Only unfinished points are sent. They come from the truck half whenever the truck is
			// checked (also when both are), otherwise from the trailer half, and only from axes
			// that are shown, numbered and not yet valid.
			_manager.Points = Form.AsixContexts.Where((a, i) =>
				(TruckChecked ? i < AxisCount : i >= AxisCount) &&
				a.ShowAxis &&
				!a.AxisResultValid &&
				a.WithNumbers
			).SelectMany(a => a.GetNotSucessPoints()).ToList();

			// One timestamp goes to both the options and the weighing; Time and Date are raised so
			// the form shows it.
			var now = DateTime.Now;
			Form.Weighing.WeighingOptions.WeighingsDate = now;
			Form.Weighing.WeighingsDate = now;
			Form.RaisePropertyChanged(nameof(Form.Time));
			Form.RaisePropertyChanged(nameof(Form.Date));

			// Locks the active half: each checkbox is disabled, and numbered axes also lock both
			// point inputs. Labels of points not yet successful on shown, numbered, not-yet-valid
			// axes reset to black.
			var asix = Form.AsixContexts;
			for (var i = Form.StartAsixIndex; i < Form.StartAsixIndex + AxisCount; i++) {
				var axis = asix[i];
				if (axis.ShowAxis) {
					if (axis.WithNumbers) {
						if (axis.ShowAxis && axis.WithNumbers && !axis.AxisResultValid) {
							if (!axis.BottomPointSucess) axis.BottomLabelColor = new SolidColorBrush(System.Drawing.Color.Black.ToMediaColor());
							if (!axis.TopPointSucess) axis.TopLabelColor = new SolidColorBrush(System.Drawing.Color.Black.ToMediaColor());
						}

						

						axis.CheckBoxEnable = false;
						axis.TopPointEnable = false;
						axis.BottomPointEnable = false;
					} else {
						axis.CheckBoxEnable = false;
					}
				} else {
					axis.CheckBoxEnable = false;
				}
			}

			ResetAxisEnable = false;

			var borderIndex = Form.BorderIndex;
			
			// Because the loop above disabled the active checkboxes, these counts take shown,
			// locked axes and split them by AxisNumber at BorderIndex. For example, shown axes
			// numbered 1 to 5 with BorderIndex 3 give 2 truck axes and 3 trailer axes.
			var truckAxisCount = Form.AsixContexts.Count(a => a.ShowAxis && !a.CheckBoxEnable && a.AxisNumber < borderIndex);
			var trailerAxisCount = Form.AsixContexts.Count(a => a.ShowAxis && !a.CheckBoxEnable && a.AxisNumber >= borderIndex);
			Form.SetAxisCount(truckAxisCount, trailerAxisCount);

			// With both vehicles on one range, the toggles are locked and the trailer half is
			// hidden; for a single vehicle the toggles become mutually exclusive.
			if (TrailerChecked && TruckChecked) {
				TrailerToggleEnable = false;
				TruckToggleEnable = false;
				foreach (var item in Form.AsixContexts.Where((a, i) => i >= AxisCount)) {
					item.ShowAxis = false;
				}
			} else {
				BindInvertToggleButton = true;
			}
			// Stays off until the manager's end event re-enables it.
			IsWeighButtonEnable = false;

			_manager.Weigh();
		}



		private void ExitButtonClick(Window window) {
			window?.Close();
		}



		/// <summary>
		/// Stores the argument as WorkWindow; the constructor passes null. Each call creates a new
		/// settings window, and closing it revalidates against the scale database.
		/// </summary>
		private void OpenWeighingSettingsWindow(Window wind) {


			WorkWindow = wind;

			_scalesSettingWind = new WeighingSettingsView();
			_scalesSettingWind.Closed += (o, e) => {
				OnSliderOrTooglePointChange();
			};
			_scalesSettingWind.Show();



		}




		ICommand _OpenSettingsWindow = null;

		public ICommand OpenSettingsWindowCommand {
			get {
				return _OpenSettingsWindow ?? (_OpenSettingsWindow = new ExceptionHandlingRelayCommand(OpenSettingsWindow));
			}
		}

		/// <summary>
		/// Each call opens a new settings window; on close Form reloads its settings.
		/// </summary>
		private void OpenSettingsWindow() {
			_settingWind = new SettingsWindow();
			_settingWind.Closed += (o, e) => {
				Form.UpdateSettings();
			};
			_settingWind.Show();


		}



		public Window WorkWindow { get; set; }

		public string WeightToolTip {
			get { return _weightToolTip; }
			set { _weightToolTip = value; OnPropertyChanged(nameof(WeightToolTip)); }
		}
		public bool NewWeightBtnEnable {
			get {
				return _newWeightBtnEnable;
			}

			set {
				_newWeightBtnEnable = value;
				OnPropertyChanged(nameof(NewWeightBtnEnable));
			}
		}


		/// <summary>
		/// Assigning either mode property selects that mode and raises change for both, so paired
		/// bound controls stay in step.
		/// </summary>
		public bool WorkModeByAxis {
			get {
				return _workMode == WeightWorkMode.ByAxis;
			}
			set {
				_workMode = WeightWorkMode.ByAxis;
				OnPropertyChanged(nameof(WorkModeByTransport));
				OnPropertyChanged(nameof(WorkModeByAxis));
			}
		}
		public bool WorkModeByTransport {
			get {
				return _workMode == WeightWorkMode.ByTransport;
			}
			set {
				_workMode = WeightWorkMode.ByTransport;
				OnPropertyChanged(nameof(WorkModeByTransport));
				OnPropertyChanged(nameof(WorkModeByAxis));
			}
		}

		/// <summary>
		/// Revalidation runs before SliderValue is raised, so the tooltip and weigh button are
		/// already updated when bindings read the slider.
		/// </summary>
		public int SliderValue {
			get {
				return _sliderValue;
			}

			set {
				_sliderValue = value;
				OnSliderOrTooglePointChange();
				OnPropertyChanged(nameof(SliderValue));
			}
		}

		/// <summary>
		/// Validates the current selection in order and keeps the first failing check's tooltip.
		/// The checks are: slider position, missing scales, point numbers on each shown axis in the
		/// active half, and at least one shown axis. The weigh button is enabled and the tooltip
		/// cleared only when all pass.
		/// </summary>
		private void OnSliderOrTooglePointChange() {
			bool toolTipSucess = true;
			// With both vehicles, the active range is the truck half and the slider must split it:
			// at least one shown axis needs AxisNumber <= slider and one needs AxisNumber >
			// slider. For example, slider 2 passes with shown axes 1, 2, 3 but fails with only 1
			// and 2 shown.
			if (TruckChecked && TrailerChecked) {
				Form.StartAsixIndex = 0;
				bool touchFirstAxis = Form.AsixContexts.Where((a,i) => i < AxisCount).Any(a => a.ShowAxis && !(a.AxisNumber > _sliderValue));
				bool touchSecondAxis = Form.AsixContexts.Where((a, i) => i < AxisCount).Any(a => a.ShowAxis && a.AxisNumber > _sliderValue);
				if (!touchFirstAxis || !touchSecondAxis) {
					toolTipSucess = false;
					WeightToolTip = "Установите правильное положение слайдера или выберите только один транспорт";
				}
			} else {
				// For one vehicle, the active half starts at 0 for the truck or at AxisCount for
				// the trailer.
				Form.StartAsixIndex = TruckChecked ? 0 : AxisCount;
			}

			if (toolTipSucess) {
				// Missing scale numbers are listed comma-separated in the tooltip.
				var missingScales = NotScalesExists();
				if (missingScales.Length != 0) {
					WeightToolTip = $"Добавте весы под номерем {string.Join(",", missingScales)} в базу весов.";
					toolTipSucess = false;
				}
			}

			if (toolTipSucess) {
				var hasAxis = false;
				//бежим только по первой или второй части осей
				for (var i = Form.StartAsixIndex; i < Form.StartAsixIndex + AxisCount; i++) {
					var axis = Form.AsixContexts[i];
					
					if (axis.ShowAxis) {
						hasAxis = true;
						if(!axis.WithNumbers) {
							toolTipSucess = false;
							WeightToolTip = "Заполните номера весов для всех осей";
						}
					}

				}

				if (!hasAxis) {
					WeightToolTip = "Добавьте оси для взвешивания";
					toolTipSucess = false;
				}
			}


			IsWeighButtonEnable = toolTipSucess;

			if (toolTipSucess) {
				WeightToolTip = "";
			}
		}


		/// <summary>
		/// Collects the work numbers of unfinished points on shown axes that have both points
		/// filled, within the half chosen by StartAsixIndex. It returns what _dbm.NotExistsScales
		/// gives back for them, and the caller treats any entry as a missing scale.
		/// </summary>
		private int[] NotScalesExists() {

			var workNumbers = Form.AsixContexts.Where((a, i) => a.ShowAxis && !String.IsNullOrEmpty(a.TopPoint) && !String.IsNullOrEmpty(a.BottomPoint) && (Form.StartAsixIndex == 0 ? (i < AxisCount) : i >= AxisCount)).SelectMany(a => a.GetNotSucessPoints().Where(wp => wp.WorkNumber.HasValue).Select(wp => wp.WorkNumber.Value)).ToArray();

			return _dbm.NotExistsScales(workNumbers);

		}





		/// <summary>
		/// When BindInvertToggleButton is on, or the toggle is being cleared, the truck field is
		/// set to the opposite value directly. So unchecking one toggle always checks the other,
		/// and only one validation pass runs. Checking the trailer while unbound leaves the truck
		/// as it was.
		/// </summary>
		public bool TrailerChecked {
			get {
				return _trailerChecked;
			}
			set {
				_trailerChecked = value;
				if (BindInvertToggleButton || value == false) {
					_truckChecked = !value;
					OnPropertyChanged(nameof(TruckChecked));
					OnPropertyChanged(nameof(TruckToggleBackground));
				}

				OnSliderOrTooglePointChange();
				OnPropertyChanged(nameof(TrailerChecked));
				OnPropertyChanged(nameof(TrailerToggleBackground));
			}
		}

		/// <summary>
		/// Mirror of TrailerChecked with the two roles swapped.
		/// </summary>
		public bool TruckChecked {
			get {
				return _truckChecked;
			}
			set {
				_truckChecked = value;
				if (BindInvertToggleButton || value == false) {
					_trailerChecked = !value;
					OnPropertyChanged(nameof(TrailerChecked));
					OnPropertyChanged(nameof(TrailerToggleBackground));
				}

				OnSliderOrTooglePointChange();
				OnPropertyChanged(nameof(TruckChecked));
				OnPropertyChanged(nameof(TruckToggleBackground));
			}
		}

		public bool PrintTabItemEnabel {
			get {
				return _printTabItemEnabel;
			}

			set {
				_printTabItemEnabel = value;
				OnPropertyChanged(nameof(PrintTabItemEnabel));
			}
		}


		ICommand _connectSettings;
		public ICommand ConnectSettingsCommand {
			get {
				return _connectSettings ?? (_connectSettings = new ExceptionHandlingRelayCommand(ConnectSettings));
			}
		}
		public bool IsWeighButtonEnable {
			get { return _isWeighButtonEnable; }
			set {
				_isWeighButtonEnable = value;
				OnPropertyChanged(nameof(IsWeighButtonEnable));
			}
		}


		public Visibility ShowAdminMenu {
			get {
				return _showAdminMenu;
			}

			set {
				_showAdminMenu = value;
				OnPropertyChanged(nameof(ShowAdminMenu));
			}
		}

		ICommand _usersManagment;

		public ICommand UsersManagmentCommand {
			get {
				return _usersManagment ?? (_usersManagment = new ExceptionHandlingRelayCommand(UsersManagment));
			}
		}
		ICommand _globalSettings = null;

		public ICommand GlobalSettingsCommand {
			get {
				return _globalSettings ?? (_globalSettings = new ExceptionHandlingRelayCommand(GlobalSettings));
			}
		}

		/// <summary>
		/// Each call opens a new global settings window. On close the reference is dropped,
		/// settings are reloaded into Form, and each AsixDistance item gets the new distance format
		/// before DistanceLabel is raised.
		/// </summary>
		private void GlobalSettings() {
			GlobalSettingsWindow = new GlobalSettingWindow();
			GlobalSettingsWindow.Closed += (s, e) => {
				GlobalSettingsWindow = null;
				var globalSetting = _dbm.GetGlobalSettings();
				Form.UpdateGlobalSettings(globalSetting);
				// Tatarstan takes distances in metres, every other region in millimetres.
				var distanceFormat = globalSetting.RegionSelected == RegionType.Tatarstan ? DistanceFormat.Meters : DistanceFormat.Millimeters;
				foreach (var item in Form.AsixDistance) {
					item.DistanceFormat = distanceFormat;
				}
				Form.RaisePropertyChanged(nameof(FormViewModel.DistanceLabel));
			};
			GlobalSettingsWindow.Show();

		}

		private void UsersManagment() {
			UsersManagmentWindow = new UsersManagement();
			UsersManagmentWindow.Closed += UsersManagmentWindow_Closed;

			UsersManagmentWindow.Show();
		}

		/// <summary>
		/// Closing the users window also drops the GlobalSettingsWindow reference.
		/// </summary>
		private void UsersManagmentWindow_Closed(object sender, EventArgs e) {
			UsersManagmentWindow = null;
			GlobalSettingsWindow = null;

		}


		public UsersManagement UsersManagmentWindow { get; set; }
		public GlobalSettingWindow GlobalSettingsWindow { get; set; }


		public bool ResetAxisEnable {
			get {
				return _resetAxisEnable;
			}

			set {
				_resetAxisEnable = value;
				OnPropertyChanged(nameof(ResetAxisEnable));
			}
		}


		public bool TruckToggleEnable {
			get {
				return _truckToggleEnable;
			}

			set {
				_truckToggleEnable = value;
				OnPropertyChanged(nameof(TruckToggleEnable));
			}
		}

		public bool TrailerToggleEnable {
			get {
				return _trailerToggleEnable;
			}

			set {
				_trailerToggleEnable = value;
				OnPropertyChanged(nameof(TrailerToggleEnable));
			}
		}

		/// <summary>
		/// The reference is cleared on Closing, so Activated stops targeting this window once it
		/// starts closing.
		/// </summary>
		private void ConnectSettings() {
			_connectSettingsWindow = new ConnectSettingsWindow();
			_connectSettingsWindow.Closing += _connectSettingsWindow_Closing;
			_connectSettingsWindow.Show();
		}

		private void _connectSettingsWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			_connectSettingsWindow = null;
		}

		/// <summary>
		/// The log view model is hooked to the window's Activated event and loaded before Show. The
		/// reference is cleared on Closed, which also stops Form.UpdateLogList from forwarding.
		/// </summary>
		private void OpenLogWindow() {
			try {
				_logView = new LogView();
				_logView.Closed += (o,e) => {
					_logView = null;
				};
				var viewModel = (LogViewModel)_logView.DataContext;
				_logView.Activated += viewModel.Activated;
				viewModel.UpdateLogList();
				_logView.Show();
			} catch (Exception ) {
				throw;
			}
		}







		/// <summary>
		/// Brings forward the child windows still held in these fields and each tracked database
		/// window; the null-conditional calls skip closed ones.
		/// </summary>
		public void Activated(object sender, EventArgs e) {
			_logView?.Activate();
			_connectSettingsWindow?.Activate();
			_scalesSettingWind?.Activate();
			UsersManagmentWindow?.Activate();
			foreach (var item in databaseWindows) {
				item.Activate();
			}

		}





		/// <summary>
		/// Dispatcher of the thread that ran the constructor; manager callbacks are invoked on it.
		/// </summary>
		private readonly Dispatcher _dispatcher;
		private readonly WeighManager _manager;
		private bool _newWeightBtnEnable;
		private WeightWorkMode _workMode;
		private int _sliderValue;
		private bool _trailerChecked;
		private bool _truckChecked;
		private bool _printTabItemEnabel;
		private ConnectSettingsWindow _connectSettingsWindow;
		private bool _isWeighButtonEnable;
		private LogView _logView;
		private WeighingSettingsView _scalesSettingWind;
		private Visibility _showAdminMenu;
		private bool _resetAxisEnable;
		private bool _truckToggleEnable;
		private bool _trailerToggleEnable;
		private string _weightToolTip;
		/// <summary>
		/// Loaded in the constructor; IsEmulationMode reads it and saves it back through _dbm.
		/// </summary>
		private AppSettingsModel appSettingsModel;
		private SettingsWindow _settingWind;
	}
}
