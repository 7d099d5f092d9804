/*
 * Declares one platform hook that shows a local push notification built from a message model.
 */
using Gartetro.Models;

namespace Gartetro.Utils
{
    public interface ILocalNotificationUtility
    {
        void SendLocalPush(LocalPushNotificationMessageModel message);
    }
}
