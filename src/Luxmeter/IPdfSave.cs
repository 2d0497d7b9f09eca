using PdfSharpCore.Pdf;

namespace Luxmeter
{
    public interface IPdfSave
    {
        /// <summary>
        /// Writes the document to the path fileName, replacing any file there.
        /// </summary>
        void Save(PdfDocument doc, string fileName);
    }
}
