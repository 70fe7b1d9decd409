/*
 * String helpers shared by the controls and the packages. IsEmpty treats null and blank text alike,
 * NormalizeStringWhiteSpace collapses every run of white space (line breaks and tabs of the XML
 * files included) to one space and trims the ends, and NullToEmpty turns null into "".
 */
using System;
using System.Text;

namespace TALBETRA.Utility
{
	/// <summary>
	/// Summary description for StringUtility.
	/// </summary>
	public class StringUtility
	{
		private StringUtility()
		{
		}

		public static bool IsEmpty(string text)
		{
			return text == null || text.Trim().Length == 0;
		}

		public static string NullToEmpty(string text)
		{
			return text == null ? String.Empty : text;
		}

		public static string NormalizeStringWhiteSpace(string text)
		{
			if (text == null)
				return String.Empty;

			StringBuilder stringBuilder = new StringBuilder(text.Length);
			bool whiteSpace = false;

			foreach (char c in text.Trim())
			{
				if (Char.IsWhiteSpace(c))
				{
					whiteSpace = true;
					continue;
				}

				if (whiteSpace)
					stringBuilder.Append(' ');

				whiteSpace = false;
				stringBuilder.Append(c);
			}

			return stringBuilder.ToString();
		}
	}
}
