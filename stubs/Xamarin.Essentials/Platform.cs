// Stand-in for Xamarin.Essentials Platform, AppInfo, HapticFeedback and FeatureNotSupportedException (its
// netstandard build throws here): Platform.Init takes the app's activity, from which AppInfo reads the app's name.
using System;
using System.Reflection;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        internal static Android.App.Activity Activity { get; private set; }

        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle)
        {
            Activity = activity ?? throw new ArgumentNullException(nameof(activity));
        }
    }

    public static class AppInfo
    {
        /// <summary>The app's label: the Label of the [Activity] attribute of the activity given to Platform.Init.</summary>
        public static string Name
        {
            get
            {
                var activity = Platform.Activity
                    ?? throw new InvalidOperationException("Xamarin.Essentials.Platform.Init(activity, bundle) has not been called.");
                return activity.GetType().GetCustomAttribute<Android.App.ActivityAttribute>()?.Label;
            }
        }
    }

    public enum HapticFeedbackType
    {
        Click,
        LongPress
    }

    public static class HapticFeedback
    {
        /// <summary>The host has no vibration motor: nothing happens.</summary>
        public static void Perform(HapticFeedbackType type = HapticFeedbackType.Click)
        {
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException()
        {
        }

        public FeatureNotSupportedException(string message) : base(message)
        {
        }
    }
}
