/*
 * Asks to confirm that a profile and its assessments are deleted.
 */
using System;
using System.Windows.Forms;

namespace GALBETEC
{
	/// <summary>
	/// Summary description for DeleteProfileForm.
	/// </summary>
	public class DeleteProfileForm : NameForm
	{
		public DeleteProfileForm(string profileName) : base("deleteprofile", "deleteprofileconfirm", null)
		{
			labelPrompt.Text = String.Format(labelPrompt.Text, profileName);
			textBoxName.Visible = false;
		}

		public override string CheckName(string name)
		{
			return null;
		}
	}
}
