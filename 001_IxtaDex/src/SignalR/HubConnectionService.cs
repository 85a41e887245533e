using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;

namespace IxtaDex.SignalR
{
    /// <summary>
    /// Hands out the app's hub connection, started.
    /// </summary>
    public class HubConnectionService
    {
        /// <summary>
        /// The started connection; the caller waits while it is being started.
        /// </summary>
        public HubConnection GetConnection()
        {
            Task.Run(() => SignalRService.ConnectAsync()).GetAwaiter().GetResult();
            return SignalRService.Connection;
        }
    }
}
