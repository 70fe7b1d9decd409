/*
 * Asks to confirm that an assessment is deleted.
 */
using System;
using System.Windows.Forms;

namespace GALBETEC
{
	/// <summary>
	/// Summary description for DeleteAssessmentForm.
	/// </summary>
	public class DeleteAssessmentForm : NameForm
	{
		public DeleteAssessmentForm(string assessmentName) : base("deleteassessment", "deleteassessmentconfirm", null)
		{
			labelPrompt.Text = String.Format(labelPrompt.Text, assessmentName);
			textBoxName.Visible = false;
		}

		public override string CheckName(string name)
		{
			return null;
		}
	}
}
