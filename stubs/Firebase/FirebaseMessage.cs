// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): a push message and its key/value data.
using System.Collections.Generic;

namespace Firebase.Messaging
{
    public class FirebaseMessage
    {
        public IDictionary<string, string> Data { get; set; }
    }
}
