/*
 * Application root that stores the given configuration, builds the colour and event helpers from
 * it, and shows a WebPage as the main page. Current recasts the framework's current application,
 * so other classes read ConfigurationInfo and the helpers through it.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Gartetro.Core;
using Gartetro.Converters;

namespace Gartetro
{
    public partial class GartetroApplication : Xamarin.Forms.Application
    {
        public ApplicationConfiguration ConfigurationInfo { get; private set; }
        public ApplicationEvents ApplicationEvents { get; private set; }
        public ApplicationColors ApplicationColors { get; private set; }

        public new static GartetroApplication Current { get => (GartetroApplication)Xamarin.Forms.Application.Current; set => Xamarin.Forms.Application.Current = value; }

        #region "Application Setup/Start"

        public GartetroApplication(ApplicationConfiguration configuration)
		{
            InitializeComponent();
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.Application.SetWindowSoftInputModeAdjust(this, WindowSoftInputModeAdjust.Resize);

            ConvertersInitializer.Init();

            // ConfigurationInfo and the helpers are set before MainPage is built. Code that reads
            // them through Current during construction, as WebViewModel does, needs them in place
            // by then.
            ConfigurationInfo = configuration;
            ApplicationColors = new ApplicationColors(configuration);
            ApplicationEvents = new ApplicationEvents();

            MainPage = new WebPage();
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        /// <summary>
        /// After Destroy, all three properties are null, so anything reading
        /// Current.ConfigurationInfo afterwards gets null.
        /// </summary>
        public void Destroy()
        {
            ApplicationEvents = null;
            ApplicationColors = null;
            ConfigurationInfo = null;
        }

        #endregion
    }
}
