/*
 * Manages the list of scales: it loads them from the database sorted by work number and lets the
 * user add, edit or delete one through an add/edit window bound to EditableScale. EditableScale is
 * a separate working copy, so the list changes only when save runs. Each field setter raises a
 * change notice that the view model's own handler turns into a fresh IsSaveEnable check.
 * CreateWindowOpen and EditWindowOpen record which mode the shared window is in. SaveEditedScale
 * uses them to insert or update, and the windows' Closed handlers reset them.
 */
using GalaSoft.MvvmLight.Command;
using Scales.DataBase;
using Scales.Models;
using Scales.View;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Scales.ViewModel
{
    public class WeighingSettingsViewModel : DataBaseViewModel
    {
        private ObservableCollection<ScaleModel> _scales;
        private ScaleModel _selectedScale;
        private ICommand _deleteScale;
        private string _windowTitle;
        private ICommand _addNewScale;
        private ICommand _saveNew;
        private AddScaleWindow _addScalesWindow;
        private AddScaleWindow _editScalesWindow;
        private bool _isSaveEnable;
        private string _SaveButtonText;
        private ICommand _editSelectedScale;
        private bool _editWindowOpen;
        private bool _createWindowOpen;

        public WeighingSettingsViewModel(IDataBase dbm)
            : base(dbm)
        {

            Scales = new ObservableCollection<ScaleModel>(_dbm.GetScales().OrderBy(a => a.WorkNumber));
            _isSaveEnable = false;
            // The view model listens to its own notifications, so every edit of a checked field
            // reruns the save check.
            PropertyChanged += WeighingSettingsViewModel_PropertyChanged;
        }

        public AppSettingsModel AppSettingsModel { get; set; }

        /// <summary>
        /// Save is allowed only when the work number is set, the factory and serial numbers are
        /// non-null, the valid date is after today, and no other scale (different Id) has the same
        /// work number. Example: with scales numbered 1 and 2, a new scale numbered 2 is refused,
        /// but editing scale 2 and keeping its number passes because its own Id is excluded.
        /// </summary>
        private void WeighingSettingsViewModel_PropertyChanged(object sender,
            PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(NewScaleWorkNumber):
                case nameof(NewScaleFactoryNumber):
                // Raised under this name by the NewScaleSerialNumber setter, so serial number
                // edits are checked too.
                case "NewScaleCertificateNumber":
                case nameof(NewScaleValidDate):
                    bool isWorkNumberHasValue = EditableScale.WorkNumber.HasValue;
                    bool isFactoryNumberNotNull = EditableScale.FactoryNumber != null;
                    bool isCertificateNumberNotNull = EditableScale.SerialNumber != null;
                    bool isValidDateChosen = EditableScale.ValidDate > DateTime.Now.Date;
                    bool isWorkNumberNotUnique = Scales
                        .Where(a => a.Id != EditableScale.Id)
                        .Any(a => a.WorkNumber == EditableScale.WorkNumber);
                    bool isSaveEnable = isWorkNumberHasValue &&
                        isFactoryNumberNotNull &&
                        isCertificateNumberNotNull &&
                        isValidDateChosen &&
                        !isWorkNumberNotUnique;
                    IsSaveEnable = isSaveEnable;
                    break;
            }
        }

        public ObservableCollection<ScaleModel> Scales
        {
            get { return _scales; }
            set
            {
                _scales = value;
                OnPropertyChanged(nameof(Scales));
            }
        }

        public ScaleModel SelectedScale
        {
            get { return _selectedScale; }
            set
            {
                _selectedScale = value;
                OnPropertyChanged(nameof(SelectedScale));
                OnPropertyChanged(nameof(IsScaleSelected));
            }
        }

        public ICommand DeleteScaleCommand => _deleteScale ??
            (_deleteScale = new Wpf.ExceptionHandlingRelayCommand(DeleteScale));

        public string WindowTitle
        {
            get { return _windowTitle; }
            set
            {
                _windowTitle = value;
                OnPropertyChanged(nameof(WindowTitle));
            }
        }

        public ICommand AddNewScaleCommand => _addNewScale ??
            (_addNewScale = new Wpf.ExceptionHandlingRelayCommand(AddNewScale));

        public bool IsScaleSelected => SelectedScale != null;

        public ScaleModel EditableScale { get; set; }

        public ICommand SaveNewCommand => _saveNew ??
            (_saveNew = new Wpf.ExceptionHandlingRelayCommand<Window>(SaveEditedScale));

        public string NewScaleWorkNumber
        {
            get
            {
                int? number = EditableScale.WorkNumber;
                return number == null ? null : number.Value.ToString();
            }
            set
            {
                // Empty text clears the number; non-numeric text makes Convert.ToInt32 throw a
                // FormatException out of the setter before the number changes.
                EditableScale.WorkNumber = String.IsNullOrEmpty(value) ? (int?)null : Convert.ToInt32(value);
                OnPropertyChanged(nameof(NewScaleWorkNumber));
            }
        }

        /// <summary>
        /// Issue date is not part of the save check, so changing it leaves IsSaveEnable as it is.
        /// </summary>
        public DateTime IssueDate
        {
            get { return EditableScale.IssueDate; }
            set
            {
                EditableScale.IssueDate = value;
                OnPropertyChanged(nameof(IssueDate));
            }
        }

        public string NewScaleFactoryNumber
        {
            get { return EditableScale.FactoryNumber; }
            set
            {
                EditableScale.FactoryNumber = value;
                OnPropertyChanged(nameof(NewScaleFactoryNumber));
            }
        }

        public string NewScaleSerialNumber
        {
            get { return EditableScale.SerialNumber; }
            set
            {
                EditableScale.SerialNumber = value;
                OnPropertyChanged("NewScaleCertificateNumber");
            }
        }

        public bool IsSaveEnable
        {
            get { return _isSaveEnable; }
            set
            {
                // Same as value != _isSaveEnable: the notice is raised only on an actual change.
                if (!value == _isSaveEnable)
                {
                    _isSaveEnable = value;
                    OnPropertyChanged(nameof(IsSaveEnable));
                }
            }
        }

        public DateTime? NewScaleValidDate
        {
            get { return EditableScale.ValidDate; }
            set
            {
                // Clearing the date stores today, which fails the after-today rule and so disables
                // save.
                EditableScale.ValidDate = value ?? DateTime.Now.Date;
                OnWindowActivate();
                OnPropertyChanged(nameof(NewScaleValidDate));

            }
        }

        /// <summary>
        /// Refocuses the add window, if one is open, after the valid date is set; the edit window
        /// is not refocused.
        /// </summary>
        private void OnWindowActivate()
        {
            _addScalesWindow?.Focus();

        }

        public string SaveButtonText => CreateWindowOpen ? "Сохранить" : "Редактировать";

        /// <summary>
        /// In create mode the database returns the stored scale, which is appended at the end of
        /// the list without re-sorting. In edit mode the copy's fields are written back onto the
        /// selected item and the list is rebuilt sorted by work number, replacing Scales. Closing
        /// the window then fires its Closed handler, which resets the mode.
        /// </summary>
        private void SaveEditedScale(Window window)
        {
            if (CreateWindowOpen)
            {
                var scale = _dbm.AddNewScales(EditableScale);
                Scales.Add(scale);
            }
            if (EditWindowOpen)
            {
                _dbm.UpdateScale(EditableScale.Id, EditableScale);
                SelectedScale.WorkNumber = EditableScale.WorkNumber;
                SelectedScale.FactoryNumber = EditableScale.FactoryNumber;
                SelectedScale.IssueDate = EditableScale.IssueDate;
                SelectedScale.Operating = EditableScale.Operating;
                SelectedScale.SerialNumber = EditableScale.SerialNumber;
                SelectedScale.ValidDate = EditableScale.ValidDate;
                Scales = new ObservableCollection<ScaleModel>(Scales.OrderBy(a => a.WorkNumber));
            }
            window.Close();
        }

        private void AddNewScale()
        {
            // Only one add window; a repeated command just focuses it.
            if (_addScalesWindow == null)
            {
                CreateWindowOpen = true;
                DateTime now = DateTime.Now.Date;
                // Defaults put the issue date 30 days back and the valid date 30 days ahead, so
                // the date rule already passes; save still starts off until a field edit runs the
                // check.
                EditableScale = new ScaleModel
                {
                    IssueDate = now.AddDays(-30),
                    ValidDate = now.AddDays(30)
                };
                _addScalesWindow = new AddScaleWindow();
                IsSaveEnable = false;
                // Closing drops the working copy and the window reference and leaves create mode.
                _addScalesWindow.Closed += (a, e) =>
                {
                    EditableScale = null;
                    _addScalesWindow = null;
                    CreateWindowOpen = false;
                };
                _addScalesWindow.Show();

            }
            else
            {
                _addScalesWindow.Focus();
            }
        }

        private bool EditWindowOpen
        {
            get { return _editWindowOpen; }
            set
            {
                _editWindowOpen = value;
                OnPropertyChanged("FormIsFisable");
                OnPropertyChanged(nameof(BottomButtonPanelVisibility));
            }
        }
        private bool CreateWindowOpen
        {
            get { return _createWindowOpen; }
            set
            {
                _createWindowOpen = value;
                OnPropertyChanged("FormIsFisable");
                OnPropertyChanged(nameof(BottomButtonPanelVisibility));
            }
        }

        /// <summary>
        /// Both mode flags raise this property, so the bottom buttons are hidden while either
        /// window is open.
        /// </summary>
        public Visibility BottomButtonPanelVisibility => CreateWindowOpen || EditWindowOpen ? Visibility.Collapsed : Visibility.Visible;

        public ICommand EditSelectedScaleCommand => _editSelectedScale ??
             (_editSelectedScale = new Wpf.ExceptionHandlingRelayCommand(EditSelectedScale));

        /// <summary>
        /// Needs SelectedScale to be set. Its fields, Id included, are copied so the update targets
        /// the same record and the uniqueness test skips it. Save starts enabled without running
        /// the check.
        /// </summary>
        private void EditSelectedScale()
        {
            if (_editScalesWindow == null)
            {
                EditWindowOpen = true;
                EditableScale = new ScaleModel
                {
                    Id = SelectedScale.Id,
                    WorkNumber = SelectedScale.WorkNumber,
                    FactoryNumber = SelectedScale.FactoryNumber,
                    IssueDate = SelectedScale.IssueDate,
                    Operating = SelectedScale.Operating,
                    SerialNumber = SelectedScale.SerialNumber,
                    ValidDate = SelectedScale.ValidDate
                };
                _editScalesWindow = new AddScaleWindow();
                IsSaveEnable = true;
                // Closing leaves edit mode and frees the slot for a new edit window.
                _editScalesWindow.Closed += (a, e) =>
                {
                    EditWindowOpen = false;
                    _editScalesWindow = null;
                };
                _editScalesWindow.Show();

            }
            else
            {
                _editScalesWindow.Focus();
            }
        }

        private void DeleteScale()
        {
            // Removes whatever object RemoveScales returns; the list changes only if that object
            // is in it.
            Scales.Remove(_dbm.RemoveScales(SelectedScale));
        }
    }
}
