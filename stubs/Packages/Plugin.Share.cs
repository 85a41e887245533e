// Stand-in for the NuGet package Plugin.Share (the share sheet), with the members 003 calls. Sharing prints one
// line naming what the phone would open: OPEN share:<title> <text> <url>.
using System;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Share.Abstractions;

namespace Plugin.Share
{
    public static class CrossShare
    {
        public static IShare Current { get; } = new ShareImplementation();

        class ShareImplementation : IShare
        {
            /// <summary>
            /// This stub ignores options and always returns true, while the package opens the
            /// platform share sheet and applies the options there.
            /// </summary>
            public Task<bool> Share(ShareMessage message, ShareOptions options = null)
            {
                if (message == null)
                    throw new ArgumentNullException(nameof(message));
                var parts = new[] { message.Title, message.Text, message.Url }.Where(p => !string.IsNullOrEmpty(p));
                Console.WriteLine("OPEN share:" + string.Join(" ", parts));
                return Task.FromResult(true);
            }
        }
    }
}

namespace Plugin.Share.Abstractions
{
    public interface IShare
    {
        Task<bool> Share(ShareMessage message, ShareOptions options = null);
    }

    public class ShareMessage
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string Url { get; set; }
    }

    public class ShareOptions
    {
        public string ChooserTitle { get; set; }
        public ShareUIActivityType[] ExcludedUIActivityTypes { get; set; }
    }

    public enum ShareUIActivityType
    {
        Mail
    }
}
