/*
 * Manages user accounts in a form with three modes: add user, reset password, and a browse mode in
 * which the list is selectable. The AddUserChecked and ResetPasswordChecked toggles set the action
 * caption from resources, prepare the input fields and change SelectableList. ActionMethod then
 * runs the add or reset path for the current mode, and CancelMethod leaves it. Users is loaded
 * from the database on first read and then kept in step by hand on add and remove. Blocking and
 * password resets are written to the database at once.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Ioc;
using Scales.DataBase;
using Scales.Models;
using Scales.Wpf;

namespace Scales.ViewModel
{
    public class UsersManagementViewModel : DataBaseViewModel
    {
        private ObservableCollection<UserModel> _users;
        private ICommand _removeUserCommand;
        private string _actionText;
        private UserModel _selectedUser;
        private bool _addUserChecked;
        private bool _resetPasswordChecked;
        private string _passwordFieldText;
        private string _userFieldText;
        private ICommand _cancelMethodCommand;
        private bool _passwordFieldEnable;
        private bool _userFieldEnable;
        private bool _selectableList;
        private ICommand _actionMethodCommand;
        private ICommand _blockMethodCommand;


        [PreferredConstructor]
        public UsersManagementViewModel(IDataBase dbm)
            : base(dbm)
        {
            SelectableList = true;
        }

        public string PasswordFieldText
        {
            get { return _passwordFieldText; }
            set
            {
                _passwordFieldText = value;
                OnPropertyChanged("PasswordFieldText");
            }
        }

        public string UserFieldText
        {
            get { return _userFieldText; }
            set
            {
                _userFieldText = value;
                OnPropertyChanged("UserFieldText");
            }
        }

        public ObservableCollection<UserModel> Users
        {
            get
            {
                // Loaded once per view model. AddUserCommand and RemoveUser edit the _users field
                // directly, so Users must have been read before they run.
                return _users ?? (_users = new ObservableCollection<UserModel>(_dbm.GetUsers()));
            }
        }

        /// <summary>
        /// Turning it on clears both fields, enables them and locks the list. Turning it off only
        /// disables the login field and unlocks the list; the password field stays enabled and the
        /// text stays as typed.
        /// </summary>
        public bool AddUserChecked
        {
            get { return _addUserChecked; }
            set
            {
                if (value)
                {
                    ActionText = GetResource("AddUserCommandText");
                    UserFieldText = String.Empty;
                    PasswordFieldText = String.Empty;
                    PasswordFieldEnable = true;
                }

                UserFieldEnable = value;
                SelectableList = !value;
                _addUserChecked = value; 
                OnPropertyChanged("AddUserChecked");
            }
        }

        public ICommand RemoveUserCommand
        {
            get { return _removeUserCommand ?? (_removeUserCommand = new ExceptionHandlingRelayCommand<System.Windows.Controls.ListBox>(RemoveUser)); }
        }

        public bool UserFieldEnable
        {
            get { return _userFieldEnable; }
            set
            {
                _userFieldEnable = value;
                OnPropertyChanged("UserFieldEnable");
            }
        }
        
        public bool PasswordFieldEnable
        {
            get { return _passwordFieldEnable; }
            set
            {
                _passwordFieldEnable = value;
                OnPropertyChanged("PasswordFieldEnable");
            }
        }

        public string ActionText
        {
            // Falls back to "Action" until a mode sets a caption, or when the resource lookup
            // returns null.
            get { return _actionText ?? "Action"; }
            private set
            {
                _actionText = value;
                OnPropertyChanged("ActionText");
            }
        }

        public ICommand ActionMethodCommand
        {
            get { return _actionMethodCommand ?? (_actionMethodCommand = new ExceptionHandlingRelayCommand(ActionMethod)); }
        }

        public ICommand BlockMethodCommand
        {
            get { return _blockMethodCommand ?? (_blockMethodCommand = new ExceptionHandlingRelayCommand(BlockMethod)); }
        }

        /// <summary>
        /// Needs a selected user. It flips the flag on the model first and then persists the new
        /// value. Raising Users makes bindings reread the same cached collection.
        /// </summary>
        private void BlockMethod()
        {
            SelectedUser.Blocked = !SelectedUser.Blocked;
            _dbm.BlockUser(SelectedUser.Id, SelectedUser.Blocked);
            RaisePropertyChanged("Users");
        }

        public ICommand CancelMethodCommand
        {
            get { return _cancelMethodCommand ?? (_cancelMethodCommand = new ExceptionHandlingRelayCommand(CancelMethod)); }
        }

        /// <summary>
        /// Fills the fields with the login and one asterisk per stored password length, e.g. length
        /// 6 shows six stars. A null selection leaves the previous text in place. Only
        /// IsUserSelected is raised, not SelectedUser.
        /// </summary>
        public UserModel SelectedUser
        {
            get { return _selectedUser; }
            set
            {
                _selectedUser = value;

                if (value != null)
                {
                    PasswordFieldText = new String('*',value.PasswordLength);
                    UserFieldText = value.Login;
                }

                OnPropertyChanged("IsUserSelected");
            }
        }

        public bool IsUserSelected
        {
            get { return SelectedUser != null; }
        }

        /// <summary>
        /// Unlike AddUserChecked, it inverts SelectableList instead of deriving it from value, and
        /// it enables the password field in both directions. From browse mode, turning it on makes
        /// the list unselectable and turning it off restores it.
        /// </summary>
        public bool ResetPasswordChecked
        {
            get { return _resetPasswordChecked; }
            set
            {
                if (value)
                {
                    ActionText = GetResource("ResetPassword");
                    PasswordFieldText = String.Empty;
                }
                _resetPasswordChecked = value;
                PasswordFieldEnable = true;
                SelectableList = !SelectableList;
                OnPropertyChanged("ResetPasswordChecked");
            }
        }

        /// <summary>
        /// ResourceManager.GetString returns null for a missing name, which ActionText turns into
        /// "Action".
        /// </summary>
        static string GetResource(string name)
        {
            return Settings.ResourceManager.GetString(name);
        }

        public bool SelectableList
        {
            get { return _selectableList; }
            set
            {
                _selectableList = value;
                OnPropertyChanged("SelectableList");
            }
        }

        /// <summary>
        /// Queries the database on every read.
        /// </summary>
        public System.Collections.Generic.List<RoleModel> Roles
        {
            get { return _dbm.GetRoles(); }
        }

        public RoleModel SelectedRoles { get; set; }

        /// <summary>
        /// SelectableList is set again at the end because ResetPasswordChecked's setter inverts it;
        /// the final assignment restores true whichever mode was active.
        /// </summary>
        private void CancelMethod()
        {   
            SelectableList = true;
            if(AddUserChecked) AddUserChecked = false;
            if (ResetPasswordChecked) ResetPasswordChecked = false;            
            SelectableList = true;
        }

        /// <summary>
        /// Any state other than add mode takes the reset path, which dereferences SelectedUser.
        /// </summary>
        private void ActionMethod()
        {
            if(AddUserChecked)
            {
                AddUserCommand();
                return;
            }

            ResetPasswordCommand();
        }

        /// <summary>
        /// Requires at least 4 characters; e.g. "abc" shows the error and stays in reset mode. The
        /// model's PasswordLength is updated so the masked field shows the new length. The text is
        /// passed as typed, whereas AddUserCommand stores Md5Hash of it.
        /// </summary>
        private void ResetPasswordCommand()
        {
            if(String.IsNullOrEmpty(PasswordFieldText) || PasswordFieldText.Length<4)
            {
                MessageBox.Show(Settings.ShortPasswordError);
                return;
            }

            var password = PasswordFieldText;
            SelectedUser.Password = password;
            SelectedUser.PasswordLength = password.Length;
            _dbm.ResetPassword(SelectedUser.Id, password);
            ResetPasswordChecked = false;
        }

        /// <summary>
        /// Checks run in order: login present, password of 4 or more characters, role chosen, login
        /// not already in the loaded list (exact, case-sensitive match). The first failing check
        /// shows its message and leaves add mode on.
        /// </summary>
        private void AddUserCommand()
        {
            if (String.IsNullOrEmpty(UserFieldText))
            {
                MessageBox.Show(Settings.UserLoginError);
                return;
            }

            if (String.IsNullOrEmpty(PasswordFieldText) || PasswordFieldText.Length<4)
            {
                MessageBox.Show(Settings.ShortPasswordError);
                return;
            }

            if (SelectedRoles==null)
            {
                MessageBox.Show(Settings.NotExistRoleError);
                return;
            }

            if (Users.Any(user => user.Login==UserFieldText))
            {
                MessageBox.Show(Settings.UserLoginExistError);
                return;
            }
           
            SelectableList = true;
            // The list receives the UserModel that AddUser returns, not the one built here, and
            // the password goes in as its Md5Hash.
            _users.Add(_dbm.AddUser(new UserModel { Login = UserFieldText, Password=PasswordFieldText.Md5Hash(), Role=SelectedRoles.Id}));
            AddUserChecked = false;
        }

        /// <summary>
        /// Deletes SelectedUser in the database, then removes that same instance from the loaded
        /// list.
        /// </summary>
        private void RemoveUser(System.Windows.Controls.ListBox listBox)
        {
            _dbm.RemoveUser(SelectedUser);
            _users.Remove(SelectedUser);
        }
    }
}
