/*
 * Asks for the name of the copy of an assessment of the profile.
 */
using System;
using System.Windows.Forms;

namespace GALBETEC
{
	/// <summary>
	/// Summary description for CopyAssessmentForm.
	/// </summary>
	public class CopyAssessmentForm : NameForm
	{
		private string profileName;

		public CopyAssessmentForm(string profileName) : base("copyassessment", "name", null)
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
