/*
 * Asks for the name of a new profile; the name must be free in the profiles folder.
 */
using System;
using System.Windows.Forms;

namespace GALBETEC
{
	/// <summary>
	/// Summary description for NewProfileForm.
	/// </summary>
	public class NewProfileForm : NameForm
	{
		public NewProfileForm() : base("newprofile", "name", null)
		{
		}

		public string NewProfileName
		{
			get { return EnteredName; }
		}

		protected override bool NameTaken(string name)
		{
			return ProfileNameTaken(name);
		}
	}
}
