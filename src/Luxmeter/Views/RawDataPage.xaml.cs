/*
 * Defines a Grid-derived view whose layout comes from XAML compiled at build time.
 */
using Luxmeter.Converters;
using Luxmeter.Models;
using Luxmeter.Translations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DevExpress.XamarinForms.Charts;
using PdfSharpCore.Drawing;

namespace Luxmeter.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RawDataPage : Grid {
        public RawDataPage() {
            // Fields for elements named in the XAML stay null until this call builds the markup.
            InitializeComponent();
        }
    }

}
