// Stand-in for the Trident SDK's native layer: what the notice server answers. There is no notice
// server here: no maintenance, no notices.
namespace Trident
{
    public class NotificationPayload
    {
        private readonly NotificationInfoList notices = new NotificationInfoList();
        private readonly NotificationAppInfo appInfo = new NotificationAppInfo();

        public bool getIsMaintenance()
        {
            foreach (NotificationInfo info in notices)
            {
                if (info.getType() == NotificationInfo.Type.TypeMaintenance) return true;
            }
            return false;
        }

        public NotificationInfoList getNotificationInfoList() { return notices; }
        public int getAddedNoticesCount() { return notices.Count; }
        public NotificationAppInfo getAppInfo() { return appInfo; }
    }
}
