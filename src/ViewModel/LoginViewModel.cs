/*
 * Drives the login window: it loads app settings and users from the database, preselects the last
 * user who logged in, and compares the typed password's MD5 hash with the chosen user's before
 * opening the work window. A login of SuperAdmin with the password whose hash sits in the app
 * config opens user management instead of logging anyone in. An empty user list opens user
 * management by itself. Closing that window, or the workspace selector, clears the cached list so
 * the Users binding reloads it. The update window is shown at once if the update manager already
 * has a candidate, otherwise when its new-version event fires.
 */
using GalaSoft.MvvmLight.Command;
using Scales.DataBase;
using Scales.Entity;
using Scales.Manager;
using Scales.Models;
using Scales.UpdateManager;
using Scales.View;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Scales.ViewModel
{
    public class LoginViewModel : DataBaseViewModel
    {
        private string _newLogin;
        public const string ChoseLoginText = "Выберите пользователя";
        /// <summary>
        /// Cached user list; null means the next read of Users loads it from the database.
        /// </summary>
        private List<UserModel> _users;
        private ICommand _loginCommand;
        private WorkspaceSelectorWindow _workspaceSelectorWindow;
        private ICommand _closeCommand;
        private int? _selectedUserId;
        private IUserSaveSafe _userSafe;
        /// <summary>
        /// Holds the automatically opened user management window while it is open, so GetUsers
        /// opens at most one at a time.
        /// </summary>
        private UsersManagement usersManagement;
        private const string PreAdminUserPassword = "PRE_ADMIN_PASSWORD";
        private bool _isUserSelected;
        private UpdateWindow updateWindow;

        /// <summary>
        /// Any failure here is logged and shown in a message box, leaving the view model built but
        /// possibly without settings or the update subscription.
        /// </summary>
        public LoginViewModel(IDataBase dbm, IUserSaveSafe userSafe, IUpdateManager manager) : base(dbm)
        {
            try
            {

                AppSettingsModel = _dbm.GetAppSettingsModel();
                _userSafe = userSafe;
                SelectedUserId = AppSettingsModel.LastLoginUserId;
                // No candidate yet, so wait for the manager's event; otherwise a newer version is
                // already known and the window opens now.
                if (manager.UpdateCondidat == null)
                {
                    manager.NewversionEvent += Manager_NewversionEvent;
                }
                else
                {
                    ShowUpdateWindow();
                }
                Console.WriteLine("Create LoginView");
            }
            catch (Exception e)
            {
                Logger.WriteLog(e);
                MessageBox.Show(e.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public string NewLogin
        {
            get
            {
                return _newLogin;
            }
            set
            {
                _newLogin = value;
                OnPropertyChanged(nameof(NewLogin));
            }
        }

        /// <summary>
        /// Setting NewLogin to blank or whitespace replaces it with ChoseLoginText; that nested set
        /// raises its own notice before this call reaches the base, so the view sees two changes. A
        /// login that trims to SuperAdmin turns IsUserSelected on even with no user chosen.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(NewLogin):
                    if (string.IsNullOrWhiteSpace(_newLogin))
                    {
                        NewLogin = ChoseLoginText;
                        break;
                    }
                    else
                    {
                        if (IsSuperUserLogin(_newLogin))
                        {
                            IsUserSelected = true;
                        }
                    }

                    break;
                default:
                    break;
            }
            base.OnPropertyChanged(propertyName);
        }

        private bool IsSuperUserLogin(string newLogin)
        {
            // Exact, case-sensitive match after trimming: " SuperAdmin " matches, "superadmin"
            // does not.
            return newLogin.Trim() == "SuperAdmin";
        }

        private void Manager_NewversionEvent(AppVersion obj)
        {
            ShowUpdateWindow();
        }

        private void ShowUpdateWindow()
        {
            updateWindow = new UpdateWindow();
            updateWindow.Show();
        }

        public List<UserModel> Users => GetUsers();

        /// <summary>
        /// Reads the database only when the cache is null. An empty list opens user management
        /// once; its Closed handler clears the reference and calls ReloadUsers, so the binding
        /// calls here again and the window reopens if the list is still empty.
        /// </summary>
        public List<UserModel> GetUsers()
        {
            if (_users == null)
                _users = _dbm.GetUsers();
            if (_users.Count == 0 && usersManagement == null)
            {
                usersManagement = new UsersManagement();
                usersManagement.Closed += (o, e) =>
                {
                    usersManagement = null;
                    ReloadUsers(o, e);
                };
                usersManagement.Show();
            }
            return _users;
        }

        /// <summary>
        /// Dropping the cache and raising Users makes bound controls read Users again, which
        /// reloads from the database through GetUsers.
        /// </summary>
        private void ReloadUsers(object sender, EventArgs e)
        {
            _users = null;
            OnPropertyChanged(nameof(Users));
        }

        public AppSettingsModel AppSettingsModel { get; set; }

        /// <summary>
        /// IsUserSelected follows whether an id is set; no change notice is raised for
        /// SelectedUserId itself.
        /// </summary>
        public int? SelectedUserId
        {
            get { return _selectedUserId; }
            set
            {
                _selectedUserId = value;
                IsUserSelected = SelectedUserId.HasValue;
            }
        }

        public ICommand Login => _loginCommand ?? (_loginCommand =
                        new Wpf.ExceptionHandlingRelayCommand<Window>(LoginCommand));

        /// <summary>
        /// The window passed in must contain an element named PasswordBox of type PasswordBox, or
        /// the cast throws.
        /// </summary>
        private void LoginCommand(Window window)
        {
            PasswordBox passwordBox = (PasswordBox)window.FindName("PasswordBox");
            var pass = passwordBox.Password;
            // Super-admin path: both the password hash and the login match, so user management
            // opens and its closing reloads the users; nobody is logged in.
            if (pass != null && pass.Md5Hash() == ConfigurationManager.AppSettings["SuperAdminPasswordHash"] && IsSuperUserLogin(NewLogin))
            {
                var management = new UsersManagement();
                management.Closed += ReloadUsers;
                management.Show();
                return;
            }

            if (pass != null)
            {
                // The selected id is looked up in the cached users; no selection or an unknown id
                // asks the user to choose one.
                UserModel selectedUser = Users.FirstOrDefault(t => SelectedUserId == t.Id);
                if (selectedUser == null)
                {
                    MessageBox.Show(ChoseLoginText);
                    return;
                }
                if (selectedUser.Blocked)
                {
                    MessageBox.Show("Пользователь заблокирован!");
                    passwordBox.Password = "";
                    return;
                }
                if (selectedUser.Password == pass.Md5Hash())
                {
                    // The chosen user is put in the shared user holder before the work window is
                    // created.
                    _userSafe.User = selectedUser;
                    try
                    {
                        IsUserSelected = false;
                        WorkView workViewWindow = new WorkView();

                        // The work window's DataContext must be a WorkViewModel; its Activated and
                        // OnWindowClosing handlers are hooked to the window's events.
                        workViewWindow
                            .Activated += ((WorkViewModel)workViewWindow.DataContext).Activated;
                        workViewWindow.Closing += ((WorkViewModel)workViewWindow.DataContext).OnWindowClosing;
                        workViewWindow.Show();
                        // The last login is saved only after the work window is shown, so a
                        // failure above keeps the previous choice in the settings.
                        AppSettingsModel.LastLoginUserId = SelectedUserId;
                        _dbm.SaveAppSettings(AppSettingsModel);
                        window.Close();
                    }
                    catch (Exception e)
                    {

                        throw;
                    }

                }
                else
                {
                    MessageBox.Show("Не верный пароль!");
                    passwordBox.Password = "";
                }
            }
        }

        private ICommand _settingCommand = null;

        public ICommand SettingCommand => _settingCommand ??
                  (_settingCommand = new Wpf.ExceptionHandlingRelayCommand(SettingWindowOpen));

        /// <summary>
        /// Окно выбора директории
        /// </summary>
        private void SettingWindowOpen()
        {
            // Only one workspace selector at a time; a repeated request brings the open one
            // forward.
            if (_workspaceSelectorWindow == null)
            {
                _workspaceSelectorWindow = new WorkspaceSelectorWindow();
                // On close the reference is cleared and the user list is reloaded from the
                // database.
                _workspaceSelectorWindow.Closed += (o, e) =>
                {
                    _workspaceSelectorWindow = null;
                    ReloadUsers(o, e);
                };
                _workspaceSelectorWindow.Show();
            }
            else
            {

                _workspaceSelectorWindow.Activate();
            }
        }

        private static string PreAdminUserPasswordHash
            => PreAdminUserPassword.Md5Hash();

        public ICommand Close => _closeCommand ?? (_closeCommand =
            new Wpf.ExceptionHandlingRelayCommand<Window>(CloseCommand));

        public bool IsUserSelected
        {
            get { return _isUserSelected; }
            set
            {
                _isUserSelected = value;
                OnPropertyChanged(nameof(IsUserSelected));
            }
        }

        private void CloseCommand(Window window)
        {
            // Closes only on Yes; a null window parameter closes nothing.
            MessageBoxResult dialogResult = MessageBox.Show("Вы уверены?", "Закрыть программу", MessageBoxButton.YesNo);
            if (dialogResult == MessageBoxResult.Yes)
            {
                window?.Close();
            }
        }

        /// <summary>
        /// Brings an open workspace selector forward whenever this window is activated, so it is
        /// not left behind the login window.
        /// </summary>
        public void Activated(object sender, EventArgs eventArgs)
        {
            if (_workspaceSelectorWindow != null)
            {
                _workspaceSelectorWindow.Activate();
            }
        }
    }
}
