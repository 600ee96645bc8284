/*
 * Drives an update window through an IUpdateManager. The constructor subscribes to the manager's
 * progress event, takes the candidate's description and wraps each update string in an UpdateNote
 * for display. Update disables the button and starts UpdateApp. Each progress report then moves
 * the bar by setting its value and maximum from the reported counts.
 */
using GalaSoft.MvvmLight;
using Scales.UpdateManager;
using Scales.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Scales.ViewModel
{
    public class UpdateViewModel : DataBaseViewModel
    {
        double _progressMaximum;
        bool _UpdateButtonEnable;
        double _progressValue;
        ICommand _Update = null;
        string _Description;
        List<UpdateNote> _Updates;
        IUpdateManager manager;
        private Window window;

        public UpdateViewModel(IUpdateManager manager)
        {
            // The manager's event now references this view model, so the view model stays
            // reachable as long as the manager does.
            manager.UpdateProgress += Manager_UpdateProgress;
            this.manager = manager;
            Description = manager.UpdateCondidat.Descriptions;
            // Updates stays null when the candidate lists no updates.
            if (manager.UpdateCondidat.Updates != null)
            {
                Updates = manager.UpdateCondidat.Updates.Select(a => new UpdateNote() { Text = a }).ToList();
            }
            UpdateButtonEnable = true;
            // Default bar scale, used until the first progress report replaces it.
            ProgressMaximum = 100;
        }

        private void Manager_UpdateProgress(ulong current, ulong total)
        {
            // The counts are converted to double: with 512 of 2048 reported, the bar shows a
            // quarter.
            ProgressValue = current;
            ProgressMaximum = total;
        }



        /// <summary>
        /// Created once on first access; the command parameter is the update window.
        /// </summary>
        public ICommand UpdateCommand => _Update ?? (_Update = new ExceptionHandlingRelayCommand<Window>
            (Update));


        /// <summary>
        /// Disables the button first so a second click cannot start another update while this one
        /// runs; enables it again when the download cannot start, so that the update can be retried.
        /// </summary>
        void Update(Window window)
        {
            this.window = window;
            UpdateButtonEnable = false;
            try
            {
                manager.UpdateApp();
            }
            catch (Exception)
            {
                UpdateButtonEnable = true;
                throw;
            }
        }

        public bool UpdateButtonEnable { get { return _UpdateButtonEnable; } set { _UpdateButtonEnable = value; OnPropertyChanged("UpdateButtonEnable"); } }
        public double ProgressMaximum { get { return _progressMaximum; } set { _progressMaximum = value; OnPropertyChanged("ProgressMaximum"); } }
        public double ProgressValue { get { return _progressValue; } set { _progressValue = value; OnPropertyChanged("ProgressValue"); } }
        public string Description { get { return _Description; } set { _Description = value; OnPropertyChanged("Description"); } }
        public List<UpdateNote> Updates { get { return _Updates; } set { _Updates = value; OnPropertyChanged("Updates"); } }
    }
}
