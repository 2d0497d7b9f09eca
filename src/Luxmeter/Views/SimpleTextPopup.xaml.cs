/*
 * Popup page that keeps its bound popup view model and, on a background tap, asks that model to
 * close the popup if it allows closing by background.
 */
using System;

using Luxmeter.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Luxmeter.Views
{
    public partial class SimpleTextPopup : PopupPage
    {
        BasePopupViewModel _vm;
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A binding context of another type leaves the previously stored model in place.
            if (BindingContext is BasePopupViewModel vm)
            {
                _vm = vm;
            }
        }


        public SimpleTextPopup ()
		{
            InitializeComponent();
        }

        void PopupBackground_OnTapped(object sender, EventArgs e)
        {
            // Stays null until a popup view model is bound, so earlier taps do nothing.
            if (_vm != null && _vm.CanCloseByBackground)
            {
                _vm.ClosePopup(this);
            }
        }
    }
}
