// Stand-in for PdfSharp.Xamarin.Forms (not served here), a renderer of Xamarin.Forms views into PdfSharpCore
// documents: it writes what a view shows as text lines (labels, entries, date pickers, in tree order, visible ones)
// on one page, with a WinAnsi font and uncompressed page content so the words can be found in the saved file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PdfSharpCore;
using PdfSharpCore.Drawing;
using PdfSharpCore.Fonts;
using PdfSharpCore.Pdf;
using Xamarin.Forms;

namespace PdfSharp.Xamarin.Forms
{
    public static class PDFManager
    {
        private const double FontSize = 11;
        private const double LineSpacing = 1.4;
        private const double MinimumFontSize = 4;

        /// <summary>
        /// Renders the view on one page of the given size and orientation. margin is the space (points) between the
        /// page edge and the view, whose own Padding comes inside it; with resizeToFit the text is made smaller until
        /// it all fits the page, otherwise lines that do not fit are cut off.
        /// </summary>
        public static PdfDocument GeneratePDFFromView(View view, PageOrientation orientation = PageOrientation.Portrait,
            PageSize pageSize = PageSize.A4, bool resizeToFit = true, int? margin = null)
        {
            if (view == null)
            {
                throw new ArgumentNullException(nameof(view));
            }
            DejaVuFontResolver.Install();

            var lines = new List<(string Text, bool Bold)>();
            Collect(view, lines);

            var document = new PdfDocument();
            document.Options.CompressContentStreams = false;
            var page = document.AddPage();
            page.Size = pageSize;
            page.Orientation = orientation;

            var padding = view is Layout layout ? layout.Padding : default(Thickness);
            var left = (margin ?? 0) + padding.Left;
            var top = (margin ?? 0) + padding.Top;
            var width = page.Width.Point - left - (margin ?? 0) - padding.Right;
            var height = page.Height.Point - top - (margin ?? 0) - padding.Bottom;

            using (var graphics = XGraphics.FromPdfPage(page))
            {
                var size = FontSize;
                if (resizeToFit)
                {
                    while (size > MinimumFontSize && !Fits(graphics, lines, size, width, height))
                    {
                        size -= 0.5;
                    }
                }
                var regular = Font(size, false);
                var bold = Font(size, true);
                var y = top;
                foreach (var (text, isBold) in lines)
                {
                    if (y + size * LineSpacing > top + height + 0.01)
                    {
                        break;
                    }
                    graphics.DrawString(text, isBold ? bold : regular, XBrushes.Black, left, y, XStringFormats.TopLeft);
                    y += size * LineSpacing;
                }
            }
            return document;
        }

        private static bool Fits(XGraphics graphics, List<(string Text, bool Bold)> lines, double size, double width, double height)
        {
            var regular = Font(size, false);
            var bold = Font(size, true);
            return lines.Count * size * LineSpacing <= height
                && lines.All(l => graphics.MeasureString(l.Text, l.Bold ? bold : regular).Width <= width);
        }

        private static XFont Font(double size, bool bold) =>
            new XFont(DejaVuFontResolver.Family, size, bold ? XFontStyle.Bold : XFontStyle.Regular, new XPdfFontOptions(PdfFontEncoding.WinAnsi));

        /// <summary>Walks the view tree in order, skipping what is not visible, and takes the text each element shows.</summary>
        private static void Collect(Element element, List<(string Text, bool Bold)> lines)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            switch (element)
            {
                case Label label:
                    var text = label.FormattedText != null
                        ? string.Concat(label.FormattedText.Spans.Select(s => Transform(s.Text, s.TextTransform)))
                        : label.Text;
                    Add(lines, Transform(text, label.TextTransform), label.FontAttributes.HasFlag(FontAttributes.Bold));
                    break;
                case Entry entry:
                    Add(lines, Transform(entry.Text, entry.TextTransform), entry.FontAttributes.HasFlag(FontAttributes.Bold));
                    break;
                case DatePicker datePicker:
                    Add(lines, datePicker.Date.ToString(string.IsNullOrEmpty(datePicker.Format) ? "d" : datePicker.Format, CultureInfo.CurrentCulture),
                        datePicker.FontAttributes.HasFlag(FontAttributes.Bold));
                    break;
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                Collect(child, lines);
            }
        }

        private static void Add(List<(string Text, bool Bold)> lines, string text, bool bold)
        {
            // A line of the page holds one line of text: a multi-line text gives several.
            foreach (var line in (text ?? string.Empty).Replace("\r\n", "\n").Split('\n').Where(l => l.Trim().Length > 0))
            {
                lines.Add((line, bold));
            }
        }

        private static string Transform(string text, TextTransform transform)
        {
            switch (transform)
            {
                case TextTransform.Uppercase:
                    return text?.ToUpper(CultureInfo.CurrentCulture);
                case TextTransform.Lowercase:
                    return text?.ToLower(CultureInfo.CurrentCulture);
                default:
                    return text;
            }
        }
    }
}
