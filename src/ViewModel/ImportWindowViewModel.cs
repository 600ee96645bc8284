/*
 * A view model for importing weighings from a file into the database. ImportCommand picks a file
 * and enables the import. ImportFileCommand then starts a background thread that reads the file
 * through the export/import manager. When the read yields a model, the thread stores it under the
 * current user's Id. The thread then returns to the UI thread through the dispatcher captured in
 * the constructor. There, EndImport resets the flags, raises the import event and reports the
 * result.
 */
using System;
using System.Windows.Input;
using Scales.Wpf;
using Scales.DataBase;
using Scales.ExportDataManager;
using System.Windows.Forms;
using System.Windows;
using Scales.Models;

using Scales.Entity;
using System.Threading;

namespace Scales.ViewModel
{
    public class ImportWindowViewModel: DataBaseViewModel
    {
        public IExportImportManager ExportImportManager { get; set; }

        /// <summary>
        /// Raised by EndImport after every run that ends without an exception, whether or not the
        /// file could be read. Subscribers are notified before the result message is shown.
        /// </summary>
        public event Action import;

        private bool _exporerEnable;
        public bool ExporerEnable
        {
            get { return _exporerEnable; }
            set
            {
                _exporerEnable = value;
                OnPropertyChanged("ExporerEnable");
            }
        }

        public ICommand _ImportCommand = null;

        private string _filePath;

        /// <summary>
        /// Each ImportClick replaces this with a new dialog.
        /// </summary>
        private OpenFileDialog fileDialog;

        System.Windows.Threading.Dispatcher _dispatcher;

        public ImportWindowViewModel(IDataBase dbm,IExportImportManager exportImportManager, IUserSaveSafe saveSafe)
            : base(dbm)
        {
            // Must be created on the UI thread, since ImportRun marshals its results to this
            // dispatcher.
            _dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            ExporerEnable = true;
            ExportImportManager = exportImportManager;
            this.saveSafe = saveSafe;
        }

        public string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                _filePath = value;
                OnPropertyChanged("FilePath");
            }
        }

        public ICommand ImportCommand
        {
            get
            {
                return _ImportCommand ?? (_ImportCommand = new ExceptionHandlingRelayCommand(ImportClick));
            }
        }

        private void ImportClick()
        {
            fileDialog = new OpenFileDialog();
            fileDialog.InitialDirectory = "c:\\";
            fileDialog.Filter = "scaledb (*.scaledb)|*.scaledb|All files (*.*)|*.*";
            fileDialog.FilterIndex = 1;
            // RestoreDirectory puts the process's current directory back after the dialog closes,
            // so InitialDirectory applies only to where browsing starts.
            fileDialog.RestoreDirectory = true;

            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                FilePath = fileDialog.FileName;
                ImportBtnEnable = true;
            }
        }

        private ICommand _importFile;

        public ICommand ImportFileCommand
        {
            get
            {
                return _importFile ?? (_importFile = new ExceptionHandlingRelayCommand(ImportFile));
            }
        }

        private bool _importBtnEnable;
        public bool ImportBtnEnable
        {
            get { return _importBtnEnable; }
            set
            {
                _importBtnEnable = value;
                OnPropertyChanged("ImportBtnEnable");
            }

        }
        /// <summary>
        /// Provides User.Id, which ImportRun passes to the database as the owner of the imported
        /// data.
        /// </summary>
        private IUserSaveSafe saveSafe;

        private void ImportFile()
        {
            // The flags are cleared before the thread starts, so the UI is disabled before any
            // work begins.
            System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(ImportRun));
            ExporerEnable = false;
            ImportBtnEnable = false;
            thread.Start();
        }

        private void ImportRun()
        {
            try
            {
                WeighingsExportModel model = ExportImportManager.Import<WeighingsExportModel>(FilePath, ExportImportDataType.Weighing);
                // A null model means the manager could not read the file. In that case nothing is
                // written, and EndImport reports a wrong format.
                if(model != null)
                    _dbm.ImportModel(model, saveSafe.User.Id);
                // The UI thread receives only whether the file could be read.
                _dispatcher.Invoke(new Action(() => EndImport(model != null)));
            }
            catch (Exception e)
            {
                // An exception here would end the program: it is logged and shown on the UI
                // thread, and the buttons are enabled again.
                Logger.WriteLog(e);
                _dispatcher.Invoke(new Action(() =>
                {
                    ExporerEnable = true;
                    ImportBtnEnable = true;
                    System.Windows.MessageBox.Show(e.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }));
            }
        }

        /// <summary>
        /// ImportBtnEnable is left false, so another import needs a new file chosen through
        /// ImportCommand. Only ExporerEnable becomes true again.
        /// </summary>
        private void EndImport(bool sucess)
        {
            ExporerEnable = true;
            ImportBtnEnable = false;
            import?.Invoke();
            System.Windows.MessageBox.Show(sucess ? "Успешно импортировано" : "Неверный формат файла");
        }
    }
}
