/*
 * A stand-in for the Internet Explorer browser control. It opens local pages (a file path or a
 * file:// address) and about:blank, shows the page's text without its tags in a read-only text
 * view that fills the control, scrolls it to the anchor named by a #name ending the address,
 * offers the page title through Document and raises
 * DocumentComplete once the page is in place. The print command prints that text on the
 * default printer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace AxSHDocVw
{
	public delegate void DWebBrowserEvents2_DocumentCompleteEventHandler(object sender, DWebBrowserEvents2_DocumentCompleteEvent e);

	/// <summary>
	/// Data of the DocumentComplete event.
	/// </summary>
	public class DWebBrowserEvents2_DocumentCompleteEvent
	{
	}

	/// <summary>
	/// Shows local HTML pages as plain text.
	/// </summary>
	public class AxWebBrowser : Control, ISupportInitialize
	{
		private TextBox					textBox;
		private HtmlDocument			document;
		private string					locationURL;
		/// <summary>
		/// Index of the next text line to print while a print job runs.
		/// </summary>
		private int						printLine;

		public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;

		public AxWebBrowser()
		{
			textBox = new TextBox();
			textBox.Multiline = true;
			textBox.ReadOnly = true;
			textBox.WordWrap = true;
			textBox.ScrollBars = ScrollBars.Vertical;
			textBox.BorderStyle = BorderStyle.None;
			textBox.BackColor = Color.White;
			Controls.Add(textBox);
		}

		/// <summary>
		/// Address of the page shown; a file path is given as a file:// address.
		/// </summary>
		public string LocationURL { get { return locationURL; } }

		/// <summary>
		/// The page shown, as an mshtml.IHTMLDocument2; null before the first navigation.
		/// </summary>
		public object Document { get { return document; } }

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			// Sized by hand rather than docked: a docked multi-line TextBox under Mono shrinks to
			// one line when its window is created.
			textBox.Bounds = ClientRectangle;
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		/// <summary>
		/// Opens URL, a file path, a file:// address or about:blank, and raises DocumentComplete.
		/// A #name at its end scrolls the page to that anchor. The other arguments are not used. A
		/// page that cannot be read shows the reason instead.
		/// </summary>
		public void Navigate2(ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
		{
			string url = Convert.ToString(URL);
			string html = "";
			int hash = url.IndexOf('#');
			string anchor = hash < 0 ? null : url.Substring(hash + 1);
			url = hash < 0 ? url : url.Substring(0, hash);
			Uri uri;
			if (! Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				uri = new Uri(Path.GetFullPath(url));
			}
			locationURL = uri.IsFile ? uri.AbsoluteUri : url;
			try
			{
				if (uri.IsFile)
				{
					html = File.ReadAllText(uri.LocalPath);
				}
				else if (uri.Scheme != "about")
				{
					throw new NotSupportedException("Only local pages can be shown: " + url);
				}
			}
			catch (Exception e)
			{
				html = WebUtility.HtmlEncode(e.Message);
			}

			Match title = Regex.Match(html, @"<title\b[^>]*>(.*?)</title\s*>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
			document = new HtmlDocument(title.Success ? Regex.Replace(WebUtility.HtmlDecode(title.Groups[1].Value), @"\s+", " ").Trim() : "");
			textBox.Text = HtmlToText(html);
			if (anchor != null)
			{
				ScrollToAnchor(html, anchor);
			}

			if (DocumentComplete != null)
				DocumentComplete(this, new DWebBrowserEvents2_DocumentCompleteEvent());
		}

		/// <summary>
		/// OLECMDID_PRINT prints the page's text on the default printer. The in and out arguments
		/// are not used.
		/// </summary>
		public void ExecWB(SHDocVw.OLECMDID cmdID, SHDocVw.OLECMDEXECOPT cmdexecopt, ref object pvaIn, ref object pvaOut)
		{
			if (cmdID != SHDocVw.OLECMDID.OLECMDID_PRINT)
				return;

			using (PrintDocument printDocument = new PrintDocument())
			{
				printDocument.DocumentName = document != null ? document.title : "";
				printDocument.PrintPage += new PrintPageEventHandler(printDocument_PrintPage);
				printLine = 0;
				printDocument.Print();
			}
		}

		/// <summary>
		/// Prints the text lines that fit between the page margins, wrapping long lines.
		/// </summary>
		private void printDocument_PrintPage(object sender, PrintPageEventArgs e)
		{
			string[]				lines			= textBox.Lines;
			// Mono's printer graphics lay text out in points whatever the page unit, so the page is
			// drawn in points; the margins come in hundredths of an inch.
			e.Graphics.PageUnit = GraphicsUnit.Point;
			Rectangle				bounds			= Rectangle.Round(new RectangleF(e.MarginBounds.X * 0.72f, e.MarginBounds.Y * 0.72f, e.MarginBounds.Width * 0.72f, e.MarginBounds.Height * 0.72f));
			float					y				= bounds.Top;

			while (printLine < lines.Length)
			{
				SizeF				size			= e.Graphics.MeasureString(lines[printLine], textBox.Font, bounds.Width);
				float				height			= Math.Max(size.Height, textBox.Font.GetHeight(e.Graphics));
				if (y + height > bounds.Bottom && y > bounds.Top)
				{
					e.HasMorePages = true;
					return;
				}
				// Not clipped to its box: a printer's Graphics under Mono draws no string clipped to
				// a box after the first on a page, and each line is measured to fit its box anyway.
				using (StringFormat format = new StringFormat(StringFormatFlags.NoClip))
				{
					e.Graphics.DrawString(lines[printLine], textBox.Font, Brushes.Black, new RectangleF(bounds.Left, y, bounds.Width, height), format);
				}
				y += height;
				printLine++;
			}
			e.HasMorePages = false;
		}

		/// <summary>
		/// Scrolls the text so that the text of the element named or identified by anchor starts
		/// the view: to the end first, then back to it. An unknown anchor leaves the top in view.
		/// </summary>
		private void ScrollToAnchor(string html, string anchor)
		{
			Match match = Regex.Match(html, @"<[a-z][^>]*\b(name|id)\s*=\s*[""']?" + Regex.Escape(anchor) + @"[""'\s/>]", RegexOptions.IgnoreCase);
			if (! match.Success)
				return;

			string text = textBox.Text;
			int position = HtmlToText(html.Substring(0, match.Index)).Length;
			while (position < text.Length && char.IsWhiteSpace(text[position]))
				position++;
			textBox.Select(text.Length, 0);
			textBox.ScrollToCaret();
			textBox.Select(position, 0);
			textBox.ScrollToCaret();
		}

		/// <summary>
		/// The text a reader sees: head, title, scripts, styles and comments are dropped, block ends and
		/// line breaks start a new line, table cells are separated by tabs, and other tags go.
		/// </summary>
		private static string HtmlToText(string html)
		{
			string text = Regex.Replace(html, @"<(head|title|script|style)\b.*?</\1\s*>|<!--.*?-->", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"\s+", " ");
			text = Regex.Replace(text, @"<(br|hr|/?p|/div|/h\d|/li|/dt|/dd|/tr|/table)\b[^>]*>", "\r\n", RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"</t[dh]\s*>", "\t", RegexOptions.IgnoreCase);
			text = WebUtility.HtmlDecode(Regex.Replace(text, @"<[^>]*>", ""));
			text = Regex.Replace(text, @"[ \t]*\r\n[ \t]*", "\r\n");
			return Regex.Replace(text, @"(\r\n){3,}", "\r\n\r\n").Trim();
		}

		/// <summary>
		/// The page shown; only its title is kept.
		/// </summary>
		private class HtmlDocument : mshtml.IHTMLDocument2
		{
			private string _title;

			public HtmlDocument(string title)
			{
				_title = title;
			}

			public string title { get { return _title; } }
		}
	}
}
