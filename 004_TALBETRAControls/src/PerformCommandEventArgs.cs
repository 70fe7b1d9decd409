using System;

namespace TALBETRA.Controls
{
	/// <summary>
	/// An EventArgs class with information about the command to be performed.
	/// </summary>
	public class PerformCommandEventArgs : EventArgs
	{
		private string commandIdentifier;

		public PerformCommandEventArgs(string commandIdentifier)
		{
			this.commandIdentifier = commandIdentifier;
		}

		public string CommandIdentifier
		{
			get
			{
				return this.commandIdentifier;
			}
		}
	}
}
