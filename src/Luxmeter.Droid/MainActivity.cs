/*
 * Sets up Xamarin.Essentials, the popup plugin and Xamarin.Forms for this activity, then hands a
 * new shared App to LoadApplication, which shows its pages from then on.
 */
using Android.App;
using Android.OS;

namespace Luxmeter.Droid
{
    [Activity(Label = "Luxmeter", MainLauncher = true)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Rg.Plugins.Popup.Popup.Init(this);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);

            LoadApplication(new App());
        }
    }
}
