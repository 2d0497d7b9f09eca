// Stand-in for Xamarin.Essentials Launcher, Browser and Email (its netstandard build throws here): what the phone
// would hand to another app (a browser, a store, a file viewer, the mail app) is written as one line to standard
// output, since no other app is on this host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    internal static class Handoff
    {
        /// <summary>Schemes that an app on the phone opens: browser, mail, dialer, messages, maps, store.</summary>
        private static readonly string[] Handled = { "http", "https", "mailto", "tel", "sms", "geo", "market" };

        /// <summary>True when an app opens the uri; a file:// uri opens in a viewer when the file is there.</summary>
        public static bool CanOpen(Uri uri) =>
            uri.IsAbsoluteUri && (uri.IsFile ? File.Exists(uri.LocalPath) : Handled.Contains(uri.Scheme.ToLowerInvariant()));

        public static void Write(string line) => Console.Out.WriteLine(line.Replace("\r", "\\r").Replace("\n", "\\n"));
    }

    public static class Launcher
    {
        public static Task<bool> CanOpenAsync(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException(nameof(uri));
            }
            return Task.FromResult(Handoff.CanOpen(uri));
        }

        /// <summary>Hands the uri to the app that opens it; with no such app it fails, as starting the activity would.</summary>
        public static Task OpenAsync(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException(nameof(uri));
            }
            if (!Handoff.CanOpen(uri))
            {
                throw new InvalidOperationException($"No app on the phone opens {uri.OriginalString}.");
            }
            Handoff.Write($"Launcher.OpenAsync: {uri.AbsoluteUri}");
            return Task.CompletedTask;
        }
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public enum BrowserTitleMode
    {
        Default,
        Show,
        Hide
    }

    public class BrowserLaunchOptions
    {
        public BrowserLaunchMode LaunchMode { get; set; } = BrowserLaunchMode.SystemPreferred;

        public BrowserTitleMode TitleMode { get; set; } = BrowserTitleMode.Default;
    }

    public static class Browser
    {
        /// <summary>Opens the web page in the phone's browser (in the app's own tab when SystemPreferred).</summary>
        public static Task OpenAsync(string uri, BrowserLaunchOptions options)
        {
            var address = new Uri(uri ?? throw new ArgumentNullException(nameof(uri)));
            options = options ?? new BrowserLaunchOptions();
            Handoff.Write($"Browser.OpenAsync: {address.AbsoluteUri} (launch {options.LaunchMode}, title {options.TitleMode})");
            return Task.CompletedTask;
        }
    }

    public class EmailAttachment
    {
        public EmailAttachment(string fullPath)
        {
            FullPath = fullPath ?? throw new ArgumentNullException(nameof(fullPath));
        }

        public string FullPath { get; }

        public string FileName => Path.GetFileName(FullPath);
    }

    public class EmailMessage
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public List<string> To { get; set; } = new List<string>();

        public List<EmailAttachment> Attachments { get; set; } = new List<EmailAttachment>();
    }

    public static class Email
    {
        /// <summary>Opens the mail app with the message filled in; every attachment must be a file that is there.</summary>
        public static Task ComposeAsync(EmailMessage message)
        {
            message = message ?? new EmailMessage();
            var attachments = message.Attachments ?? new List<EmailAttachment>();
            var missing = attachments.FirstOrDefault(a => !File.Exists(a.FullPath));
            if (missing != null)
            {
                throw new FileNotFoundException("The attachment is not there.", missing.FullPath);
            }
            Handoff.Write($"Email.ComposeAsync: to={string.Join(", ", message.To ?? new List<string>())}; subject={message.Subject}; "
                + $"body={message.Body}; attachments={string.Join(", ", attachments.Select(a => a.FullPath))}");
            return Task.CompletedTask;
        }
    }
}
