using Android.OS;
using System;
using System.IO;
using Xamarin.Forms;
using PdfSharpCore.Pdf;
using Luxmeter.Droid;

[assembly: Dependency(typeof(PdfSave))]

namespace Luxmeter.Droid
{
    public class PdfSave : IPdfSave
    {
        /// <summary>
        /// This is async void, so callers cannot await the open step or catch its exceptions.
        /// </summary>
        public async void Save(PdfDocument doc, string fileName)
        {
            // FileMode.Create overwrites any existing file at fileName. The document is closed
            // even when the file cannot be opened or written.
            try
            {
                using (var stream = new FileStream(fileName, mode: FileMode.Create, access: FileAccess.Write))
                {
                    doc.Save(stream);
                }
            }
            finally
            {
                doc.Close();
            }

            App.Current.MainPage.DisplayAlert("Success", "Your PDF generated and saved @ " + fileName, "OK");

            // fileName must parse as an absolute Uri, or the Uri constructor throws.
            if (await Xamarin.Essentials.Launcher.CanOpenAsync(new Uri(fileName)))
            {
                await Xamarin.Essentials.Launcher.OpenAsync(new Uri(fileName));
            }
        }
    }
}
