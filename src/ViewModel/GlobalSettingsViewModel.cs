/*
 * Lets a settings window edit the object returned by Copy() on the database's global settings,
 * then write it back on save. Each bound setter changes that object and raises a change
 * notification under its own name. SaveGlobalCommand passes the same object to SaveGlobalSettings
 * and then closes the window given as the command parameter.
 */
using System.Windows;
using System.Windows.Input;
using Scales.DataBase;
using Scales.Models;
using Scales.Wpf;

namespace Scales.ViewModel
{

    public class GlobalSettingsViewModel : DataBaseViewModel
    {
        private readonly GlobalSettings _settings;
        private readonly IDataBase _dataBase;
        private ICommand _saveGlobalCommand;

        public GlobalSettingsViewModel(IDataBase dataBase)
        {
            _dataBase = dataBase;
            // Every property reads and writes this returned object, and it is what
            // SaveGlobalCommand later hands back to the database.
            _settings = dataBase.GetGlobalSettings().Copy();

        }

        public string PaymentOptions
        {
            get { return _settings.PaymentOptions; }
            set
            {
                _settings.PaymentOptions = value;
                OnPropertyChanged("PaymentOptions");
            }
        }

        public int RegionSelectedIndex
        {
            // Exposes the enum as its integer value so a selector's index maps directly onto
            // RegionType; e.g. index 1 becomes (RegionType)1.
            get { return (int)_settings.RegionSelected;}
            set
            {
                _settings.RegionSelected = (RegionType)value;
                OnPropertyChanged("RegionSelectedIndex");
            }
        }

        public bool ShowFullOverweight
        {
            get { return _settings.ShowFullOverweight; }
            set
            {
                _settings.ShowFullOverweight = value;
                OnPropertyChanged("ShowFullOverweight");
            }
        }

        public string MeasuringMode
        {
            get { return _settings.MeasuringMode; }
            set
            {
                _settings.MeasuringMode = value;
                OnPropertyChanged("MeasuringMode");
            }
        }

        public ICommand SaveGlobalCommandCommand
        {
            get { return _saveGlobalCommand ?? (_saveGlobalCommand = new ExceptionHandlingRelayCommand<Window>(SaveGlobalCommand)); }
        }

        /// <summary>
        /// If SaveGlobalSettings throws, Close is never reached and the window stays open with the
        /// edits still in place.
        /// </summary>
        private void SaveGlobalCommand(Window window)
        {
            _dataBase.SaveGlobalSettings(_settings);
            window.Close();
        }

    }
}
