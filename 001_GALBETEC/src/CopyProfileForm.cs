/*
 * Asks for the name of the copy of a profile and whether its assessments are copied too.
 */
using System;
using System.Windows.Forms;

namespace GALBETEC
{
	/// <summary>
	/// Summary description for CopyProfileForm.
	/// </summary>
	public class CopyProfileForm : NameForm
	{
		private CheckBox checkBoxCopyAssessments;

		public CopyProfileForm() : base("copyprofile", "name", null)
		{
			checkBoxCopyAssessments = new CheckBox();
			checkBoxCopyAssessments.Text = GetInternationalString("copyassessmentstoo");
			checkBoxCopyAssessments.Checked = true;
			AddRow(checkBoxCopyAssessments);
		}

		public string NewProfileName
		{
			get { return EnteredName; }
		}

		public bool CopyAssessments
		{
			get { return checkBoxCopyAssessments.Checked; }
		}

		protected override bool NameTaken(string name)
		{
			return ProfileNameTaken(name);
		}
	}
}
