// Stand-in for Prism.Plugin.Popups (not served here): puts the Rg popup stack into the container, which makes
// navigation show PopupPages on it.
using Prism.Ioc;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Services;

namespace Prism.Plugin.Popups
{
    public static class PopupRegistrationExtensions
    {
        /// <summary>Registers IPopupNavigation as PopupNavigation.Instance; navigating to a PopupPage then pushes it
        /// on that stack, and going back from it removes it.</summary>
        public static IContainerRegistry RegisterPopupNavigationService(this IContainerRegistry containerRegistry)
        {
            return containerRegistry.RegisterInstance(typeof(IPopupNavigation), PopupNavigation.Instance);
        }
    }
}
