// Stand-in for the GameSparks SDK: only what GameSparkManager calls. Each request is answered by the in-process
// backend (GameSparksBackend.cs); its callback runs from GameSparksUnity's Update on the next frame, and the
// messages that the backend pushes reach ScriptMessage.Listener the same way. GameSparks is available from the
// moment the GameSparksUnity object starts; the host can switch it off and on.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Core
{
    public class GSData
    {
        internal readonly JObject json;
        internal GSData(JObject json) { this.json = json ?? new JObject(); }

        public string JSON { get { return json.ToString(Formatting.None); } }
        public string GetString(string key) { return json[key] is JValue v ? (string)v : null; }
        public long? GetLong(string key) { return (long?)json[key]; }
        public int? GetInt(string key) { return (int?)json[key]; }
        public GSData GetGSData(string key) { return json[key] is JObject o ? new GSData(o) : null; }
    }

    public class GSRequestData : GSData
    {
        public GSRequestData() : base(new JObject()) { }
        public GSRequestData AddString(string key, string value) { json[key] = value; return this; }
    }

    public static class GS
    {
        public static bool Available { get; private set; }
        public static Action<bool> GameSparksAvailable;
        static readonly Queue<Action> replies = new Queue<Action>();

        internal static void SetAvailable(bool available)
        {
            Available = available;
            if (GameSparksAvailable != null) GameSparksAvailable(available);
        }

        internal static void Reply(Action reply) { lock (replies) replies.Enqueue(reply); }

        internal static void Deliver()
        {
            List<Action> due;
            lock (replies) { due = replies.ToList(); replies.Clear(); }
            foreach (Action reply in due) reply();
        }

        internal static void Reset() { Available = false; GameSparksAvailable = null; lock (replies) replies.Clear(); }
    }
}

public class GameSparksUnity : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Available becomes true on this object's first frame without any connection being made,
    /// whereas the real SDK waits until it has reached its service; GameSparksAvailable is called
    /// at once, on that same frame.
    /// </summary>
    void Start() { GS.SetAvailable(true); }
    void Update() { GS.Deliver(); }
}

namespace GameSparks.Api.Requests
{
    public abstract class GSRequest<TRequest, TResponse> where TRequest : GSRequest<TRequest, TResponse> where TResponse : GSResponse, new()
    {
        readonly string kind;
        protected readonly JObject data = new JObject();
        protected GSRequest(string kind) { this.kind = kind; }
        protected TRequest Set(string key, JToken value) { data[key] = value; return (TRequest)this; }

        public void Send(Action<TResponse> callback)
        {
            // The answer is worked out in process when Send is called, not sent over a network, so
            // it reflects the backend's world at that moment; only the callback waits for the next
            // Update. While GS is not available, the reply is at once an error whose error field
            // is timeout.
            JObject answer = GS.Available ? GameSparksBackend.Handle(kind, data) : GameSparksBackend.Error("error", "timeout");
            GS.Reply(() => callback(new TResponse { json = answer }));
        }
    }

    public class AuthenticationRequest : GSRequest<AuthenticationRequest, AuthenticationResponse>
    {
        public AuthenticationRequest() : base("Authentication") { }
        public AuthenticationRequest SetUserName(string userName) { return Set("userName", userName); }
        public AuthenticationRequest SetPassword(string password) { return Set("password", password); }
    }

    public class RegistrationRequest : GSRequest<RegistrationRequest, RegistrationResponse>
    {
        public RegistrationRequest() : base("Registration") { }
        public RegistrationRequest SetDisplayName(string displayName) { return Set("displayName", displayName); }
        public RegistrationRequest SetUserName(string userName) { return Set("userName", userName); }
        public RegistrationRequest SetPassword(string password) { return Set("password", password); }
        public RegistrationRequest SetScriptData(GSRequestData scriptData) { return Set("scriptData", scriptData.json); }
    }

    public class LogEventRequest : GSRequest<LogEventRequest, LogEventResponse>
    {
        public LogEventRequest() : base("LogEvent") { }
        public LogEventRequest SetEventKey(string eventKey) { return Set("eventKey", eventKey); }
    }

    public class LeaderboardDataRequest : GSRequest<LeaderboardDataRequest, LeaderboardDataResponse>
    {
        public LeaderboardDataRequest() : base("LeaderboardData") { }
        public LeaderboardDataRequest SetLeaderboardShortCode(string shortCode) { return Set("leaderboardShortCode", shortCode); }
        public LeaderboardDataRequest SetEntryCount(long entryCount) { return Set("entryCount", entryCount); }
    }

    public class PushRegistrationRequest : GSRequest<PushRegistrationRequest, PushRegistrationResponse>
    {
        public PushRegistrationRequest() : base("PushRegistration") { }
        public PushRegistrationRequest SetDeviceOS(string deviceOS) { return Set("deviceOS", deviceOS); }
        public PushRegistrationRequest SetPushId(string pushId) { return Set("pushId", pushId); }
    }
}

namespace GameSparks.Api.Responses
{
    public class GSResponse
    {
        internal JObject json;
        public bool HasErrors { get { return json["error"] != null; } }
        public GSData Errors { get { return HasErrors ? new GSData((JObject)json["error"]) : null; } }
        /// <summary>
        /// Never null in this stub: a response without scriptData gives an empty GSData, whose
        /// getters then return null.
        /// </summary>
        public GSData ScriptData { get { return new GSData(json["scriptData"] as JObject); } }
    }

    public class AuthenticationResponse : GSResponse { }

    public class RegistrationResponse : GSResponse { }

    public class LogEventResponse : GSResponse { }

    public class PushRegistrationResponse : GSResponse { }

    public class LeaderboardDataResponse : GSResponse
    {
        public IEnumerable<LeaderboardData> Data
        {
            get { return ((JArray)json["data"] ?? new JArray()).Select(row => new LeaderboardData((JObject)row)); }
        }
    }

    public class LeaderboardData : GSData
    {
        internal LeaderboardData(JObject row) : base(row) { }
        public long? Rank { get { return GetLong("rank"); } }
        public string UserName { get { return GetString("userName"); } }
        public GSData JSONData { get { return this; } }
    }
}

namespace GameSparks.Api.Messages
{
    public class ScriptMessage
    {
        public static Action<ScriptMessage> Listener;
        public string ExtCode { get; private set; }

        internal static void Push(string extCode)
        {
            GS.Reply(() => { if (Listener != null) Listener(new ScriptMessage { ExtCode = extCode }); });
        }
    }
}
