// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): the message handed to MessageReceived.
using System;

namespace Firebase.Messaging
{
    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; private set; }

        public MessageReceivedEventArgs(FirebaseMessage message)
        {
            Message = message;
        }
    }
}
