/*
 * Scans for a Bluetooth device as soon as the view model is built, connects to the first device
 * whose name matches, and then navigates back. The scan is given a discovery handler and a timeout
 * handler, and both the success path and the error path stop the scan with those same handlers. A
 * timeout or an error shows a text popup that cannot be closed by tapping outside it. The popup's
 * button runs OnBack, which stops scanning and goes back. IsDeviceSearching stays true until the
 * device connects or the scan times out.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Luxmeter.Models;
using Luxmeter.Services;
using Luxmeter.Translations;
using Luxmeter.Views;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Prism.Commands;
using Prism.Navigation;

namespace Luxmeter.ViewModels
{
    public class ConnectToDeviceViewModel : BaseViewModel
    {
        private readonly IBluetoothService _bluetoothService;
        /// <summary>
        /// Scan timeout in seconds. It is turned into milliseconds at the StartScanning call: 30 *
        /// 1000 = 30000.
        /// </summary>
        private const int SecondsToTimeout = 30;
        private bool _isDeviceSearching = true;

        public bool IsDeviceSearching
        {
            get => _isDeviceSearching;
            set => SetProperty(ref _isDeviceSearching, value);
        }

        public ConnectToDeviceViewModel(INavigationService navigationService, IBluetoothService bluetoothService) :
            base(navigationService)
        {
            _bluetoothService = bluetoothService;

            // Scanning starts from the constructor, before Prism calls any navigation hook.
            Initialize();
        }

        private void Initialize()
        {
            void TryToCommunicateWithDevice()
            {
                // The lambda runs later on the UI thread, so its exceptions are caught inside it.
                BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        await _bluetoothService.StartScanning(DeviceDiscoveredHandler, SecondsToTimeout * 1000,
                            ScanTimeout);
                    }
                    catch (Exception exception)
                    {
                        HandleError(exception);
                    }
                });

            }

            TryToCommunicateWithDevice();
        }

        private void ScanTimeout(object sender, EventArgs e)
        {
            IsDeviceSearching = false;
            ShowInfoPopup(Translation.CanNotFindDevice);
        }

        private async void DeviceDiscoveredHandler(object sender, DeviceEventArgs e)
        {
            // Only devices named in DeviceObject.DeviceNames are accepted, ignoring case; other or
            // unnamed devices are ignored.
            if (DeviceObject.DeviceNames.Any(name => name.Equals(e?.Device?.Name, StringComparison.InvariantCultureIgnoreCase)))
            {
                try
                {
                    await StopScanning();

                    // Delay for a little to let scanner to show up devices.
                    await Task.Delay(1500); 

                    await _bluetoothService.ConnectToDevice(e.Device);

                    IsDeviceSearching = false;

                    // Calls the base OnBack directly and skips this class's override, because
                    // scanning was already stopped above.
                    base.OnBack();
                }
                catch (Exception exception)
                {
                    HandleError(exception);
                }
            }
        }

        protected override async void OnBack()
        {
            await StopScanning();
            base.OnBack();
        }

        private async Task StopScanning()
        {
            // Passes the same two handler methods that were given to StartScanning.
            await _bluetoothService.StopScanning(DeviceDiscoveredHandler, ScanTimeout);
        }

        private async void ShowInfoPopup(string message, string buttonTitle = null)
        {
            // The button invokes this view model's OnBack, so pressing it stops scanning and
            // leaves the page. A null buttonTitle falls back to the translated OK text.
            NavigationParameters navigationParams = new NavigationParameters
            {
                {SimpleTextPopupViewModel.TitleKey, message},
                {SimpleTextPopupViewModel.CanCloseByBackgroundKey, false},
                {SimpleTextPopupViewModel.ButtonTitleKey, buttonTitle ?? Translation.Ok},
                {SimpleTextPopupViewModel.ButtonActionKey, (Action)OnBack}
            };
            await NavigationService.NavigateAsync(nameof(SimpleTextPopup), navigationParams);
        }

        private async void HandleError(Exception ex)
        {
            await StopScanning();

            // Reports the exception with the stored user details before the error popup is shown.
            ExceptionHandler(ex);

            ShowInfoPopup(Translation.ConnectingError);
        }
    }
}
