// Stand-in for an Android phone (none here): launches the app's main activity on a main thread, shows its screen
// as text and takes taps, typing and swipes, as a user would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Android.App;
using Android.OS;
using AndroidScreen = Xamarin.Forms.Platform.Android.Screen;

namespace Phone
{
    public sealed class Phone
    {
        private static readonly Regex Numbered = new Regex(@"^([ -]*)\[(\d+)\] (.*)$");
        private static Phone s_current;
        private readonly Looper _looper;

        private Phone(Looper looper, Activity activity)
        {
            _looper = looper;
            Activity = activity;
        }

        /// <summary>The running main activity.</summary>
        public Activity Activity { get; }

        /// <summary>True once the app quit (its activity finished).</summary>
        public bool HasQuit => Activity.IsFinishing;

        /// <summary>What the phone shows now; the topmost layer's elements are numbered.</summary>
        public string Screen => Run(AndroidScreen.Render);

        /// <summary>Starts the app as the launcher does, on a fresh main thread; a previous launch is ended.</summary>
        public static Phone Launch()
        {
            var type = FindLauncher();
            // The phone's shared storage has a Documents folder, where the app writes its reports.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify));
            var looper = Looper.StartMainLooper();
            var activity = looper.Send(() =>
            {
                var created = (Activity)Activator.CreateInstance(type);
                created.Launch();
                return created;
            }, TimeSpan.FromMinutes(2));
            var phone = s_current = new Phone(looper, activity);
            phone.Settle(1);
            return phone;
        }

        public void Tap(int n) => Do(() => AndroidScreen.Tap(n));

        public void Type(int n, string text) => Do(() => AndroidScreen.Type(n, text));

        public void Swipe(int n) => Do(() => AndroidScreen.Swipe(n));

        /// <summary>Lets seconds of real time pass with the app running.</summary>
        public void Wait(double seconds)
        {
            CheckCurrent();
            Settle(Math.Max(0, seconds) + 1);
        }

        /// <summary>The number of the numbered element whose shown text contains text (its own line first, then what it holds).</summary>
        public int Find(string text)
        {
            var screen = Screen;
            var lines = screen.Split('\n');
            var found = new List<(int Number, string Own, string Inner)>();
            for (int i = 0; i < lines.Length; i++)
            {
                var match = Numbered.Match(lines[i]);
                if (!match.Success)
                {
                    continue;
                }
                int indent = match.Groups[1].Length;
                var inner = lines.Skip(i + 1).TakeWhile(l => l.Length - l.TrimStart(' ', '-').Length > indent);
                found.Add((int.Parse(match.Groups[2].Value), match.Groups[3].Value, string.Join("\n", inner)));
            }
            foreach (var comparison in new[] { StringComparison.Ordinal, StringComparison.OrdinalIgnoreCase })
            {
                foreach (var pick in new Func<(int, string Own, string Inner), string>[] { f => f.Own, f => f.Inner })
                {
                    var hit = found.FirstOrDefault(f => pick(f).Contains(text, comparison));
                    if (hit.Number > 0)
                    {
                        return hit.Number;
                    }
                }
            }
            throw new InvalidOperationException($"Nothing numbered on the screen shows \"{text}\":\n{screen}");
        }

        private static Type FindLauncher()
        {
            try
            {
                Assembly.Load(new AssemblyName("Luxmeter.Droid"));
            }
            catch (FileNotFoundException)
            {
            }
            var launchers = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == "Mono.Android"))
                .OrderBy(a => a.GetName().Name == "Luxmeter.Droid" ? 0 : 1)
                .SelectMany(a => a.GetTypes())
                .Where(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract
                    && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            return launchers.FirstOrDefault()
                ?? throw new InvalidOperationException("No activity with [Activity(MainLauncher = true)] is loaded.");
        }

        private T Run<T>(Func<T> func)
        {
            CheckCurrent();
            return _looper.Send(func);
        }

        private void Do(Action action)
        {
            Run<object>(() => { action(); return null; });
            Settle(1);
        }

        private void CheckCurrent()
        {
            if (s_current != this)
            {
                throw new InvalidOperationException("This phone's app was replaced by a newer launch.");
            }
        }

        /// <summary>Lets the main thread work for the time given and then until its queue is idle; reports a crash.</summary>
        private void Settle(double seconds)
        {
            Thread.Sleep(TimeSpan.FromSeconds(seconds));
            _looper.WaitIdle(TimeSpan.FromSeconds(10));
            var crashes = _looper.TakeCrashes();
            if (crashes.Count > 0)
            {
                throw new InvalidOperationException(
                    "The app crashed on the main thread: " + string.Join(" | ", crashes.Select(c => c.GetType().Name + ": " + c.Message)),
                    crashes[0]);
            }
        }
    }
}
