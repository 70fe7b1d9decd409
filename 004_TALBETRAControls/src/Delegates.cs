/*
 * Declares delegate types for result changes, link clicks, commands, report generation and
 * report-control creation. It also declares ITableLookup, whose lookups take a lookup value, a
 * table string and a row or column index and return text or numbers. The layout choices for
 * question input controls are declared here too.
 */
using System.Windows.Forms;

namespace TALBETRA.Controls
{
	public delegate void ResultChangedEventHandler(object sender, ResultChangedEventArgs e);

	/// <summary>
	/// Each lookup comes as a string and a double version, plus an overload with an extra int
	/// parameter whose use is left to implementations.
	/// </summary>
	public interface ITableLookup
	{
		int HNumRows(string tableArray);
        
		string HLookupString(string lookupValue, string tableArray, int rowIndexNum);
		string HLookupString(string lookupValue, string tableArray, int rowIndexNum, int dummy);

		double HLookupDouble(string lookupValue, string tableArray, int rowIndexNum);
		double HLookupDouble(string lookupValue, string tableArray, int rowIndexNum, int dummy);

		int VNumCols(string tableArray);

		int LookupColumnIndex(string lookupValue, string tableArray);

		string VLookupString(string lookupValue, string tableArray, int colIndexNum);
		string VLookupString(string lookupValue, string tableArray, int colIndexNum, int dummy);

		double VLookupDouble(string lookupValue, string tableArray, int colIndexNum);
		double VLookupDouble(string lookupValue, string tableArray, int colIndexNum, int dummy);
	}


	public enum QuestionInputControlLayout
	{
		Right,
		Left,
		Under
	}	
	
	/// <summary>
	/// Because this type lives in the current namespace, code in TALBETRA.Controls resolves
	/// LinkClickedEventHandler to this declaration rather than to the System.Windows.Forms type of
	/// the same name.
	/// </summary>
	public delegate void LinkClickedEventHandler(object sender, LinkClickedEventArgs e);

	public delegate void PerformCommandEventHandler(object sender, PerformCommandEventArgs e);

	/// <summary>
	/// Unlike the void handlers, this delegate returns a string and ReportControlCreationDelegate
	/// returns a ReportControl.
	/// </summary>
	public delegate string ReportGeneratorDelegate(object source, ReportGenerateEventArgs e);

	public delegate ReportControl ReportControlCreationDelegate(object source, ReportControlCreationEventArgs e);

}
