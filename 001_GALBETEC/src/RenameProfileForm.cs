/*
 * Asks for the new name of a profile, starting from its present name, which is taken like any other.
 */
using System;
using System.Windows.Forms;

namespace GALBETEC
{
	/// <summary>
	/// Summary description for RenameProfileForm.
	/// </summary>
	public class RenameProfileForm : NameForm
	{
		public RenameProfileForm(string profileName) : base("renameprofile", "name", profileName)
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
