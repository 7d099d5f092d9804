/*
 * Puts three value converters into the current application's resources under string keys, first
 * creating the dictionary if it is null.
 */
using Xamarin.Forms;

namespace Gartetro.Converters
{
	public static class ConvertersInitializer
	{
		public static void Init()
		{
			if (Application.Current.Resources == null)
			{
				Application.Current.Resources = new ResourceDictionary();
			}

			ResourceDictionary resources = Application.Current.Resources;

			RegisterConvertersWithResourceDictionary(ref resources);
		}

		private static void RegisterConvertersWithResourceDictionary(ref ResourceDictionary resources)
		{
			// ResourceDictionary.Add throws when a key already exists, so Init must run only once
			// for the application's resources.
			resources.Add("InvertBool", new Converters.InvertBool());
			resources.Add("PointerToBool", new Converters.PointerToBool());
			resources.Add("InvertPointerToBool", new Converters.InvertPointerToBool());
		}
	}
}
