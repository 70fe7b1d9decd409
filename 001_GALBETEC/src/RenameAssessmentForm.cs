/*
 * Asks for the new name of an assessment of the profile, starting from its present name.
 */
using System;
using System.Windows.Forms;

namespace GALBETEC
{
	/// <summary>
	/// Summary description for RenameAssessmentForm.
	/// </summary>
	public class RenameAssessmentForm : NameForm
	{
		private string profileName;

		public RenameAssessmentForm(string profileName, string assessmentName) : base("renameassessment", "name", assessmentName)
		{
			this.profileName = profileName;
		}

		public string NewAssessmentName
		{
			get { return EnteredName; }
		}

		protected override bool NameTaken(string name)
		{
			return AssessmentNameTaken(profileName, name);
		}
	}
}
