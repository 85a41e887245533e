using System.Threading;
using System.Threading.Tasks;
using IxtaDex.Helpers;
using IxtaDex.Services;
using Microsoft.AspNetCore.SignalR.Client;

namespace IxtaDex.SignalR
{
    /// <summary>
    /// The app's one connection to the server's hub at {Settings.UrlApi}/hubs/app, signed with
    /// the user's access token.
    /// </summary>
    public static class SignalRService
    {
        static readonly SemaphoreSlim gate = new SemaphoreSlim(1, 1);
        static HubConnection connection;
        static string connectionUrl;

        /// <summary>
        /// The hub connection for the current base address (built again when the address
        /// changed), not yet started.
        /// </summary>
        internal static HubConnection Connection
        {
            get
            {
                string url = ApiHttp.Url("/hubs/app");
                if (connection == null || connectionUrl != url)
                {
                    connectionUrl = url;
                    connection = new HubConnectionBuilder()
                        .WithUrl(url, options => options.AccessTokenProvider = () => Task.FromResult(Session.AccessToken))
                        .WithAutomaticReconnect()
                        .Build();
                }
                return connection;
            }
        }

        /// <summary>
        /// Starts the connection unless it is already connected.
        /// </summary>
        public static async Task ConnectAsync()
        {
            await gate.WaitAsync();
            try
            {
                HubConnection hub = Connection;
                if (hub.State == HubConnectionState.Disconnected)
                    await hub.StartAsync();
            }
            finally
            {
                gate.Release();
            }
        }

        /// <summary>
        /// Sends the message to the hub, which passes it on to the user's other devices.
        /// </summary>
        public static async Task SendMessage(string message)
        {
            await ConnectAsync();
            await Connection.InvokeAsync("SendMessage", message);
        }
    }
}
