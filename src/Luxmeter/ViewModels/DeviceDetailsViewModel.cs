/*
 * Page view model that adds nothing beyond BaseViewModel's navigation and back command.
 */
using Prism.Navigation;

namespace Luxmeter.ViewModels
{
    public class DeviceDetailsViewModel : BaseViewModel
    {
        public DeviceDetailsViewModel(INavigationService navigationService) : base(navigationService)
        {
        }
    }
}
