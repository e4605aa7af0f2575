// Stand-in for the DORVAREN app's chat hub: "ChatHub" at /signalr, speaking ASP.NET SignalR 2's long-polling protocol.
using System.Collections.Concurrent;
using System.Text.Json;
using Microsoft.AspNetCore.WebUtilities;

namespace DorvarenServer;

/// <summary>
/// negotiate, connect, start, poll/reconnect, send, abort, ping of SignalR 2 (Microsoft.AspNet.SignalR.Client 2.4.2),
/// long polling only. Each connection has a queue of numbered messages; a poll's messageId is the last number the
/// client has, so nothing is lost between polls. SendMessage(user, message) broadcasts broadcastMessage(user, message).
/// </summary>
public sealed class ChatHub : IDisposable
{
    sealed class Client
    {
        public readonly string Epoch = Guid.NewGuid().ToString("N")[..8];
        public readonly List<(long Seq, string Json)> Queue = [];
        public long LastSeq;
        public int Polls;
        public bool Gone;
        public DateTime LastSeen = DateTime.UtcNow;
        public TaskCompletionSource Wake = new(TaskCreationOptions.RunContinuationsAsynchronously);
    }

    static readonly TimeSpan PollWait = TimeSpan.FromSeconds(20), Forget = TimeSpan.FromSeconds(40);
    readonly ConcurrentDictionary<string, Client> clients = new();
    readonly CancellationToken stopping;
    readonly Timer sweeper;

    public ChatHub(CancellationToken stopping)
    {
        this.stopping = stopping;
        sweeper = new Timer(_ => Sweep(), null, TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(10));
    }

    public int ConnectionCount => clients.Count;

    public void Dispose() => sweeper.Dispose();

    /// <summary>Answers /signalr/{action}; also /signalr/signalr/{action}, where HubConnection("…/signalr") sends it.</summary>
    public async Task<IResult> Handle(HttpContext ctx)
    {
        var q = ctx.Request.Query;
        var action = ctx.Request.Path.Value!.TrimEnd('/').Split('/')[^1].ToLowerInvariant();
        string token = q["connectionToken"].ToString();
        switch (action)
        {
            case "negotiate":
                var id = Guid.NewGuid().ToString("N");
                // This negotiate reply turns websockets off (TryWebSockets false) and keep-alives
                // off (KeepAliveTimeout null), unlike ASP.NET SignalR 2, which by default offers
                // websockets where the server supports them and sends a keep-alive timeout.
                return Results.Json(new
                {
                    Url = ctx.Request.PathBase + ctx.Request.Path.Value![..^"/negotiate".Length],
                    ConnectionToken = id, ConnectionId = id, KeepAliveTimeout = (double?)null, DisconnectTimeout = Forget.TotalSeconds,
                    ConnectionTimeout = PollWait.TotalSeconds, TryWebSockets = false, ProtocolVersion = q["clientProtocol"].FirstOrDefault() ?? "1.5",
                    TransportConnectTimeout = 5.0, LongPollDelay = 0.0,
                }, Api.Json);
            case "connect" or "reconnect" or "poll":
                // Any transport but longPolling gets a 400 in this stub, while ASP.NET SignalR 2
                // also serves webSockets, serverSentEvents and foreverFrame.
                if (q["transport"] != "longPolling") return Results.Text("Only long polling is served.", statusCode: 400);
                if (token == "") return Results.Text("No connection token.", statusCode: 400);
                if (action == "poll" && !clients.ContainsKey(token)) return Results.Text("{\"D\":1}", "application/json");
                var c = clients.GetOrAdd(token, _ => new Client());
                if (action == "connect") lock (c) return Results.Text($"{{\"C\":\"{c.Epoch}:{c.LastSeq}\",\"S\":1,\"M\":[]}}", "application/json");
                // messageId "epoch:n": the client has every message up to n of this connection's queue (another epoch: none).
                var cursor = q["messageId"].ToString().Split(':');
                long n = cursor.Length == 2 && cursor[0] == c.Epoch && long.TryParse(cursor[1], out var m) ? m : 0;
                return Results.Text(await Poll(c, n, ctx.RequestAborted), "application/json");
            case "start":
                return Results.Json(new { Response = "started" }, Api.Json);
            case "ping":
                return Results.Json(new { Response = "pong" }, Api.Json);
            case "send": // the client posts "data=<url-encoded hub call>" without a Content-Type
                var body = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
                var data = QueryHelpers.ParseQuery(body)["data"].ToString();
                return Results.Text(Invoke(data), "application/json");
            case "abort":
                if (clients.TryRemove(token, out var gone)) Leave(gone);
                return Results.Text("");
        }
        return Results.NotFound();
    }

    async Task<string> Poll(Client c, long cursor, CancellationToken aborted)
    {
        Task wake;
        bool wait;
        lock (c)
        {
            c.Polls++;
            c.Queue.RemoveAll(e => e.Seq <= cursor);
            wake = c.Wake.Task;
            wait = c.Queue.Count == 0 && !c.Gone;
        }
        try
        {
            if (wait)
            {
                using var cts = CancellationTokenSource.CreateLinkedTokenSource(aborted, stopping);
                await Task.WhenAny(wake, Task.Delay(PollWait, cts.Token));
            }
        }
        finally
        {
            lock (c) { c.Polls--; c.LastSeen = DateTime.UtcNow; }
        }
        lock (c)
        {
            if (c.Gone) return "{\"D\":1}";
            var messages = string.Join(",", c.Queue.Where(e => e.Seq > cursor).Select(e => e.Json));
            return $"{{\"C\":\"{c.Epoch}:{c.LastSeq}\",\"M\":[{messages}]}}";
        }
    }

    /// <summary>Runs a hub call sent by a client ({"H","M","A","I"}) and gives the result message {"I"} or {"I","E"}.</summary>
    string Invoke(string data)
    {
        string id = "";
        try
        {
            using var doc = JsonDocument.Parse(data);
            var call = doc.RootElement;
            id = call.TryGetProperty("I", out var i) ? i.ToString() : "";
            string hub = call.GetProperty("H").GetString() ?? "", method = call.GetProperty("M").GetString() ?? "";
            var args = call.GetProperty("A");
            if (!hub.Equals("ChatHub", StringComparison.OrdinalIgnoreCase)) return Result(id, $"'{hub}' Hub could not be resolved.");
            if (!method.Equals("SendMessage", StringComparison.OrdinalIgnoreCase) || args.GetArrayLength() != 2)
                return Result(id, $"'{method}' method could not be resolved on hub '{hub}'.");
            Broadcast("{\"H\":\"ChatHub\",\"M\":\"broadcastMessage\",\"A\":" + args.GetRawText() + "}");
            return Result(id, null);
        }
        catch (Exception e) when (e is JsonException or KeyNotFoundException or InvalidOperationException)
        {
            return Result(id, "Bad hub call: " + e.Message);
        }
    }

    static string Result(string id, string? error) =>
        JsonSerializer.Serialize(error == null ? new Dictionary<string, string> { ["I"] = id } : new() { ["I"] = id, ["E"] = error });

    void Broadcast(string message)
    {
        foreach (var c in clients.Values)
            lock (c)
            {
                c.Queue.Add((++c.LastSeq, message));
                WakeUp(c);
            }
    }

    static void Leave(Client c)
    {
        lock (c) { c.Gone = true; WakeUp(c); }
    }

    static void WakeUp(Client c)
    {
        var w = c.Wake;
        c.Wake = new(TaskCreationOptions.RunContinuationsAsynchronously);
        w.TrySetResult();
    }

    /// <summary>Forgets connections that have not polled for a while (a client that went away without abort).</summary>
    void Sweep()
    {
        foreach (var (token, c) in clients)
            lock (c)
                if (c.Polls == 0 && DateTime.UtcNow - c.LastSeen > Forget && clients.TryRemove(token, out _)) Leave(c);
    }
}
