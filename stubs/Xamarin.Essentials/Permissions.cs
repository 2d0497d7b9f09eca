// Stand-in for Xamarin.Essentials Permissions (its netstandard build throws here): Android runtime permissions as
// a phone whose user taps Allow: a request grants them, and a check answers Granted only for what this process has
// requested and been granted; install-time permissions are always granted.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted,
        Limited
    }

    public static class Permissions
    {
        private static readonly HashSet<string> Granted = new HashSet<string>();

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().CheckStatusAsync();

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().RequestAsync();

        public abstract class BasePermission
        {
            public abstract Task<PermissionStatus> CheckStatusAsync();

            public abstract Task<PermissionStatus> RequestAsync();
        }

        /// <summary>A permission made of the Android permissions it needs; the runtime ones must be granted.</summary>
        public class BasePlatformPermission : BasePermission
        {
            public virtual (string androidPermission, bool isRuntime)[] RequiredPermissions =>
                new (string androidPermission, bool isRuntime)[0];

            public override Task<PermissionStatus> CheckStatusAsync()
            {
                lock (Granted)
                {
                    var granted = RuntimePermissions().All(Granted.Contains);
                    return Task.FromResult(granted ? PermissionStatus.Granted : PermissionStatus.Denied);
                }
            }

            /// <summary>Asks the user for the runtime permissions not yet granted; the user allows them.</summary>
            public override Task<PermissionStatus> RequestAsync()
            {
                lock (Granted)
                {
                    Granted.UnionWith(RuntimePermissions());
                }
                return CheckStatusAsync();
            }

            private IEnumerable<string> RuntimePermissions() =>
                (RequiredPermissions ?? new (string androidPermission, bool isRuntime)[0]).Where(p => p.isRuntime).Select(p => p.androidPermission).ToList();
        }

        public class LocationWhenInUse : BasePlatformPermission
        {
            public override (string androidPermission, bool isRuntime)[] RequiredPermissions => new[]
            {
                (Android.Manifest.Permission.AccessCoarseLocation, true),
                (Android.Manifest.Permission.AccessFineLocation, true)
            };
        }

        public class StorageRead : BasePlatformPermission
        {
            public override (string androidPermission, bool isRuntime)[] RequiredPermissions => new[]
            {
                (Android.Manifest.Permission.ReadExternalStorage, true)
            };
        }

        public class StorageWrite : BasePlatformPermission
        {
            public override (string androidPermission, bool isRuntime)[] RequiredPermissions => new[]
            {
                (Android.Manifest.Permission.WriteExternalStorage, true)
            };
        }
    }
}
