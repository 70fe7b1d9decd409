/*
 * Joins a control's RootPath and a relative path into one XPath. Callers pass the relative part
 * both as "font" and as "/font", so the two are joined with exactly one slash.
 */
using System;

namespace TALBETRA.Utility
{
	/// <summary>
	/// Summary description for XPathUtility.
	/// </summary>
	public class XPathUtility
	{
		private XPathUtility()
		{
		}

		public static string Combine(string rootPath, string relativePath)
		{
			rootPath = StringUtility.NullToEmpty(rootPath).TrimEnd('/');
			relativePath = StringUtility.NullToEmpty(relativePath).TrimStart('/');

			if (relativePath.Length == 0)
				return rootPath;

			return rootPath + "/" + relativePath;
		}
	}
}
