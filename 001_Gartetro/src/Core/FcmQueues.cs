/*
 * Keeps push messages and tokens not yet delivered in two public lists. Adding first removes
 * entries with the same message Id or an equal token, so each appears at most once and a re-added
 * one moves to the end.
 */
using System.Collections.Generic;
using Gartetro.Models;

namespace Gartetro.Core
{
    public class FcmQueues
    {
        public List<PushNotificationMessageModel> PushMessageQueue;
        public List<string> PushTokenQueue;

        public FcmQueues()
        {
            PushMessageQueue = new List<PushNotificationMessageModel>();
            PushTokenQueue = new List<string>();
        }

        public void AddPushMessage(PushNotificationMessageModel message)
        {
            RemovePushMessage(message);
            PushMessageQueue.Add(message);
        }

        public void RemovePushMessage(PushNotificationMessageModel message)
        {
            PushMessageQueue.RemoveAll(x => x.Id == message.Id);
        }

        public void AddPushToken(string token)
        {
            RemovePushToken(token);
            PushTokenQueue.Add(token);
        }

        public void RemovePushToken(string token)
        {
            PushTokenQueue.RemoveAll(x => x == token);
        }
    }
}
