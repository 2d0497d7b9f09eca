/*
 * Wires the app's dependency container and its first screen. RegisterTypes makes the Bluetooth and
 * storage services single shared instances and adds popup navigation. It also maps each page to
 * the view model that Prism creates for it, so a page name passed to NavigateAsync resolves to
 * both. OnInitialized runs after registration and navigates to MainPage.
 */
using Luxmeter.Services;
using Luxmeter.ViewModels;
using Luxmeter.Views;
using Prism.Ioc;
using Prism.Plugin.Popups;

namespace Luxmeter
{
    public partial class App
    {
        protected override async void OnInitialized()
        {
            // Loads this class's XAML part before any navigation, so resources it declares are
            // already in Application.Current.Resources when pages such as SettingsPage look them
            // up by key while they are built.
            InitializeComponent();

            await NavigationService.NavigateAsync(nameof(MainPage));
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<IBluetoothService, BluetoothService>();
            containerRegistry.RegisterSingleton<IStorageService, StorageService>();
            containerRegistry.RegisterPopupNavigationService();

            containerRegistry.RegisterForNavigation<MainPage, MainViewModel>();
            containerRegistry.RegisterForNavigation<ConnectToDevicePage, ConnectToDeviceViewModel>();
            containerRegistry.RegisterForNavigation<SettingsPage, SettingsViewModel>();
            containerRegistry.RegisterForNavigation<ReportPage, ReportViewModel>();
            containerRegistry.RegisterForNavigation<ManualPage, ManualViewModel>();
            containerRegistry.RegisterForNavigation<DeviceDetailsPage, DeviceDetailsViewModel>();
            containerRegistry.RegisterForNavigation<SimpleTextPopup, SimpleTextPopupViewModel>();
        }
    }
}
