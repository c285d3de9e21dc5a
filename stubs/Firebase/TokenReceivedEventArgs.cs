// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): the registration token handed to TokenReceived.
using System;

namespace Firebase.Messaging
{
    public class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; private set; }

        public TokenReceivedEventArgs(string token)
        {
            Token = token;
        }
    }
}
