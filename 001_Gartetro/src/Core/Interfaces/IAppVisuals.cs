/*
 * Declares platform hooks that set the status bar background and text colours, given the
 * application configuration.
 */
using Xamarin.Forms;
using Gartetro;

namespace Gartetro.Core.Interfaces
{
	public interface IAppVisuals
    {
        void SetStatusBarBackground(Color color, ApplicationConfiguration applicationConfiguration);
        void SetStatusBarText(Color color, ApplicationConfiguration applicationConfiguration);
	}
}
