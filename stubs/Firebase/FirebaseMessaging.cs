// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): the two events the game listens to.
// There is no push service here, so nothing raises them by itself.
using System;

namespace Firebase.Messaging
{
    public static class FirebaseMessaging
    {
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
    }
}
