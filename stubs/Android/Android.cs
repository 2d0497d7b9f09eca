// Stand-in for Mono.Android (the Android SDK bindings), a host that cannot run here: only the members that
// Luxmeter.Droid, PdfSharp.Xamarin.Forms.Droid and the other stand-ins call, with plain working behaviour.
using System;

namespace Android.Content
{
    public class Context { }

    public class ContextWrapper : Context { }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { None = 0, Orientation = 128, UiMode = 512, ScreenSize = 1024, SmallestScreenSize = 2048, ScreenLayout = 256 }

    public enum ScreenOrientation { Unspecified = -1, Portrait = 1 }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Activity : Android.Content.ContextWrapper
    {
        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }

        /// <summary>What the launcher does: creates the activity's window with no saved state.</summary>
        public void Launch(Android.OS.Bundle savedInstanceState = null) => OnCreate(savedInstanceState);

        public bool IsFinishing { get; private set; }

        /// <summary>Closes the activity (the app quits); the Phone stops when it sees this.</summary>
        public void Finish() => IsFinishing = true;
    }
}

namespace Android.OS
{
    public class Bundle { }

    public enum BuildVersionCodes { Lollipop = 21, M = 23, O = 26, P = 28, Q = 29, R = 30, S = 31, Tiramisu = 33 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>ANDROID_SDK_INT of the environment, 33 when unset.</summary>
            public static BuildVersionCodes SdkInt =>
                (BuildVersionCodes)(int.TryParse(Environment.GetEnvironmentVariable("ANDROID_SDK_INT"), out var sdk) ? sdk : 33);
        }
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string BluetoothScan = "android.permission.BLUETOOTH_SCAN";
            public const string BluetoothConnect = "android.permission.BLUETOOTH_CONNECT";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>Resource ids are the constants of the designer files; nothing is remapped here.</summary>
        public static void UpdateIdValues() { }
    }
}

namespace Android.Media
{
    public class ExifInterface
    {
        public const int OrientationNormal = 1;
        public const int OrientationRotate180 = 3;
        public const int OrientationRotate90 = 6;
        public const int OrientationRotate270 = 8;
    }
}
