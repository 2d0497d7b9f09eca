/*
 * Reports whether a Xamarin.Essentials permission is granted, asking the user only when the first
 * status check is not already Granted; any other final status yields false.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Luxmeter.Helper
{
	public class PermissionHelper
	{
		public static async Task<bool> CheckAndRequestPermissionAsync<TPermission>() where TPermission : Permissions.BasePermission, new()
		{
			var status = await Permissions.CheckStatusAsync<TPermission>();
			if (status == PermissionStatus.Granted)
				return true;

			status = await Permissions.RequestAsync<TPermission>();
			return status == PermissionStatus.Granted;
		}
	}
}
