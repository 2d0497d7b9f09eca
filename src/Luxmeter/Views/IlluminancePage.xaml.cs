/*
 * Grid view whose layout is defined in XAML that is compiled at build time.
 */
using Luxmeter.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Luxmeter.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IlluminancePage : Grid
    {
        public IlluminancePage()
        {
            // Builds the children from the XAML; without this call the grid stays empty.
            InitializeComponent();
        }
    }
}
