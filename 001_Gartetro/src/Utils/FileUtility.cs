/*
 * Collects a file's download details into a FileUtilityDownloadTask and passes it to the platform
 * IFileUtility service. The overloads differ only in which fields they fill, and every path ends
 * in OpenExternalFile(DownloadPopupPage, task). OpenExternalFileWithoutPrefetch first requests the
 * file's headers to fill in name, size and type. The class also reads cookies for a URL and
 * embedded resource streams, and formats byte counts for display.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Gartetro.Utils
{
    public static class FileUtility
    {
        public static void OpenExternalFile(string url, string contentType, long? size)
        {
            OpenExternalFile(url, null, null, contentType, size);
        }

        public static void OpenExternalFile(string url, string fileName, string contentType, long? size)
        {
            OpenExternalFile(url, fileName, null, contentType, size);
        }

        public static void OpenExternalFile(string url, Dictionary<string, string> cookies, string contentType, long? size)
        {
            OpenExternalFile(url, null, cookies, contentType, size);
        }

        public static void OpenExternalFile(string url, string fileName, Dictionary<string, string> cookies, string contentType, long? size)
        {
            // Assigning Cookies here replaces the task's default empty dictionary with the
            // caller's value, which may be null.
            var fileTask = new FileUtilityDownloadTask
            {
                Url = url,
                FileName = fileName,
                ContentType = contentType,
                Size = size,
                Cookies = cookies,
            };

            // These overloads pass no popup page, so null reaches the platform service.
            OpenExternalFile(null, fileTask);
        }

        public static void OpenExternalFile(DownloadPopupPage downloadPopupPage, FileUtilityDownloadTask task)
        {
            // Load platform specific
            IFileUtility fileUtility = Xamarin.Forms.DependencyService.Get<IFileUtility>();
            fileUtility.OpenExternalFile(downloadPopupPage, task);
        }

        public static async Task OpenExternalFileWithoutPrefetch(string url, Dictionary<string, string> cookies)
        {
            var fileTask = new FileUtilityDownloadTask
            {
                Url = url
            };

            // Cookies are looked up for the URL when none, or an empty set, is given. A non-empty
            // set is used as it is.
            if (cookies?.Keys.Any() != true)
            {
                fileTask.Cookies = FileUtility.GetCookiesForUrl(url);
            }
            else
            {
                fileTask.Cookies = cookies;
            }

            // The header request carries the same cookies the task will use.
            var fileHeaders = await HttpUtility.GetHeadersAsync(new Uri(url), new HttpUtilityRequest
            {
                Cookies = fileTask.Cookies
            });

            var contentDisposition = HttpUtility.GetContentDisposition(fileHeaders);
            if (contentDisposition != null)
            {
                // Without a Content-Disposition header, FileName stays null.
                fileTask.FileName = contentDisposition.FileName;
            }

            fileTask.Size = HttpUtility.GetContentLength(fileHeaders);
            // A missing content type falls back to the generic binary type.
            fileTask.ContentType = HttpUtility.GetContentType(fileHeaders) ?? "application/octet-stream";

            FileUtility.OpenExternalFile(null, fileTask);
        }

        public static Dictionary<string, string> GetCookiesForUrl(string url)
        {
            return Xamarin.Forms.DependencyService.Get<IFileUtility>()
                .GetCookiesForUrl(url);
        }

        public static Stream GetResourceStream(string path)
        {
            return typeof(FileUtility).GetTypeInfo().Assembly.GetManifestResourceStream(path);
        }

        public static string BytesToString(long byteCount)
        {
            string[] suf = new string[] { " B", " KB", " MB", " GB", " TB", " PB", " EB" };
            if (byteCount == 0)
                return "0" + suf[0];
            long bytes = Math.Abs(byteCount);
            // place is the power of 1024 that fits the value. For 1536, log base 1024 is about
            // 1.06, which floors to 1, so 1536/1024 = 1.5 and the result is "1.5 KB".
            int place = Convert.ToInt32(Math.Floor(Math.Log(bytes, 1024)));
            double num = Math.Round(bytes / Math.Pow(1024, place), 1);
            // The sign is put back at the end, so -2048 gives "-2 KB".
            return (Math.Sign(byteCount) * num).ToString() + suf[place];
        }
    }

    public class FileUtilityDownloadTask
    {
        public string Url { get; set; }
        public string FileName { get; set; }
        public string ContentType { get; set; }
        public long? Size { get; set; }
        public Dictionary<string, string> Cookies { get; set; }

        public FileUtilityDownloadTask()
        {
            // Starts with an empty dictionary, so Cookies is not null unless a caller sets it to
            // null.
            this.Cookies = new Dictionary<string, string>();
        }

    }
}
