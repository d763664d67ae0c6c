// Stand-in for the game server: one JSON POST route per client call, state in memory and in the file GAME_SERVER_DATA.
// Analytics batches (in-app-*) come encrypted, are decoded and kept under "analytics"; GET /analytics lists them.
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

var port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "8642";
var dataFile = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
var configFile = Path.Combine(AppContext.BaseDirectory, "remote_config.json");
var state = !string.IsNullOrEmpty(dataFile) && File.Exists(dataFile) ? JsonNode.Parse(File.ReadAllText(dataFile)).AsObject() : new JsonObject();
foreach (var key in new[] { "users", "devices", "user_data", "boards", "analytics" }) state[key] ??= new JsonObject();
JsonObject users = state["users"].AsObject(), devices = state["devices"].AsObject(), userData = state["user_data"].AsObject(), boards = state["boards"].AsObject(), analytics = state["analytics"].AsObject();

var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"Game server stand-in listening on http://127.0.0.1:{port}/");

while (true)
{
    var context = listener.GetContext();
    int status = 200;
    JsonNode answer;
    try
    {
        var text = new StreamReader(context.Request.InputStream).ReadToEnd();
        var route = context.Request.Url.AbsolutePath.Trim('/');
        answer = route.StartsWith("in-app-") ? KeepBatch(route, text) : Handle(route, JsonNode.Parse(text is { Length: > 0 } ? text : "{}").AsObject(), ref status);
    }
    catch (Exception e)
    {
        answer = Error(400, e.Message, ref status);
    }
    // a new file moved over the old one, so that a stop (the host kills the server) never leaves the state half written
    if (!string.IsNullOrEmpty(dataFile)) { File.WriteAllText(dataFile + ".new", state.ToJsonString()); File.Move(dataFile + ".new", dataFile, true); }
    var bytes = Encoding.UTF8.GetBytes(answer.ToJsonString());
    try
    {
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(bytes);
        context.Response.Close();
    }
    catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException)
    {
        // the listener has already answered (411 for a POST without a length) or the caller has gone
    }
}

JsonNode Handle(string route, JsonObject body, ref int status)
{
    switch (route)
    {
        case "time": return new JsonObject { ["utc_time"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() };
        case "login": return Login((string)body["device_id"] ?? "");
        case "analytics": return analytics.DeepClone();
    }
    var userId = (string)body["user_id"] ?? "";
    if (users[userId] is not JsonObject user) return Error(401, "unknown user", ref status);
    switch (route)
    {
        case "user_data/get":
            return userData[userId]?.DeepClone() ?? Error(601, "no user data", ref status);
        case "user_data/upload":
            var data = (userData[userId] ??= new JsonObject()).AsObject();
            foreach (var field in body["data"]?.AsObject() ?? new JsonObject()) data[field.Key] = field.Value?.DeepClone();
            return data.DeepClone();
        case "user/vip":
            user["vip_user"] = (int)body["vip_user"];
            return user.DeepClone();
        case "user/info":
            user["user_name"] = (string)body["user_name"];
            if (body["country_code"] != null) user["country_code"] = (string)body["country_code"];
            return user.DeepClone();
        case "leaderboard/fetch":
            return Board(userId, (string)body["event_id"], ref status);
        case "leaderboard/score":
            var eventId = (string)body["event_id"];
            if (string.IsNullOrEmpty(eventId)) return Error(400, "no event_id", ref status);
            var scores = (boards[eventId] ??= new JsonObject()).AsObject();
            long score = long.Parse((string)body["score_unit_part"]) * 10000000 + long.Parse((string)body["score_number_part"]);
            if (scores[userId] == null || (long)scores[userId] < score) scores[userId] = score;
            return new JsonObject { ["user_rank"] = Board(userId, eventId, ref status)["user_rank"].DeepClone() };
        case "order/check":
            return Error(402, "order not paid", ref status);
    }
    return Error(404, "no route " + route, ref status);
}

JsonNode Login(string deviceId)
{
    var userId = (string)devices[deviceId];
    if (userId == null)
    {
        userId = "u_" + (users.Count + 1);
        devices[deviceId] = userId;
        users[userId] = new JsonObject { ["user_id"] = userId, ["ut"] = "g", ["vip_user"] = 0, ["timezone"] = 0, ["custom_group"] = "group_1", ["user_name"] = null, ["country_code"] = "US" };
    }
    return new JsonObject { ["user"] = users[userId].DeepClone(), ["remote_config"] = JsonNode.Parse(File.ReadAllText(configFile)) };
}

// Ranks by score, highest first; nearby_list runs from two ranks above the user to three below.
JsonNode Board(string userId, string eventId, ref int status)
{
    if (string.IsNullOrEmpty(eventId)) return Error(400, "no event_id", ref status);
    var ranked = (boards[eventId]?.AsObject() ?? new JsonObject()).Select(s => (id: s.Key, score: (long)s.Value))
        .OrderByDescending(s => s.score).ThenBy(s => s.id, StringComparer.Ordinal).ToList();
    JsonNode Entry(int i)
    {
        var u = users[ranked[i].id];
        return new JsonObject
        {
            ["rank"] = i + 1, ["country_code"] = u?["country_code"]?.DeepClone(), ["user_name"] = u?["user_name"]?.DeepClone(),
            ["user_id"] = ranked[i].id, ["vip_user"] = u?["vip_user"]?.DeepClone() ?? 0,
            ["score_number_part"] = (ranked[i].score % 10000000).ToString(), ["score_unit_part"] = (ranked[i].score / 10000000).ToString(),
        };
    }
    int index = ranked.FindIndex(s => s.id == userId);
    var nearby = index < 0 ? Enumerable.Empty<int>() : Enumerable.Range(Math.Max(0, index - 2), Math.Min(ranked.Count, index + 4) - Math.Max(0, index - 2));
    return new JsonObject
    {
        ["user_rank"] = index < 0 ? -1 : index + 1,
        ["top_list"] = new JsonArray(Enumerable.Range(0, Math.Min(50, ranked.Count)).Select(Entry).ToArray()),
        ["nearby_list"] = new JsonArray(nearby.Select(Entry).ToArray()),
    };
}

// Reverses SimpleEncryption (Base64, then XOR with the key) and appends the batch to its route's list.
JsonNode KeepBatch(string route, string text)
{
    var bytes = Convert.FromBase64String(text);
    for (int i = 0; i < bytes.Length; i++) bytes[i] ^= (byte)"XiEventSystem"[i % 13];
    ((analytics[route] ??= new JsonArray()).AsArray()).Add(JsonNode.Parse(bytes));
    return new JsonObject { ["status"] = 0, ["msg"] = "ok" };
}

JsonNode Error(int code, string message, ref int status)
{
    status = code;
    return new JsonObject { ["code"] = code, ["msg"] = message };
}
