// Stand-in for the Firebase SDK (Firebase, Firebase.Messaging): the dependency check answers Available, and
// TokenReceived and MessageReceived fire when the host delivers a token or a message.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther
    }

    public static class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() { return Task.FromResult(DependencyStatus.Available); }
    }
}

namespace Firebase.Messaging
{
    public class FirebaseNotification
    {
        public string Title { get; internal set; }
        public string Body { get; internal set; }
    }

    public class FirebaseMessage
    {
        public string From { get; internal set; }
        public FirebaseNotification Notification { get; internal set; }
        public Uri Link { get; internal set; }
        public IDictionary<string, string> Data { get; internal set; } = new Dictionary<string, string>();
    }

    public class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; internal set; }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; internal set; }
    }

    public static class FirebaseMessaging
    {
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

        // The dependency check continues on another thread, as the real one does: give it a moment to subscribe.
        static bool Subscribed(Func<bool> subscribed) { return SpinWait.SpinUntil(subscribed, 2000); }

        internal static void DeliverToken(string token)
        {
            if (Subscribed(() => TokenReceived != null)) TokenReceived(null, new TokenReceivedEventArgs { Token = token });
        }

        internal static void DeliverMessage(FirebaseMessage message)
        {
            if (Subscribed(() => MessageReceived != null)) MessageReceived(null, new MessageReceivedEventArgs { Message = message });
        }

        internal static void Reset() { TokenReceived = null; MessageReceived = null; }
    }
}
