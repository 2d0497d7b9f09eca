/*
 * Checks and, if needed, requests the Android permissions Bluetooth scanning needs, and is
 * registered as the Xamarin.Forms dependency for IPermissionsService. The service picks which
 * permission to use by OS version. BluetoothSPermission groups the scan and connect permissions so
 * that Xamarin.Essentials checks and requests them as one permission.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Luxmeter.Droid;
using Luxmeter.Services;
using Prism;
using Prism.Ioc;
using Xamarin.Essentials;
using Xamarin.Forms;

[assembly: Dependency(typeof(PermissionsService))]

namespace Luxmeter.Droid
{
    public class PermissionsService : IPermissionsService    {
        
        /// <summary>
        /// On Android 12 (API 31) and newer this returns the Bluetooth scan/connect status,
        /// before that the location status.
        /// </summary>
        public async System.Threading.Tasks.Task<PermissionStatus> CheckAndRequestBluetoothScanPermission()
        {
            PermissionStatus permissionStatus;

            if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.S)
            {
                permissionStatus = await Permissions.CheckStatusAsync<BluetoothSPermission>();

                // Returning early when the permission is already granted skips the system request
                // dialog.
                if (permissionStatus == PermissionStatus.Granted)
                    return permissionStatus;

                permissionStatus = await Permissions.RequestAsync<BluetoothSPermission>();
            }
            else
            {
                permissionStatus = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();

                if (permissionStatus == PermissionStatus.Granted)
                    return permissionStatus;

                // The alert is awaited, so the user dismisses this explanation before the system
                // prompt appears. It is shown only when location is not already granted.
                await Application.Current.MainPage.DisplayAlert("Permission required", "Location permission is required for bluetooth scanning. We do not store or use your location at all.", "OK");

                permissionStatus = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
            }

            return permissionStatus;
        }
    }

    public class BluetoothSPermission : Permissions.BasePlatformPermission
    {
        /// <summary>
        /// Both entries are marked as runtime permissions, so both are requested when the app runs.
        /// </summary>
        public override (string androidPermission, bool isRuntime)[] RequiredPermissions
        {
            get
            {
                List<(string androidPermission, bool isRuntime)> list
                    = new List<(string androidPermission, bool isRuntime)>();

                list.Add((global::Android.Manifest.Permission.BluetoothScan, true));
                list.Add((global::Android.Manifest.Permission.BluetoothConnect, true));

                return list.ToArray();
            }
        }
    }
}
