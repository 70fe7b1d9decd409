/*
 * A stand-in for the Internet Explorer browser control: the command and option values passed
 * to AxWebBrowser.ExecWB. Only the values the program uses are listed.
 */
using System;

namespace SHDocVw
{
	/// <summary>
	/// Commands for ExecWB.
	/// </summary>
	public enum OLECMDID
	{
		OLECMDID_PRINT = 6,
	}

	/// <summary>
	/// How ExecWB runs a command.
	/// </summary>
	public enum OLECMDEXECOPT
	{
		OLECMDEXECOPT_PROMPTUSER = 1,
	}
}
