/*
 * Exposes a command that passes a URL string from the view to the platform launcher, which opens
 * it outside the app.
 */
using Prism.Commands;
using Prism.Navigation;
using System;
using Xamarin.Essentials;

namespace Luxmeter.ViewModels
{
    public class ManualViewModel : BaseViewModel
    {
        #region Public Properties

        public DelegateCommand<string> OpenUrlCommand => new DelegateCommand<string>(OnOpenUrl);

        #endregion

        #region Ctor

        public ManualViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The string must be an absolute URI, because the Uri constructor throws on relative or
        /// malformed text.
        /// </summary>
        private async void OnOpenUrl(string url)
        {
            await Launcher.OpenAsync(new Uri(url));
        }

        #endregion
    }
}
