/*
 * Bindable user record whose Blocked flag drives two mutually exclusive icon visibilities.
 */
using GalaSoft.MvvmLight;
using System.Windows;

namespace Scales.Models
{
    public class UserModel : ViewModelBase
    {
        public int Id { get; set; }

        private bool _blocked;
        public int Role { get; set; }
        public int PasswordLength { get; set; }
        public string Password { get; set; }

        public string Login { get; set; }

        public bool Blocked
        {
            get { return _blocked; }
            // Only the icon properties are announced, since both are computed from Blocked, and
            // exactly one of them is Visible at any time; Blocked itself raises no notification.
            set {
                _blocked = value;
                RaisePropertyChanged(nameof(BlockIcon));
                RaisePropertyChanged(nameof(UnblockIcon));
            }
        }
        public Visibility BlockIcon => Blocked ? Visibility.Visible : Visibility.Collapsed;
        public Visibility UnblockIcon => !Blocked ? Visibility.Visible : Visibility.Collapsed;
    }
}
