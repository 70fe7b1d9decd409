/*
 * Saves the report the browser shows, read from its URL, to a file. SaveMHT writes a web archive:
 * a multipart/related MIME message holding the HTML and, as base64 parts, each file the page
 * references through src or href. SavePDF lays the page out with HtmlRenderer.PdfSharp, loading
 * style sheets and images relative to the page; its fonts come from the DejaVu TrueType files.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

using PdfSharp;
using PdfSharp.Fonts;
using TheArtOfDev.HtmlRenderer.Core.Entities;
using TheArtOfDev.HtmlRenderer.PdfSharp;

namespace GALBETEC
{
	/// <summary>
	/// Summary description for ReportSave.
	/// </summary>
	public class ReportSave
	{
		const string BOUNDARY = "----=_NextPart_GALBETEC_Report";
		const string FONTS_DIRECTORY = "/usr/share/fonts/truetype/dejavu";

		static readonly Regex referenceRegex = new Regex("(?:src|href)\\s*=\\s*[\"']([^\"'#]+)[\"']", RegexOptions.IgnoreCase);

		private ReportSave()
		{
		}

		public static void SaveMHT(string url, string outputFile)
		{
			string htmlFile = new Uri(url).LocalPath;
			string html = File.ReadAllText(htmlFile);

			StringBuilder mht = new StringBuilder();
			mht.Append("MIME-Version: 1.0\r\n");
			mht.Append("Content-Type: multipart/related; boundary=\"" + BOUNDARY + "\"; type=\"text/html\"\r\n\r\n");

			AppendPart(mht, "text/html; charset=\"utf-8\"", "http://report/" + Path.GetFileName(htmlFile), Encoding.UTF8.GetBytes(html));

			ArrayList references = new ArrayList();
			foreach (Match match in referenceRegex.Matches(html))
			{
				string reference = match.Groups[1].Value;
				string file = ReferencedFile(htmlFile, reference);

				// A file referenced again is already in the archive under the same location.
				if (references.Contains(reference))
					continue;
				references.Add(reference);

				if (file != null && File.Exists(file))
					AppendPart(mht, ContentType(file), "http://report/" + reference.Replace('\\', '/'), File.ReadAllBytes(file));
			}

			mht.Append("--" + BOUNDARY + "--\r\n");
			File.WriteAllText(outputFile, mht.ToString(), Encoding.ASCII);
		}

		public static void SavePDF(string url, string outputFile)
		{
			string htmlFile = new Uri(url).LocalPath;
			string html = File.ReadAllText(htmlFile);

			if (GlobalFontSettings.FontResolver == null)
				GlobalFontSettings.FontResolver = new DejaVuFontResolver();

			PdfSharp.Pdf.PdfDocument document = PdfGenerator.GeneratePdf(html, PageSize.A4, 20, null,
				delegate(object sender, HtmlStylesheetLoadEventArgs e)
				{
					string file = ReferencedFile(htmlFile, e.Src);
					if (file != null && File.Exists(file))
						e.SetStyleSheet = File.ReadAllText(file);
				},
				delegate(object sender, HtmlImageLoadEventArgs e)
				{
					string file = ReferencedFile(htmlFile, e.Src);
					if (file != null && File.Exists(file))
					{
						// PDFsharp embeds no palette images, so each image goes in as a full-colour PNG.
						MemoryStream png = new MemoryStream();
						using (System.Drawing.Image image = System.Drawing.Image.FromFile(file))
						using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(image))
							bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
						e.Callback(PdfSharp.Drawing.XImage.FromStream(png));
					}
				});
			document.Save(outputFile);
		}

		private static void AppendPart(StringBuilder mht, string contentType, string location, byte[] data)
		{
			mht.Append("--" + BOUNDARY + "\r\n");
			mht.Append("Content-Type: " + contentType + "\r\n");
			mht.Append("Content-Transfer-Encoding: base64\r\n");
			mht.Append("Content-Location: " + location + "\r\n\r\n");
			mht.Append(Convert.ToBase64String(data, Base64FormattingOptions.InsertLineBreaks));
			mht.Append("\r\n\r\n");
		}

		/// <summary>
		/// The local file a page reference names, taken relative to the page; null for a
		/// reference to another site.
		/// </summary>
		private static string ReferencedFile(string htmlFile, string reference)
		{
			if (reference.IndexOf("://") > 0 && !reference.StartsWith("file:"))
				return null;

			if (reference.StartsWith("file:"))
				return new Uri(reference).LocalPath;

			return Path.Combine(Path.GetDirectoryName(htmlFile), reference.Replace('\\', Path.DirectorySeparatorChar));
		}

		private static string ContentType(string file)
		{
			switch (Path.GetExtension(file).ToLower())
			{
				case ".gif": return "image/gif";
				case ".png": return "image/png";
				case ".jpg": return "image/jpeg";
				case ".css": return "text/css";
				default: return "application/octet-stream";
			}
		}

		/// <summary>
		/// Gives PDFsharp the DejaVu faces for every family the report names.
		/// </summary>
		private class DejaVuFontResolver : IFontResolver
		{
			public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
			{
				string face = "DejaVuSans";
				if (isBold)
					face += "-Bold";
				return new FontResolverInfo(face);
			}

			public byte[] GetFont(string faceName)
			{
				return File.ReadAllBytes(Path.Combine(FONTS_DIRECTORY, faceName + ".ttf"));
			}
		}
	}
}
