/*
 * Checks that switching on the password reset for a selected user whose stored password length is
 * 4 leaves the password field empty rather than masked.
 */
using Scales.Models;
using Scales.ViewModel;
using Xunit;

namespace Scales.Tests
{
    public class UsersManagementTests
    {
        [Fact]
        public void PasswordResetStartsWithoutTheMaskedPassword()
        {
            var users = new UsersManagementViewModel(null) { SelectedUser = new UserModel { Login = "Оператор", PasswordLength = 4 } };
            users.ResetPasswordChecked = true;
            Assert.Equal("", users.PasswordFieldText);
        }
    }
}
