/*
 * Declares platform file helpers: opening a downloaded file from a popup page and task, and
 * returning a URL's cookies as a string dictionary.
 */
using System.Collections.Generic;

namespace Gartetro.Utils
{
	public interface IFileUtility
	{
		void OpenExternalFile(DownloadPopupPage downloadPopupPage, FileUtilityDownloadTask task);
        Dictionary<string, string> GetCookiesForUrl(string url);
	}
}
