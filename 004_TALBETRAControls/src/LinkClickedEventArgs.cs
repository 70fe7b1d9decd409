/*
 * Event data carrying the identifier of a clicked link, fixed at construction and read through
 * LinkId.
 */
using System;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for LinkClickedEventArgs.
	/// </summary>
	public class LinkClickedEventArgs: EventArgs
	{
		string linkId;

		public LinkClickedEventArgs(string linkId)
		{
			this.linkId = linkId;
		}

		public string LinkId
		{
			get
			{
				return linkId;
			}
		}
	}
}
