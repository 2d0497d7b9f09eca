using PdfSharpCore.Pdf;

namespace Luxmeter
{
    public interface IPdfSave
    {
        /// <summary>
        /// The platform side decides where the file named fileName is written.
        /// </summary>
        void Save(PdfDocument doc, string fileName);
    }
}
