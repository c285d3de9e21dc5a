// Stand-in for the Trident SDK's native layer: one notice of a notice answer.
using System.Collections.Generic;

namespace Trident
{
    public class NotificationInfo
    {
        public enum Type
        {
            TypeMaintenance = LCNoticeServiceType.LCNoticeMaintenance,
        }

        public long noticeId;
        public int revision, interval, repeat, btnType;
        public Type type;
        public string status, title, content, contentUrl, format, marketAppLink, open, close, link;
        public bool immediately, startupOnly;
        public Dictionary<string, string> extras = new Dictionary<string, string>();

        public long getNoticeId() { return noticeId; }
        public int getRevision() { return revision; }
        public string getStatus() { return status; }
        public Type getType() { return type; }
        public string getTitle() { return title; }
        public string getContent() { return content; }
        public string getContentUrl() { return contentUrl; }
        public string getFormat() { return format; }
        public bool getImmediately() { return immediately; }
        public bool getStartupOnly() { return startupOnly; }
        public int getRepeat() { return repeat; }
        public int getInterval() { return interval; }
        public int getBtnType() { return btnType; }
        public string getMarketAppLink() { return marketAppLink; }
        public string getOpen() { return open; }
        public string getClose() { return close; }
        public string getLink() { return link; }
        public Dictionary<string, string> getExtras() { return extras; }
    }
}
