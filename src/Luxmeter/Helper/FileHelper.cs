/*
 * Reads an embedded resource of the executing assembly by its manifest name and returns its whole
 * content as text.
 */
using System.IO;
using System.Reflection;

namespace Luxmeter.Helper
{
	public static class FileHelper
	{
		public static string GetResource(string path)
		{
			string content;
			using (StreamReader reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(path)))
			{
				content = reader.ReadToEnd();
			}
			return content;
		}
	}
}
