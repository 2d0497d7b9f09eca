/*
 * Named string constants for icon glyphs, so callers refer to a glyph by name instead of an escape
 * sequence.
 */
namespace Luxmeter
{
    public static class IconFont
    {
        public const string ArrowLeft = "\ue900";
        public const string Bluetooth = "\ue901";
        public const string CCT = "\ue902";
        public const string Check = "\ue903";
        public const string Settings = "\ue904";
        public const string Cross = "\ue905";
        public const string Email = "\ue906";
        public const string Flicker = "\ue907";
        public const string Phone = "\ue908";
        public const string Photometry = "\ue909";
        public const string Plus = "\ue90a";
        public const string RA = "\ue90b";
        public const string Share = "\ue90c";
        public const string User = "\ue90d";
        /// <summary>
        /// Most constants form one consecutive run of code points; this one lies outside that run.
        /// </summary>
        public const string Battery75 = "\uf241";
    }
}
