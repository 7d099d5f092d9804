using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Webkit;
using Gartetro.Utils;

[assembly: Xamarin.Forms.Dependency(typeof(Gartetro.Droid.FileUtility))]

namespace Gartetro.Droid
{
    /// <summary>
    /// Downloads a file with the task's cookies into the app's cache and opens it with the app
    /// that views its content type.
    /// </summary>
    public class FileUtility : IFileUtility
    {
        public async void OpenExternalFile(DownloadPopupPage downloadPopupPage, FileUtilityDownloadTask task)
        {
            byte[] content = await HttpUtility.DownloadFileAsync(task.Url, task.Cookies);
            if (content == null)
            {
                return;
            }

            GartetroMainActivity activity = GartetroMainActivity.Instance;
            // Both download paths hand the Content-Disposition name on as given, quotes and all.
            string fileName = task.FileName?.Trim('"') ?? Path.GetFileName(new Uri(task.Url).LocalPath);
            var file = new Java.IO.File(activity.CacheDir, fileName);
            File.WriteAllBytes(file.AbsolutePath, content);

            var intent = new Intent(Intent.ActionView)
                .SetDataAndType(Android.Net.Uri.FromFile(file), task.ContentType)
                .AddFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.NewTask);
            activity.StartActivity(intent);
        }

        public Dictionary<string, string> GetCookiesForUrl(string url)
        {
            string cookies = CookieManager.Instance.GetCookie(url) ?? "";
            return cookies.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(cookie => cookie.Split(new[] { '=' }, 2))
                .ToDictionary(pair => pair[0].Trim(), pair => pair.Length > 1 ? pair[1].Trim() : "");
        }
    }
}
