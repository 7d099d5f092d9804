/*
 * Picks one random loading message from the localized LOADING_MESSAGES resource, which is parsed
 * as a JSON string list. An empty or unparsable list yields null.
 */
using System.Linq;

namespace Gartetro.Utils
{
    public static class LoadingUtility
    {
        public static string GetLoadingMessage()
        {
               var random = new System.Random();
               var loadingMessages = LocaleUtility.GetListValue(Resources.AppResources.LOADING_MESSAGES);
               if (loadingMessages.Any())
               {
                   var loadingMessageIndex = random.Next(0, loadingMessages.Count());
                   return loadingMessages.ElementAt(loadingMessageIndex);
               }
               return null;
        }
    }
}
