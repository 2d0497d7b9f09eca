// Stand-in for Xamarin.Forms.Platform.Android (not served here): Forms.Init with the platform services that make
// Xamarin.Forms work without renderers (main thread, timers, a ticker with animations off), and FormsAppCompatActivity.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>Call on the main thread before the app is created; called elsewhere, the main looper is used (started if need be).</summary>
        public static void Init(global::Android.App.Activity activity, Bundle bundle)
        {
            var looper = Looper.MyLooper() ?? Looper.MainLooper ?? Looper.StartMainLooper();
            Device.PlatformServices = new AndroidPlatformServices(activity, looper);
            Device.Info = new AndroidDeviceInfo();
            // The idiom is always Phone here, whereas Xamarin.Forms on Android reports Tablet for
            // wide screens.
            Device.SetIdiom(TargetIdiom.Phone);
            Ticker.SetDefault(null);
            DependencyService.Register<ISystemResourcesProvider, AndroidSystemResourcesProvider>();
            IsInitialized = true;
        }
    }

    internal sealed class AndroidPlatformServices : IPlatformServices
    {
        private readonly global::Android.App.Activity _activity;
        private readonly Handler _handler;

        public AndroidPlatformServices(global::Android.App.Activity activity, Looper looper)
        {
            _activity = activity;
            _handler = new Handler(looper);
        }

        public bool IsInvokeRequired => !_handler.Looper.IsCurrentThread;

        /// <summary>
        /// Always Unspecified here, whereas Xamarin.Forms on Android reports Light or Dark from the
        /// system's night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => _handler.Post(action);

        public Ticker CreateTicker() => new AndroidTicker(_handler);

        /// <summary>
        /// Every assembly packed with the app, as in an APK (the app's folder), loaded here so that XAML finds their
        /// xmlns definitions and DependencyService their [assembly: Dependency].
        /// </summary>
        public Assembly[] GetAssemblies()
        {
            var loaded = AppDomain.CurrentDomain.GetAssemblies().Select(assembly => assembly.GetName().Name).ToHashSet();
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                if (!loaded.Contains(Path.GetFileNameWithoutExtension(file)))
                {
                    try { Assembly.Load(AssemblyName.GetAssemblyName(file)); } catch (BadImageFormatException) { } catch (FileLoadException) { }
                }
            }
            // Unlike Xamarin.Forms on Android, which returns only the assemblies already loaded,
            // this first loads every DLL beside the app.
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input) => Hex(SHA256.HashData(Encoding.UTF8.GetBytes(input)));

        public string GetMD5Hash(string input) => Hex(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public Color GetNamedColor(string name) => Color.Default;

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                default: return 14;
            }
        }

        /// <summary>
        /// Measures nothing: every native size is zero here, whereas the Android renderers measure
        /// the native view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(0, 0));

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            if (uri.IsFile)
            {
                return File.OpenRead(uri.LocalPath);
            }
            using (var client = new HttpClient())
            {
                var response = await client.GetAsync(uri, cancellationToken).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return new MemoryStream(await response.Content.ReadAsByteArrayAsync(cancellationToken).ConfigureAwait(false));
            }
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage();

        /// <summary>
        /// Only writes the address to the console, whereas Xamarin.Forms on Android starts an
        /// activity to view the URI.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine($"Device.OpenUri: {uri.AbsoluteUri}");

        public void QuitApplication() => _activity?.Finish();

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            void Tick()
            {
                if (callback())
                {
                    _handler.PostDelayed(Tick, (long)interval.TotalMilliseconds);
                }
            }
            _handler.PostDelayed(Tick, (long)interval.TotalMilliseconds);
        }

        private static string Hex(byte[] bytes) => Convert.ToHexString(bytes).ToLowerInvariant();
    }

    /// <summary>Animations are off (as with the system's animator scale 0): Xamarin.Forms then jumps to their end.</summary>
    internal sealed class AndroidTicker : Ticker
    {
        private readonly Handler _handler;
        private bool _running;

        public AndroidTicker(Handler handler)
        {
            _handler = handler;
        }

        public override bool SystemEnabled => false;

        protected override void EnableTimer()
        {
            _running = true;
            _handler.Post(Frame);
        }

        protected override void DisableTimer() => _running = false;

        private void Frame()
        {
            if (_running)
            {
                SendSignals();
                _handler.PostDelayed(Frame, 16);
            }
        }
    }

    internal sealed class AndroidDeviceInfo : DeviceInfo
    {
        public AndroidDeviceInfo()
        {
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        /// <summary>
        /// A fixed 411 by 891 screen at scale 1, whereas on Android these values come from the
        /// display's metrics and density.
        /// </summary>
        public override Size PixelScreenSize => new Size(411, 891);

        public override Size ScaledScreenSize => PixelScreenSize;

        public override double ScalingFactor => 1;
    }

    internal sealed class AndroidSystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var services = Device.PlatformServices;
            Style LabelStyle(NamedSize size) => new Style(typeof(Label))
            {
                Setters = { new Setter { Property = Label.FontSizeProperty, Value = services.GetNamedSize(size, typeof(Label), false) } }
            };
            return new ResourceDictionary
            {
                [Device.Styles.TitleStyleKey] = LabelStyle(NamedSize.Title),
                [Device.Styles.SubtitleStyleKey] = LabelStyle(NamedSize.Subtitle),
                [Device.Styles.BodyStyleKey] = LabelStyle(NamedSize.Body),
                [Device.Styles.CaptionStyleKey] = LabelStyle(NamedSize.Caption),
                [Device.Styles.ListItemTextStyleKey] = LabelStyle(NamedSize.Default),
                [Device.Styles.ListItemDetailTextStyleKey] = LabelStyle(NamedSize.Small),
            };
        }
    }

    /// <summary>The app's private files, in a folder of its own under LocalApplicationData.</summary>
    internal sealed class AppStorage : IIsolatedStorageFile
    {
        private static readonly string Root = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "android-app-storage");

        private static string Full(string path) => Path.Combine(Root, path.TrimStart('/', '\\'));

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) =>
            Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
            OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        /// <summary>Makes the application the running one, sends it start and shows its pages from now on.</summary>
        protected void LoadApplication(Application application)
        {
            if (application == null)
            {
                throw new ArgumentNullException(nameof(application));
            }
            Application.SetCurrentApplication(application);
            // Screen renders the pages as text here, whereas Xamarin.Forms on Android creates
            // native renderers for them.
            Screen.Show(application);
            application.SendStart();
        }
    }
}
