// Stand-in for the Trident SDK's native layer: the list of notices in a notice answer.
using System.Collections.Generic;

namespace Trident
{
    public class NotificationInfoList : List<NotificationInfo>
    {
    }
}
