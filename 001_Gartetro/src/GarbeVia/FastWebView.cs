/*
 * A cross-platform web view control whose bindable properties carry the page address or HTML, the
 * parent domain, and loading, error and content state for a platform renderer to act on. Requests
 * go outward as events (reload, back check, back request, content loaded and unloaded) raised for
 * whatever handles this view. Loading, message-shown and content flags have private setters, so
 * outside code changes them only through SetIsLoading, SetContentAsLoaded and
 * SetContentAsUnloaded. The full-screen commands default to pushing the given view onto a modal
 * FullscreenPage and popping it again.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Windows.Input;
using Gartetro;
using Gartetro.Utils;
using Device = Xamarin.Forms.Device;

namespace GarbeVia
{
    public class FastWebView : View
	{
		public static readonly BindableProperty ParentDomainProperty = BindableProperty.Create(
			nameof(ParentDomain),
			typeof(string),
			typeof(FastWebView),
			default(string),
			BindingMode.OneWay);

		public string ParentDomain
		{
			get => (string)GetValue(ParentDomainProperty);
			set => SetValue(ParentDomainProperty, value);
		}

		public static readonly BindableProperty UriProperty = BindableProperty.Create(
			nameof(Uri),
			typeof(Uri),
			typeof(FastWebView),
			default(Uri),
			BindingMode.OneWay);

		public Uri Uri
		{
			get => (Uri)GetValue(UriProperty);
			set => SetValue(UriProperty, value);
		}

		public static readonly BindableProperty HtmlProperty = BindableProperty.Create(
			nameof(Html),
			typeof(string),
			typeof(FastWebView),
			default(string),
			BindingMode.OneWay);

		public string Html
		{
			get => (string)GetValue(HtmlProperty);
			set => SetValue(HtmlProperty, value);
		}

		public static readonly BindableProperty IsLoadingProperty = BindableProperty.Create(
			nameof(IsLoading),
			typeof(bool),
			typeof(FastWebView),
			false,
			BindingMode.OneWay);

		public bool IsLoading
		{
			get => (bool)GetValue(IsLoadingProperty);
			private set => SetValue(IsLoadingProperty, value);
		}


		public static readonly BindableProperty ErrorProperty = BindableProperty.Create(
			nameof(Error),
			typeof(string),
			typeof(FastWebView),
			default(string),
			BindingMode.OneWay);

		public string Error
		{
			get => (string)GetValue(ErrorProperty);
			set => SetValue(ErrorProperty, value);
		}

		public static readonly BindableProperty LoadingMessageProperty = BindableProperty.Create(
			nameof(LoadingMessage),
			typeof(string),
			typeof(FastWebView),
			default(string),
			BindingMode.OneWay);

		public string LoadingMessage
		{
			get => (string)GetValue(LoadingMessageProperty);
			private set => SetValue(LoadingMessageProperty, value);
		}

		public static readonly BindableProperty ShowLoadingMessageProperty = BindableProperty.Create(
			nameof(ShowLoadingMessage),
			typeof(bool),
			typeof(FastWebView),
			false,
			BindingMode.OneWay);

		public bool ShowLoadingMessage
		{
			get => (bool)GetValue(ShowLoadingMessageProperty);
			private set => SetValue(ShowLoadingMessageProperty, value);
		}

		public static readonly BindableProperty HasContentProperty = BindableProperty.Create(
			nameof(HasContent),
			typeof(bool),
			typeof(FastWebView),
			false,
			BindingMode.OneWay);

		public bool HasContent
		{
			get => (bool)GetValue(HasContentProperty);
			private set => SetValue(HasContentProperty, value);
		}

		/// <summary>
		/// The default command is one Command instance created along with the bindable property, so
		/// every FastWebView that does not set its own shares it. Its parameter is cast to View,
		/// and that view is what goes full screen.
		/// </summary>
		public static readonly BindableProperty EnterFullScreenCommandProperty = BindableProperty.Create(
			nameof(EnterFullScreenCommand),
			typeof(ICommand),
			typeof(FastWebView),
			defaultValue: new Command(async view => await DefaultEnterAsync((View)view)),
			defaultBindingMode: BindingMode.OneWay);

		public ICommand EnterFullScreenCommand
		{
			get => (ICommand)GetValue(EnterFullScreenCommandProperty);
			set => SetValue(EnterFullScreenCommandProperty, value);
		}

		public static readonly BindableProperty ExitFullScreenCommandProperty = BindableProperty.Create(
			nameof(ExitFullScreenCommand),
			typeof(ICommand),
			typeof(FastWebView),
			defaultValue: new Command(async view => await DefaultExitAsync()),
			defaultBindingMode: BindingMode.OneWay);

		public ICommand ExitFullScreenCommand
		{
			get => (ICommand)GetValue(ExitFullScreenCommandProperty);
			set => SetValue(ExitFullScreenCommandProperty, value);
		}

		/// <summary>
		/// Assigned from outside; this class never sets or calls it, so it stays null until
		/// assigned.
		/// </summary>
		public Func<object> GetNativeControl;

		public event EventHandler ReloadRequested;

		public void Reload()
		{
			ReloadRequested?.Invoke(this, EventArgs.Empty);
		}

		public event EventHandler<NavigationCheckingEventArgs> BackNavigationChecking;

		public bool CanGoBack()
        {
            // NavigationAllowed starts false, so with no subscriber, or subscribers that leave it
            // alone, going back is reported as impossible. With several subscribers, the last one
            // to write wins.
            NavigationCheckingEventArgs args = new NavigationCheckingEventArgs();
			BackNavigationChecking?.Invoke(this, args);
			return args.NavigationAllowed;
        }

		public event EventHandler BackNavigationRequested;

		public void GoBack()
        {
			BackNavigationRequested?.Invoke(this, EventArgs.Empty);
        }

		public event EventHandler ContentIsLoaded;

		public event EventHandler ContentIsUnloaded;

		public void SetContentAsLoaded()
        {
			// Calls made while HasContent is already true do nothing. Otherwise the flag change
			// and ContentIsLoaded are posted together to the main thread.
			if (!HasContent)
            {
				Device.BeginInvokeOnMainThread(() =>
				{
					HasContent = true;
					ContentIsLoaded?.Invoke(this, EventArgs.Empty);
				});
			}
        }

		public void SetContentAsUnloaded()
        {
			// Unlike the loaded case, this runs on the calling thread and raises ContentIsUnloaded
			// even when HasContent was already false.
			HasContent = false;
			ContentIsUnloaded?.Invoke(this, EventArgs.Empty);
        }

		public void SetIsLoading(bool isLoading)
        {
			// Setting false does not hide the message at once; the running message loop notices
			// within 4 seconds.
			IsLoading = isLoading;
			// The message loop starts only if the configuration allows messages and no loop is
			// running. ShowLoadingMessage stays true for the whole loop, so repeated
			// SetIsLoading(true) calls do not start a second one.
			if (isLoading && GartetroApplication.Current.ConfigurationInfo.ShowLoadingMessage && ShowLoadingMessage == false)
            {
				ShuffleLoadingMessage();
				ShowLoadingMessage = true;
			}
        }

		/// <summary>
		/// Sets a new message every 4 seconds while IsLoading stays true. Each round is a fresh
		/// async void call, so the loop ends at the first check that finds loading over, and clears
		/// ShowLoadingMessage so that the next load starts it again.
		/// </summary>
		private async void ShuffleLoadingMessage()
        {
			LoadingMessage = LoadingUtility.GetLoadingMessage();
			await Task.Delay(4000);
			if (IsLoading)
            {
				ShuffleLoadingMessage();
            }
			else
            {
				ShowLoadingMessage = false;
            }
        }

		private static async Task DefaultEnterAsync(View view)
        {
			FullscreenPage page = new FullscreenPage(view);
			// The page is pushed without animation, and its content is focused only after the push
			// completes.
			await GartetroApplication.Current.MainPage.Navigation.PushModalAsync(page, false);
			page.Content.Focus();
        }

		private static async Task DefaultExitAsync()
        {
			// Pops only when a modal is present, so exiting with nothing open does nothing. It
			// pops the top modal whichever page that is.
			if (GartetroApplication.Current.MainPage.Navigation.ModalStack.Count >= 1)
            {
				await GartetroApplication.Current.MainPage.Navigation.PopModalAsync(false);
            }
        }
	}
}
