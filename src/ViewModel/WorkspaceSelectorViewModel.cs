/*
 * Lets the user choose a workspace folder. The current path comes from the workspace store, OK is
 * enabled only while the path names an existing directory, and OK saves the model back to the
 * store and closes the window.
 */
using Scales.DataBase;
using Scales.Models;
using Scales.Wpf;
using Scales.WorkSpaceStore;
using System;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

namespace Scales.ViewModel
{
    public class WorkspaceSelectorViewModel : DataBaseViewModel
    {
        private WorkSpaceModel _workSpace;
        private readonly IWorkSpaceStore _workSpaceStore;
        private bool _okEnable;

        public string WorkSpace
        {
            get
            {
                return _workSpace.Path;
            }
            set
            {
                // Writes straight into the model taken from the store, so the change is in memory
                // at once but persisted only by OkCommand.
                _workSpace.Path = value;
                OkEnable = Directory.Exists(value);
                OnPropertyChanged(nameof(WorkSpace));
            }
        }

        private ICommand _browse = null;
        private FolderBrowserDialog browserDialog;
        private ICommand _okCommand=null;

        /// <summary>
        /// Uses the parameterless base, so no database handle is set.
        /// </summary>
        public WorkspaceSelectorViewModel(IWorkSpaceStore spaceStore)
        {
            _workSpaceStore = spaceStore;
            _workSpace = _workSpaceStore.GetWorkSpace();
            OkEnable = Directory.Exists(_workSpace.Path);

        }

        public ICommand BrowseCommand => _browse ?? (_browse = new ExceptionHandlingRelayCommand(Browse));

        private void Browse()
        {
            browserDialog = new FolderBrowserDialog();
            // Only OK updates the path, and it goes through the WorkSpace setter so the directory
            // check reruns; Cancel and other results leave the path as it was.
            switch (browserDialog.ShowDialog())
            {
                case DialogResult.OK:
                    WorkSpace = browserDialog.SelectedPath;
                    break;
                case DialogResult.Cancel:
                    break;
            }
        }

        public bool OkEnable
        {
            get { return _okEnable; }
            set
            {
                _okEnable = value;
                OnPropertyChanged(nameof(OkEnable));
            }
        }

        public ICommand OkCommandCommand => _okCommand ?? (_okCommand = new 
            ExceptionHandlingRelayCommand<Window>(OkCommand));

        private void OkCommand(Window window)
        {
            _workSpaceStore.SaveWorkSpace(_workSpace);
            window.Close();
        }

        public void Activated(object sender, EventArgs eventArgs)
        {
        }
    }
}
