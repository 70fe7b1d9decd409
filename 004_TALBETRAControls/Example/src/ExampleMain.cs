/*
 * Entry point of the library example: it makes the example's application manager the shared one,
 * as every control expects, and runs the example's window.
 */
using System;
using System.Windows.Forms;

namespace TALBETRA.Controls.Example
{
	/// <summary>
	/// Example entry point.
	/// </summary>
	public sealed class ExampleMain
	{
		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();

			GlobalContext.ApplicationManager = new ExampleApplicationManager();
			Application.Run(new ExampleForm());
		}
	}
}
