// Stand-in for PdfSharp.Xamarin.Forms' font handling (the library is not served here): PdfSharpCore needs the font
// files it draws with; this resolver takes DejaVu Sans from the machine's fonts (Debian's fonts-dejavu-core puts it in
// /usr/share/fonts/truetype/dejavu), or failing that the first TrueType font found in the usual font folders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharpCore.Fonts;

namespace PdfSharp.Xamarin.Forms
{
    internal sealed class DejaVuFontResolver : IFontResolver
    {
        public const string Family = "DejaVu Sans";
        private const string RegularFace = "PdfSharpXF-Regular";
        private const string BoldFace = "PdfSharpXF-Bold";
        private static readonly object Gate = new object();

        private readonly string _regular;
        private readonly string _bold;

        private DejaVuFontResolver(string regular, string bold)
        {
            _regular = regular;
            _bold = bold;
        }

        /// <summary>Makes this the resolver of PdfSharpCore, unless the app has set one of its own.</summary>
        public static void Install()
        {
            lock (Gate)
            {
                var current = GlobalFontSettings.FontResolver;
                if (current is DejaVuFontResolver || current != null && current.GetType().FullName != "PdfSharpCore.Utils.FontResolver")
                {
                    return;
                }
                var files = FontFolders().Where(Directory.Exists)
                    .SelectMany(d => Directory.EnumerateFiles(d, "*.ttf", SearchOption.AllDirectories)).ToList();
                string Find(string name) => files.FirstOrDefault(f => Path.GetFileName(f).Equals(name, StringComparison.OrdinalIgnoreCase));
                var regular = Find("DejaVuSans.ttf") ?? Find("LiberationSans-Regular.ttf") ?? files.OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault()
                    ?? throw new FileNotFoundException("No TrueType font found for PDF text; install Debian's fonts-dejavu-core.");
                var bold = Find("DejaVuSans-Bold.ttf") ?? (Path.GetFileName(regular) == "LiberationSans-Regular.ttf" ? Find("LiberationSans-Bold.ttf") : null);
                GlobalFontSettings.FontResolver = new DejaVuFontResolver(regular, bold);
            }
        }

        private static IEnumerable<string> FontFolders()
        {
            var home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            yield return "/usr/share/fonts";
            yield return "/usr/local/share/fonts";
            yield return Path.Combine(home, ".fonts");
            yield return Path.Combine(home, ".local", "share", "fonts");
            yield return Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
        }

        public string DefaultFontName => Family;

        /// <summary>Every family is drawn with this one font; bold comes from its bold file, or is simulated.</summary>
        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            if (isBold && _bold != null)
            {
                return new FontResolverInfo(BoldFace, false, isItalic);
            }
            return new FontResolverInfo(RegularFace, isBold, isItalic);
        }

        public byte[] GetFont(string faceName) => File.ReadAllBytes(faceName == BoldFace ? _bold : _regular);
    }
}
