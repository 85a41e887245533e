using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;

namespace IxtaDex.Shared.Services
{
    public static class PageDialogService
    {
        /// <summary>
        /// Shows the title and the message as a bar at the bottom of the screen, on the given
        /// background colour (a Color or a colour text such as "#FF0000").
        /// </summary>
        public static Task DisplaySnackbarAsync(string title, string message, object backgroundColor)
        {
            string text = string.IsNullOrEmpty(message) ? title : title + "\n" + message;
            Color color = backgroundColor is Color given ? given
                        : backgroundColor is string hex && !string.IsNullOrEmpty(hex) ? Color.FromHex(hex)
                        : Color.Red;

            UserDialogs.Instance.Toast(new ToastConfig(text)
            {
                Position = ToastPosition.Bottom,
                BackgroundColor = System.Drawing.Color.FromArgb((int)(color.A * 255), (int)(color.R * 255), (int)(color.G * 255), (int)(color.B * 255)),
                MessageTextColor = System.Drawing.Color.White,
                Duration = TimeSpan.FromSeconds(3)
            });
            return Task.CompletedTask;
        }
    }
}
