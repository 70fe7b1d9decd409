/*
 * A stand-in for the Internet Explorer browser control: the HTML document interfaces that
 * AxWebBrowser.Document answers to. The document gives its title only.
 */
using System;

namespace mshtml
{
	/// <summary>
	/// An HTML document.
	/// </summary>
	public interface IHTMLDocument
	{
	}

	/// <summary>
	/// An HTML document with its title.
	/// </summary>
	public interface IHTMLDocument2 : IHTMLDocument
	{
		/// <summary>
		/// Text of the document's title element; empty when it has none.
		/// </summary>
		string title { get; }
	}
}
