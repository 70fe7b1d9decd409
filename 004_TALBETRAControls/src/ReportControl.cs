/*
 * Survey item control that carries a report item. The parameterless constructor leaves
 * surveyItemReport null, and the other constructor stores the given report in a protected field
 * that derived controls can read.
 */
using TALBETRA.Utility;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Xsl;
using System.Xml.XPath;

namespace TALBETRA.Controls
{
	public class ReportControl : SurveyItemControl
	{
		#region Member variables

		protected SurveyItemReport surveyItemReport;

		#endregion

		#region Construction

		public ReportControl()
		{
		}

		public ReportControl(SurveyItemReport surveyItemReport)
		{
			this.surveyItemReport = surveyItemReport;
		}

		#endregion Construction

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		}
		#endregion
	}
}
