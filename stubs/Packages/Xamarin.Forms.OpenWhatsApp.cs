// Stand-in for the NuGet package Xamarin.Forms.OpenWhatsApp (opens a WhatsApp chat), with the members 001 and 003
// call. Opening a chat prints one line naming what the phone would open: OPEN whatsapp://send?phone=<number>[&text=<message>].
using System;
using System.Threading.Tasks;

namespace Xamarin.Forms.OpenWhatsApp
{
    public static class Chat
    {
        public static void Open(string number, string message)
        {
            Console.WriteLine("OPEN " + Uri(number, message));
        }

        internal static string Uri(string number, string message)
        {
            if (string.IsNullOrWhiteSpace(number))
                throw new ArgumentNullException(nameof(number));
            var uri = "whatsapp://send?phone=" + number.Trim();
            return string.IsNullOrEmpty(message) ? uri : uri + "&text=" + System.Uri.EscapeDataString(message);
        }
    }

    public class Launcher
    {
        public static Launcher Default { get; } = new Launcher();

        public Task OpenWhatsappChatWithoutContact(string number)
        {
            Console.WriteLine("OPEN " + Chat.Uri(number, null));
            return Task.CompletedTask;
        }
    }
}
