using System;
using Luxmeter.ViewModels;
using Xamarin.Forms;

namespace Luxmeter.Views
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Tab indexes follow the bottom bar: 0 photometry, 1 the connect button, 2 flicker.
        /// </summary>
        private void OnPhotometryTabTapped(object sender, EventArgs e) => ((MainViewModel)BindingContext).SelectedTabIndex = 0;

        private void OnFlickerTabTapped(object sender, EventArgs e) => ((MainViewModel)BindingContext).SelectedTabIndex = 2;
    }
}
