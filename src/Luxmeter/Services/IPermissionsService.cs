using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Luxmeter.Services
{
    /// <summary>
    /// The permission that Bluetooth scanning needs is requested through this service; the caller
    /// gets the resulting status.
    /// </summary>
    public interface IPermissionsService
    {
        Task<PermissionStatus> CheckAndRequestBluetoothScanPermission();
    }
}
