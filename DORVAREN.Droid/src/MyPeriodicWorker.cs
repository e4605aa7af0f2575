/*
 * A WorkManager worker that makes sure a SignalR connection to the chat hub exists, then starts a
 * background loop that calls the hub's SendMessage every three seconds. The connection and proxy
 * live in static fields, so later runs reuse a hub that is still connected. When the connection
 * closes, its Closed handler builds a new one. DoWork reports success as soon as the loop is
 * scheduled, not when any send completes.
 */
using Android.App;
using Android.Content;
using AndroidX.Core.App;
using AndroidX.Work;
using Microsoft.AspNet.SignalR.Client;
using DORVAREN.DependencyService;
using System;
using System.Threading.Tasks;

namespace DORVAREN.Droid
{
    public class MyPeriodicWorker : Worker
    {
        const string TAG = "MyPeriodicWorker";
        bool isRunning = false;
        private const int ALARM_INTERVAL_MINUTES = 15;

        /// <summary>
        /// Static so one connection, and its proxy, is shared across worker instances and checked
        /// before reconnecting.
        /// </summary>
        public static HubConnection hubConnection;
        private static IHubProxy chatHubProxy;
        private static YourForegroundService _instance;
        string FK_User = "NA";

        int SERVICE_NOTIFICATION_ID = 10013;
        string CHANNEL_ID = "YourForegroundServiceChannel";
        public MyPeriodicWorker(Context context, WorkerParameters workerParameters) : base(context, workerParameters)
        {
        }

        public override Result DoWork()
        {
            try
            {
                // The connection is rebuilt when it is absent or in any state other than
                // Connected, including Connecting.
                if (hubConnection == null || hubConnection.State != ConnectionState.Connected)
                {
                    InitializeSignalR();
                }

                // The loop runs on the thread pool with no exit condition. Its exceptions stay
                // inside the task and never reach the catch below, which covers only connection
                // setup and scheduling.
                Task.Run(async () =>
                {
                    while (true)
                    {
                        await Task.Delay(3000);
                        await chatHubProxy.Invoke("SendMessage", FK_User, "cdscsdcscscsdcd");
                    }
                });

                return Result.InvokeSuccess();
            }
            catch (System.Exception)
            {
                // Retry asks WorkManager to run this work again later, subject to its backoff
                // policy.
                return Result.InvokeRetry();
            }
        }

        private void InitializeSignalR()
        {
            // ConnectToHubAsync is not awaited, so DoWork continues while the connection is still
            // starting; the loop's first send comes three seconds later.
            ConnectToHubAsync();
        }

        async Task ConnectToHubAsync()
        {
            try
            {
                // The hub address is read from the DORVAREN_HUB environment variable, with a fixed
                // fallback when it is unset.
                string ServerURI = Environment.GetEnvironmentVariable("DORVAREN_HUB") ?? "http://192.168.0.108/signalr";


                hubConnection = new HubConnection(ServerURI);
                chatHubProxy = hubConnection.CreateHubProxy("ChatHub");
                // The Closed handler is attached before Start, so a drop at any later point begins
                // a fresh connection. Each new HubConnection gets its own subscription.
                hubConnection.Closed += HubConnection_Closed;

                await hubConnection.Start();

                chatHubProxy.On<string, string>("broadcastMessage", (user, message) =>
                {

                });
            }
            catch (System.Exception ex) { await chatHubProxy.Invoke("SendMessage", FK_User, ex.Message); }
        }

        /// <summary>
        /// Reconnects by building a new HubConnection and proxy instead of restarting the closed
        /// one.
        /// </summary>
        private void HubConnection_Closed()
        {
            InitializeSignalR();
        }
    }
}
