// Stand-in for the Trident SDK's native layer: the notice (LAN) service. There is no notice server
// here: every answer has no notice and no maintenance, and no one is on the maintenance white list.
using System;
using UnityEngine;

namespace Trident
{
    public class LCNoticeService : Service
    {
        public delegate void GetNoticeCallbackDelegate(bool isSuccess, NotificationPayload payload, Error error);

        internal LCNoticeService() : base(IntPtr.Zero, false)
        {
        }

        public override ServiceType type()
        {
            return ServiceType.ServiceLAN;
        }

        public void getNotice(bool isForce, GetNoticeCallbackDelegate callback, bool dispatchCallbackOnUnityThread = true)
        {
            NativeObjects.Reply(dispatchCallbackOnUnityThread, () => callback(true, new NotificationPayload(), null));
        }

        public bool isWhiteListUser()
        {
            return false;
        }

        /// <summary>The board is a web page the host would show; it is only logged here.</summary>
        public void showBoard(LCNoticeServiceBoardCategory category, string documentId, string title)
        {
            Debug.Log("LCNoticeService.showBoard " + category + " " + documentId + " " + title);
        }
    }
}
