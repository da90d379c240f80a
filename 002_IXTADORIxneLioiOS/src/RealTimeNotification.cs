/*
 * Holds one WebSocket client, created with the object. Connect starts the connection on a pool
 * thread and returns at once, with no cancellation, without keeping the task.
 */
using System;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace IXTADOR.IxneLio.iOS
{
    public class RealTimeNotification
    {
        private ClientWebSocket client;

        public RealTimeNotification()
        {
            this.client = new ClientWebSocket();
        }

        public void Connect()
        {
            Task.Run(() =>
                client.ConnectAsync(new Uri("wss://203.0.113.10/"), CancellationToken.None));
        }
    }
}
