// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init with platform services for the device
// stand-in, the activity that loads the application and creates the renderers that Registrar
// finds, and the renderer base types.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Host;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

[assembly: Dependency(typeof(SystemResourcesProvider))]

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new AndroidPlatformServices();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        public List<IVisualElementRenderer> Renderers { get; } = new List<IVisualElementRenderer>();

        /// <summary>
        /// Starts the application and shows its main page. The renderers are created once the
        /// current lifecycle call has returned, when Android lays the content view out.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            application.ModalPushed += (s, e) => ((IPageController)e.Modal).SendAppearing();
            application.ModalPopped += (s, e) => ((IPageController)e.Modal).SendDisappearing();
            application.SendStart();
            Device.BeginInvokeOnMainThread(() =>
            {
                CreateRenderers(application.MainPage);
                ((IPageController)application.MainPage).SendAppearing();
            });
        }

        private void CreateRenderers(Element element)
        {
            Type rendererType = Registrar.Registered.GetHandlerTypeForObject(element);
            if (rendererType != null && element is VisualElement visualElement)
            {
                var renderer = (IVisualElementRenderer)Activator.CreateInstance(rendererType, this);
                renderer.SetElement(visualElement);
                Renderers.Add(renderer);
            }
            foreach (Element child in ((IElementController)element).LogicalChildren)
            {
                CreateRenderers(child);
            }
        }
    }

    public interface IVisualElementRenderer : IRegisterable
    {
        VisualElement Element { get; }

        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public abstract class ViewRenderer<TView, TNativeView> : IVisualElementRenderer where TView : View where TNativeView : class
    {
        protected ViewRenderer(Context context)
        {
            Context = context;
        }

        protected Context Context { get; }
        public TView Element { get; private set; }
        public TNativeView Control { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;

        public void SetElement(VisualElement element)
        {
            TView oldElement = Element;
            Element = (TView)element;
            if (oldElement != null)
            {
                oldElement.PropertyChanged -= OnElementPropertyChanged;
            }
            Element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TView>(oldElement, Element));
        }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color color)
        {
            return new global::Android.Graphics.Color((int)(color.A * 255) << 24 | (int)(color.R * 255) << 16 | (int)(color.G * 255) << 8 | (int)(color.B * 255));
        }
    }

    /// <summary>
    /// A native view shown in a Xamarin.Forms layout.
    /// </summary>
    public class NativeViewWrapper : View
    {
        public NativeViewWrapper(global::Android.Views.View nativeView)
        {
            NativeView = nativeView;
        }

        public global::Android.Views.View NativeView { get; }
    }

    public static class LayoutExtensions
    {
        public static View ToView(this global::Android.Views.View view)
        {
            return new NativeViewWrapper(view);
        }
    }

    public class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            // Gives an empty dictionary in this stub, so none of the Device.Styles keys that
            // Xamarin.Forms supplies on Android resolve.
            return new ResourceDictionary();
        }
    }

    /// <summary>
    /// Platform services of the device stand-in: the main thread is the device's looper, and an
    /// opened address goes to the device browser.
    /// </summary>
    public class AndroidPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !AndroidDevice.Current.MainLooper.IsMainThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light in this stub, unlike Xamarin.Forms on Android, which follows the device's
        /// night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action)
        {
            AndroidDevice.Current.MainLooper.Post(action);
        }

        public Ticker CreateTicker()
        {
            return new LooperTicker();
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            using (MD5 md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }
        }

        public Color GetNamedColor(string name)
        {
            // Gives Color.Default for every name, unlike Xamarin.Forms on Android, which maps
            // known Android color names to their colors.
            return Color.Default;
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            // Gives 14 for every NamedSize and element type, unlike Xamarin.Forms, whose sizes
            // differ by NamedSize.
            return 14;
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Gives an empty SizeRequest without measuring anything, unlike Xamarin.Forms on
            // Android, which measures the native view against the constraints.
            return new SizeRequest();
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
            {
                HttpResponseMessage response = await client.GetAsync(uri, cancellationToken);
                return await response.Content.ReadAsStreamAsync();
            }
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            // Throws in this stub, unlike Xamarin.Forms on Android, which returns the app's
            // isolated storage.
            throw new NotSupportedException();
        }

        public void OpenUriAction(Uri uri)
        {
            AndroidDevice.Current.StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri.AbsoluteUri)));
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => BeginInvokeOnMainThread(() =>
            {
                if (!callback())
                {
                    timer.Dispose();
                }
            }), null, interval, interval);
        }

        public void QuitApplication()
        {
        }

        private class LooperTicker : Ticker
        {
            /// <summary>
            /// Enabling does nothing, so Ticker-driven animations get no frames in this stub,
            /// unlike Xamarin.Forms on Android, where the ticker fires on each frame.
            /// </summary>
            protected override void EnableTimer()
            {
            }

            protected override void DisableTimer()
            {
            }
        }
    }
}
