/*
 * Hosts a view whose layout is defined in XAML; the constructor only loads that markup.
 */
using Xamarin.Forms;

namespace Luxmeter.Views
{
	public partial class PhotometryPage : ContentView
	{
		public PhotometryPage()
		{
			InitializeComponent();
		}
	}
}
