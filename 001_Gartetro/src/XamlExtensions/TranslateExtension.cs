/*
 * XAML markup extension that looks up Text in the embedded AppResources resource set. It returns
 * the translation, the key itself when no entry exists, or an empty string when Text is null. On
 * iOS and Android the culture comes from ILocalize. Elsewhere ci stays null, so the current UI
 * culture is used.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Gartetro.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Gartetro.XamlExtensions
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        readonly CultureInfo ci;
        const string ResourceId = "Gartetro.Resources.AppResources";

        public string Text { get; set; }

        public TranslateExtension()
        {
            if (Device.RuntimePlatform == "iOS" || Device.RuntimePlatform == "Android")
            {
                ci = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
            }
        }
        /// <summary>
        /// Created on first use and shared by all instances.
        /// </summary>
        static readonly Lazy<ResourceManager> ResMgr =
            new Lazy<ResourceManager>(() => new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly));

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return "";

            string translation = ResMgr.Value.GetString(Text, ci);

            if (translation == null)
            {
                translation = Text;
            }
            return translation;
        }
    }
}
