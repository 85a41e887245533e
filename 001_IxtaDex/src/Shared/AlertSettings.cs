using System;
using System.Security.Cryptography;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Models;
using IxtaDex.Shared.WrapEntities;

namespace IxtaDex.Shared.XBaseCore
{
    /// <summary>
    /// The texts of the settings screens' dialogs. The app's texts are English; the language is
    /// taken for the day other texts are added.
    /// </summary>
    public static class AlertSettings
    {
        const string PasswordChars = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz23456789";

        /// <summary>
        /// The change-password sheet: three new passwords made for the user to pick from.
        /// </summary>
        public static AlertData ChangePasswordFormData(string language)
        {
            return new AlertData
            {
                Title = "Change password",
                Message = "Choose your new password",
                Cancel = "Cancel",
                Buttons = new[] { NewPassword(), NewPassword(), NewPassword() }
            };
        }

        public static AlertData ChangePasswordSuccessAlert(string language)
        {
            return new AlertData
            {
                Title = "Change password",
                Message = "Your password has been changed.",
                Cancel = "OK"
            };
        }

        public static AlertData LogoutAlert(string language)
        {
            return new AlertData
            {
                Title = "Logout",
                Message = "Do you want to log out?",
                Accept = "Logout",
                Cancel = "Cancel"
            };
        }

        /// <summary>
        /// Twelve random letters and digits.
        /// </summary>
        static string NewPassword()
        {
            var bytes = new byte[12];
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(bytes);

            var chars = new char[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
                chars[i] = PasswordChars[bytes[i] % PasswordChars.Length];
            return new string(chars);
        }
    }
}
