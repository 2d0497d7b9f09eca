/*
 * Loads SettingsPage's XAML at runtime to build the page's content from its markup.
 */
using Luxmeter.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Luxmeter.Views
{
	public partial class SettingsPage : ContentPage
	{
		void __InitComponentRuntime()
		{
			Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(SettingsPage));
		}
	}
}
