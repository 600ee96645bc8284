/*
 * Edits the global settings loaded from the database when the view model is built. The constructor
 * copies each GlobalSettings value into a bindable property. SaveSettings writes the values back,
 * saves them through _dbm and closes the window it is given. OrganizationName and ScalesName read
 * and write GlobalSettings directly, so edits to them reach that object at once. The other values
 * live in fields until saved, and the SPVK text is kept as a nullable integer.
 */
using Scales.DataBase;
using Scales.Models;
using Scales.Wpf;
using System;
using System.Windows.Input;

namespace Scales.ViewModel
{
    public class SettingsViewModel : DataBaseViewModel
    {

        ICommand _saveSettings;
        public GlobalSettings GlobalSettings { get; set; }
        string _ogranizationAddress;
        int _spvkOrPpvk;
        int? _spvk;
        string _rouletteVereficationNumber;
        string _rouletteNumber;
        DateTime _RouletteVerificationStartDate;
        DateTime _rouletteVerificationEndDate;

        public SettingsViewModel(IDataBase dbm) : base(dbm)

        {
            // Must run first: the OrganizationName and ScalesName setters below dereference
            // GlobalSettings.
            GlobalSettings = _dbm.GetGlobalSettings();
            // This writes the value back into the same object it came from; the effect is the
            // change notification.
            OrganizationName = GlobalSettings.OrganizationName;
            OgranizationAddress = GlobalSettings.OrganizationAddress;
            ScalesName = GlobalSettings.ScalesName;
            // Set through the field, so parsing in the SPVK setter is skipped and no notification
            // is raised.
            _spvk = GlobalSettings.SPVK;
            RouletteNumber = GlobalSettings.RouletteNumber;
            RouletteVereficationNumber = GlobalSettings.RouletteVereficationNumber;
            RouletteVerificationStartDate = GlobalSettings.RouletteVerificationDate;
            RouletteVerificationEndDate = GlobalSettings.RouletteVerificationEndDate;
            SpvkOrPpvk = GlobalSettings.SpvkOrPpvk;
        }

        /// <summary>
        /// Created on first access and reused afterwards; the command parameter is the window to
        /// close after a successful save.
        /// </summary>
        public ICommand SaveSettingsCommand => _saveSettings ?? (_saveSettings = new ExceptionHandlingRelayCommand<System.Windows.Window>(SaveSettings));

        void SaveSettings(System.Windows.Window win)
        {
            try
            {
                GlobalSettings.OrganizationName = OrganizationName;
                GlobalSettings.OrganizationAddress = OgranizationAddress;
                GlobalSettings.ScalesName = ScalesName;
                GlobalSettings.SPVK = _spvk;
                GlobalSettings.RouletteNumber = RouletteNumber;
                GlobalSettings.RouletteVereficationNumber = RouletteVereficationNumber;
                GlobalSettings.RouletteVerificationDate = RouletteVerificationStartDate;
                GlobalSettings.RouletteVerificationEndDate = RouletteVerificationEndDate;
                GlobalSettings.SpvkOrPpvk = _spvkOrPpvk;
                // The window is closed only after the save returns, so a failed save leaves it
                // open with the edits intact.
                _dbm.SaveGlobalSettings(GlobalSettings);
                win.Close();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public string OrganizationName
        {
            get { return GlobalSettings.OrganizationName; }
            set
            {
                GlobalSettings.OrganizationName = value;
                OnPropertyChanged("OrganizationName");
            }
        }

        public string OgranizationAddress
        {
            get { return _ogranizationAddress; }
            set
            {
                _ogranizationAddress = value;
                OnPropertyChanged("OgranizationAddress");
            }
        }

        public int SpvkOrPpvk
        {
            get { return _spvkOrPpvk; }
            set
            {
                _spvkOrPpvk = value;
                OnPropertyChanged("SpvkOrPpvk");
            }
        }
        public string ScalesName
        {
            get { return GlobalSettings.ScalesName; }
            set
            {
                GlobalSettings.ScalesName = value;
                OnPropertyChanged("ScalesName");
            }
        }

        public string SPVK
        {
            // A null field gives empty text, because a Nullable with no value turns into "".
            get { return _spvk.ToString() ?? ""; }
            set
            {
                // Blank text clears the value; "42" stores 42, and non-numeric text makes
                // Convert.ToInt32 throw before the field changes.
                _spvk = string.IsNullOrWhiteSpace(value) ? (int?)null : Convert.ToInt32(value);
                OnPropertyChanged("SPVK");
            }
        }

        public string RouletteVereficationNumber
        {
            get { return _rouletteVereficationNumber; }
            set
            {
                _rouletteVereficationNumber = value;
                OnPropertyChanged("RouletteVereficationNumber");
            }
        }

        public string RouletteNumber
        {
            get { return _rouletteNumber; }
            set
            {
                _rouletteNumber = value;
                OnPropertyChanged("RouletteNumber");
            }
        }

        public DateTime RouletteVerificationStartDate
        {
            get { return _RouletteVerificationStartDate; }
            set
            {
                _RouletteVerificationStartDate = value;
                OnPropertyChanged("RouletteVerificationStartDate");
            }
        }

        public DateTime RouletteVerificationEndDate
        {
            get { return _rouletteVerificationEndDate; }
            set
            {
                _rouletteVerificationEndDate = value;
                OnPropertyChanged("RouletteVerificationEndDate");
            }
        }
    }
}
