/*
 * Code-behind for a Xamarin.Forms view whose layout is built from XAML by InitializeComponent.
 */
using Xamarin.Forms;

namespace Luxmeter.Views
{
    public partial class FlickeringPage : ContentView
    {
        public FlickeringPage()
        {
            InitializeComponent();
        }
    }
}
