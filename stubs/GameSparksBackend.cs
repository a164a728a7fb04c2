// A plain in-process stand-in for the game's GameSparks backend. It keeps its world (tournament, players,
// challenges) from a JSON file, by default stubs/world.json, with times given in seconds from loading; it
// answers the requests that the SDK stand-in hands it for the one player logged in on this client, and
// registering, joining and push ids change the world in memory. Pairing players and judging games is the real
// server's work: loading another world moves the tournament on, and the client is then told that its data changed.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using GameSparks.Api.Messages;

internal static class GameSparksBackend
{
    static readonly string[] timeKeys = { "LIVETIME", "EXPDATE", "STARTDATE", "ENDDATE", "whiteTime", "blackTime" };
    internal static JObject world;
    static long loadedAt;
    static string userId;

    static GameSparksBackend() { Reset(); }

    static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); } }
    static JArray Players { get { return (JArray)world["players"]; } }

    internal static void Reset()
    {
        using (StreamReader reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("world.json")))
        {
            Use(reader.ReadToEnd());
        }
        userId = null;
    }

    internal static void Load(string file)
    {
        Use(File.ReadAllText(file));
        ScriptMessage.Push("DATA_CHANGED");
    }

    static void Use(string json)
    {
        world = JObject.Parse(json);
        loadedAt = Now;
    }

    internal static JObject Error(string key, string value)
    {
        return new JObject { ["error"] = new JObject { [key] = value } };
    }

    static JObject Answer(JObject scriptData)
    {
        return new JObject { ["scriptData"] = scriptData };
    }

    static JObject Player(string id)
    {
        return Players.OfType<JObject>().FirstOrDefault(p => (string)p["ID"] == id);
    }

    internal static JObject Handle(string kind, JObject request)
    {
        string name = (string)request["userName"];
        JObject player = Player(name);
        switch (kind)
        {
            case "Authentication":
                if (player == null) return Error("DETAILS", "UNRECOGNISED");
                if ((string)player["PASSWORD"] != (string)request["password"]) return Error("DETAILS", "WRONG_PASSWORD");
                // Only one player is signed in at a time: a successful login or registration
                // replaces userId, and every later request acts for that player, unlike a server
                // that keeps a session for each of many clients.
                userId = name;
                return new JObject();
            case "Registration":
                if (player != null) return Error("USERNAME", "TAKEN");
                JObject scriptData = (JObject)request["scriptData"];
                Players.Add(new JObject { ["ID"] = name, ["NAME"] = request["displayName"], ["PASSWORD"] = request["password"],
                    ["DISTRICT"] = scriptData["DISTRICT"], ["DIVISION"] = scriptData["DIVISION"] });
                userId = name;
                return new JObject();
        }

        JObject me = Player(userId);
        if (me == null) return Error("authentication", "NOTAUTHORIZED");
        switch (kind)
        {
            case "PushRegistration":
                me["PUSH_ID"] = request["pushId"];
                return new JObject();
            case "LeaderboardData":
                return Leaderboard((string)request["leaderboardShortCode"], (int)request["entryCount"]);
            case "LogEvent":
                switch ((string)request["eventKey"])
                {
                    case "GET_DATA":
                        return Answer(LatestData(me));
                    case "JOIN_TOURNEY":
                        if ((string)world["tourney"]["STATUS"] != "OPEN") return Error("JOIN_TOURNEY", "NOT_OPEN");
                        me["JOIN"] = true;
                        return Answer(new JObject { ["JOIN"] = true });
                    case "TEST_EVENT":
                        return Answer(new JObject { ["player"] = me["NAME"], ["serverTime"] = Now });
                }
                return Error("eventKey", "INVALID");
        }
        return Error("request", "INVALID");
    }

    static JObject Public(JObject player)
    {
        JObject copy = (JObject)player.DeepClone();
        copy.Remove("PASSWORD");
        copy.Remove("PUSH_ID");
        return copy;
    }

    // Times in the world are seconds from loading; the client gets them as epoch milliseconds.
    static JObject WithTimes(JToken source)
    {
        JObject copy = source == null ? new JObject() : (JObject)source.DeepClone();
        foreach (JProperty time in copy.Descendants().OfType<JProperty>().Where(p => timeKeys.Contains(p.Name)).ToList())
        {
            time.Value = loadedAt + (long)((double)time.Value * 1000);
        }
        return copy;
    }

    static JObject LatestData(JObject me)
    {
        string id = (string)me["ID"];
        JObject challenge = ((JArray)world["challenges"]).OfType<JObject>().LastOrDefault(c => (string)c["WHITE"] == id || (string)c["BLACK"] == id);
        JObject enemy = challenge == null ? null : Player((string)challenge[(string)challenge["WHITE"] == id ? "BLACK" : "WHITE"]);
        return new JObject
        {
            ["player"] = Public(me),
            ["enemy"] = enemy == null ? new JObject() : Public(enemy),
            ["challenge"] = WithTimes(challenge),
            ["tourney"] = WithTimes(world["tourney"]),
            ["serverTime"] = Now
        };
    }

    // NAT_LB ranks every player by points, DIV_LB.Div.<division> and DIST_LB.Dist.<district> those of one place.
    static JObject Leaderboard(string shortCode, int entryCount)
    {
        string field = null, place = null;
        if (shortCode.StartsWith("DIV_LB.Div.")) { field = "DIVISION"; place = shortCode.Substring("DIV_LB.Div.".Length); }
        else if (shortCode.StartsWith("DIST_LB.Dist.")) { field = "DISTRICT"; place = shortCode.Substring("DIST_LB.Dist.".Length); }
        else if (shortCode != "NAT_LB") return Error("leaderboardShortCode", "INVALID");

        JArray rows = new JArray();
        foreach (JObject p in Players.OfType<JObject>().Where(p => field == null || (string)p[field] == place)
                     .OrderByDescending(p => (int?)p["POINT"] ?? 0).Take(entryCount))
        {
            // Ranks are computed afresh on each request, counting up from 1 in points order;
            // players with equal points still get different ranks, in the order they appear in the
            // list, and a missing POINT counts as 0.
            rows.Add(new JObject { ["rank"] = rows.Count + 1, ["userName"] = p["NAME"], ["POINT"] = (int?)p["POINT"] ?? 0 });
        }
        return new JObject { ["data"] = rows };
    }
}
