using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Luxmeter.Services
{
    /// <summary>
    /// Location access is requested through this service; the caller gets the resulting status.
    /// </summary>
    public interface IPermissionsService
    {
        Task<PermissionStatus> CheckAndRequestLocationPermission();
    }
}
