/*
 * Layout arithmetic: CenterMinZero gives the offset that centres an item of the given size in a
 * container, never less than zero, so an item larger than its container starts at its edge.
 */
using System;

namespace TALBETRA.Utility
{
	/// <summary>
	/// Summary description for LayoutUtility.
	/// </summary>
	public class LayoutUtility
	{
		private LayoutUtility()
		{
		}

		public static int CenterMinZero(int size, int containerSize)
		{
			return Math.Max(0, (containerSize - size) / 2);
		}
	}
}
