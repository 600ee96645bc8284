/*
 * Builds and edits the serial-port connection settings in a window. The view model loads them from
 * the database, or uses a fixed default when none are stored, and writes them back through a save
 * command that also closes the window. ConnectSettings stores baud rate and data bits as ints and
 * stop bits and parity as enums, but exposes them as strings for binding, parsing each string on
 * set; the *Int and *Enum properties return the typed values. ConnectSettingsData is a plain
 * serializable copy for storage, built by GetData and read back by the data constructor.
 */
using System;
using GalaSoft.MvvmLight;
using System.Windows.Input;
using System.Windows;
using System.IO.Ports;
using Scales.Wpf;
using Scales.DataBase;

namespace Scales.ViewModel
{
    public class ConnectSettingsViewModel : DataBaseViewModel
    {
        private ICommand _saveConnectSettings;
        public ICommand SaveConnectSettingsCommand
        {
            get
            {
                return _saveConnectSettings ?? (_saveConnectSettings =
                           new ExceptionHandlingRelayCommand<Window>(SaveConnectSettings));
            }
        }

        public ConnectSettingsViewModel(IDataBase dbm) : base(dbm)
        {
           // The default parses to port Com1, 9600 baud, 8 data bits, StopBits.None and
           // Parity.None; this same object is bound to the window and later saved.
           ConnectSettings= dbm.GetConnectSetting() ?? new ConnectSettings("Com1", "9600", "8", "None", "None");
        }

        public ConnectSettings ConnectSettings { get; set; }

        private void SaveConnectSettings(Window window)
        {
            // The window closes before the save runs, so a failing save leaves it already closed.
            window.Close();
            _dbm.SaveConnectSettings(ConnectSettings);
        }
    }

    [Serializable]
    public class ConnectSettingsData
    {
        public string ComPort { get; set; }
        public int Bod { get; set; }
        public int DataBit { get; set; }
        public StopBits StopBit { get; set; }
        public Parity Parity { get; set; }
    }

    public class ConnectSettings : ViewModelBase
    {
        private string _comPort;
        private int _bod;
        private Int32 _dataBit;
        private StopBits _stopBit;
        private Parity _paritet;

        /// <summary>
        /// The strings go through the same parsing as the setters: a non-numeric baud or data-bit
        /// string, or an unknown enum name, throws.
        /// </summary>
        public ConnectSettings(string comPort, string bod, string databit, string stopbit, string paritet)
        {
            _comPort = comPort;
            _bod = Convert.ToInt32(bod);
            DataBit = databit;
            StopBit = stopbit;
            Paritet = paritet;
        }

        public ConnectSettings(ConnectSettingsData data)
        {
            _comPort = data.ComPort;
            _bod = data.Bod;
            _dataBit = data.DataBit;
            _stopBit = data.StopBit;
            _paritet = data.Parity;
        }

        public ConnectSettingsData GetData()
        {
            return new ConnectSettingsData()
            {
                ComPort = _comPort,
                Bod = _bod,
                DataBit = _dataBit,
                StopBit = _stopBit,
                Parity = _paritet
            };
        }

        /// <summary>
        /// Leaves every field at its default: null port, 0 baud, 0 data bits, StopBits.None and
        /// Parity.None.
        /// </summary>
        public ConnectSettings()
        {
            
        }

        public string ComPort
        {
            get
            {
                return _comPort;
            }
            set
            {
                _comPort = value;
                OnPropertyChanged("ComPort");
            }
        }

        public string Bod
        {
            get
            {
                return _bod.ToString();
            }
            set
            {                
                // Convert.ToInt32 turns null into 0 and throws on text that is not a whole number.
                _bod = Convert.ToInt32(value);
                OnPropertyChanged("Bod");
            }
        }

        public string DataBit
        {
            get
            {
                return _dataBit.ToString();
            }
            set
            {
                _dataBit = Convert.ToInt32(value);
                OnPropertyChanged("DataBit");
            }
        }

        public string StopBit
        {
            get
            {
                return _stopBit.ToString();
            }
            set
            {
                // A null value becomes StopBits.None; any other string must be an enum name or
                // number, or Enum.Parse throws.
                if (value == null)
                    value = StopBits.None.ToString();

                _stopBit = (StopBits)Enum.Parse(typeof(StopBits), value);

                OnPropertyChanged("StopBit");
            }
        }

        public string Paritet
        {
            get
            {
                return _paritet.ToString();
            }
            set
            {
                // Null falls back to Parity.Even here, unlike the None parity used by the default
                // settings.
                if (value == null)
                    value = Parity.Even.ToString();

                _paritet = (Parity)Enum.Parse(typeof (Parity), value);
                OnPropertyChanged("Paritet");
            }
        }

        public int BodInt {
            get
            {
                return _bod;
            }
        }

        public int DataBitInt
        {
            get
            {
                return _dataBit;
            }
        }

        public StopBits StopBitsEnum
        {
            get
            {
                return _stopBit;
            }
        }

        public Parity ParityEnum
        {
            get
            {
                return _paritet;
            }
        }

        /// <summary>
        /// Null names are dropped, so RaisePropertyChanged is only called with a real property
        /// name.
        /// </summary>
        protected virtual void OnPropertyChanged(string name)
        {
            if (name != null)
                RaisePropertyChanged(name);
        }
    }
}
