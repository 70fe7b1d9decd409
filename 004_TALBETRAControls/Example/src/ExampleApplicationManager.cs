/*
 * The example's application manager: the library's way for a caller to give its own definition
 * file and currency table, both read from the Resources folder. Of the commands the controls send
 * it performs the report control's two, SaveReport and UploadReport, by raising CommandPerformed;
 * every other command is left to the base class, which performs none.
 */
using System;
using System.IO;

namespace TALBETRA.Controls.Example
{
	/// <summary>
	/// Application manager of the library example.
	/// </summary>
	public class ExampleApplicationManager : ApplicationManager
	{
		private const string APPLICATION_DEFINITION_FILE = "example.xml";
		private const string EXCHANGE_RATE_FILE = "example-rates.xml";

		private const string COMMAND_SAVE_REPORT = "SaveReport";
		private const string COMMAND_UPLOAD_REPORT = "UploadReport";

		/// <summary>
		/// Raised for each command this manager performs.
		/// </summary>
		public event PerformCommandEventHandler CommandPerformed;

		#region ApplicationManager members

		public override bool PerformCommand(string commandIdentifier, params object[] arguments)
		{
			switch (commandIdentifier)
			{
				case COMMAND_SAVE_REPORT:
				case COMMAND_UPLOAD_REPORT:
					if (CommandPerformed != null)
					{
						CommandPerformed(this, new PerformCommandEventArgs(commandIdentifier));
					}
					return true;
			}
			return base.PerformCommand(commandIdentifier, arguments);
		}

		protected override string ApplicationDefinitionFile
		{
			get { return Path.Combine(GlobalContext.ResourcesDirectory, APPLICATION_DEFINITION_FILE); }
		}

		protected override string ExchangeRateFile
		{
			get { return Path.Combine(GlobalContext.ResourcesDirectory, EXCHANGE_RATE_FILE); }
		}
		#endregion
	}
}
