/*
 * A view model for exporting weighings within a date range to a file. ExportFileCommand picks the
 * target path, and ExportCommand then runs the export on a new background thread. That thread
 * builds an options model from FromDate and ToDate, gets a WeighingsExportModel from the database
 * and hands it to the export manager. It then goes back to the UI thread through the dispatcher
 * captured in the constructor. There, the export button and the file-picker flag are set again and
 * a message is shown.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Scales.DataBase;
using Scales.ExportDataManager;

using Scales.Entity;
using Scales.Wpf;

using Microsoft.Win32;

using Scales.Models;

namespace Scales.ViewModel
{
    public class ExportWindowViewModel : DataBaseViewModel
    {
        public IExportImportManager exportImportManager { get; set; }
        public IUserSaveSafe saveSafe { get; set; }

        private ICommand _exportFile;

        System.Windows.Forms.SaveFileDialog fileDialog;

        private DateTime _fromDate;

        private DateTime _toDate;

        private bool _exportBtnEnable;

        private DateRange _dateRange;

        private string _filePath;

        /// <summary>
        /// The dispatcher is taken from the constructing thread, so the view model must be created
        /// on the UI thread for the worker's Invoke calls to reach it.
        /// </summary>
        public ExportWindowViewModel(IDataBase dbm, IExportImportManager exportImportManager, IUserSaveSafe saveSafe)
            : base(dbm)
        {
            this.saveSafe = saveSafe;
            // The range defaults to midnight one month ago through midnight today. Built at 14:30
            // on the 31st of a month followed by a 30-day month, FromDate is midnight on the last
            // day of the previous month, because AddMonths clamps the day.
            _fromDate = DateTime.Now.AddMonths(-1).Date;
            _toDate = DateTime.Now.Date;
            _dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            this.exportImportManager = exportImportManager;
            ExporerEnable = true;
        }

        public ICommand ExportFileCommand
        {
            get
            {
                // The command is created on first read and reused, so every binding gets the same
                // instance.
                return _exportFile ?? (_exportFile = new ExceptionHandlingRelayCommand(ExportFile));
            }
        }

        private void ExportFile()
        {
            fileDialog = new System.Windows.Forms.SaveFileDialog();
            // The filter holds two description/pattern pairs, and FilterIndex is 1-based, so index
            // 1 preselects the scaledb pair.
            fileDialog.Filter = "scaledb (*.scaledb)|*.scaledb|All files (*.*)|*.*";
            fileDialog.FilterIndex = 1;
            fileDialog.RestoreDirectory = true;

            // If the dialog is cancelled, FilePath and ExportBtnEnable keep their previous values.
            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                FilePath = fileDialog.FileName;
                ExportBtnEnable = true;
            }
        }

        public string FilePath
        {
            get { return _filePath; }
            set
            {
                _filePath = value;
                OnPropertyChanged("FilePath");
            }
        }

        public DateTime FromDate
        {
            get { return _fromDate; }
            set
            {
                _fromDate = value;
                OnPropertyChanged("FromDate");
            }
        }

        public DateTime ToDate
        {
            get { return _toDate; }
            set
            {
                _toDate = value;
                OnPropertyChanged("ToDate");
            }
        }

        public bool ExportBtnEnable
        {
            get { return _exportBtnEnable; }
            set
            {
                _exportBtnEnable = value;
                OnPropertyChanged("ExportBtnEnable");
            }

        }

        /// <summary>
        /// Only FromDate and ToDate raise change notifications here; the DateRange property itself
        /// raises none.
        /// </summary>
        public DateRange DateRange
        {
            get { return _dateRange; }
            set
            {
                FromDate = value.MinDate;
                ToDate = value.MaxDate;
                _dateRange = value;
            }
        }

        private ICommand _export;

        public ICommand ExportCommand
        {
            get
            {
                return _export ?? (_export = new ExceptionHandlingRelayCommand(Export));
            }
        }

        private System.Threading.Thread _Thread;

        private System.Windows.Threading.Dispatcher _dispatcher;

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

        private void Export()
        {
            // Both flags stay false until EndExport or the catch block in ExportRun sets them
            // back.
            ExportBtnEnable = false;
            ExporerEnable = false;
            _Thread = new System.Threading.Thread(new System.Threading.ThreadStart(ExportRun));
            _Thread.Start();
        }

        private void ExportRun()
        {
            try
            {
                var exportModel = new Scales.Models.WeighingExportOptionModel()
                {
                    FromDate = FromDate,
                    ToDate = ToDate
                };
                // FromDate and ToDate are read on the worker thread when the options model is
                // built. Later edits in the UI do not affect a run that has already started.
                WeighingsExportModel model = _dbm.ExportModel(exportModel, saveSafe.InstanceModel);
                exportImportManager.Export<WeighingsExportModel>(FilePath, ExportImportDataType.Weighing, model);
                // Invoke blocks this thread until EndExport has run on the UI thread.
                _dispatcher.Invoke(new Action(EndExport));
            }
            catch (Exception e)
            {
                // An exception here would end the program: it is logged and shown on the UI
                // thread, and the buttons are enabled again.
                Logger.WriteLog(e);
                _dispatcher.Invoke(new Action(() =>
                {
                    ExporerEnable = true;
                    ExportBtnEnable = true;
                    MessageBox.Show(e.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }));
            }
        }

        /// <summary>
        /// Runs on the UI thread through Invoke, so the property notifications and the message box
        /// happen there.
        /// </summary>
        private void EndExport()
        {
            ExporerEnable = true;
            ExportBtnEnable = true;
            System.Windows.Forms.MessageBox.Show("Экспорт успешно завершен.");
        }
    }
}
