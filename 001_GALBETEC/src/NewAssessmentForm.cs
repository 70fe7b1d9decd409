/*
 * Asks for the name of a new assessment of the profile and the package it is made from.
 */
using System;
using System.Windows.Forms;

namespace GALBETEC
{
	/// <summary>
	/// Summary description for NewAssessmentForm.
	/// </summary>
	public class NewAssessmentForm : NameForm
	{
		private string profileName;
		private ComboBox comboBoxPackage;

		public NewAssessmentForm(string profileName, Package[] packages) : base("newassessment", "name", null)
		{
			this.profileName = profileName;

			Label labelPackage = new Label();
			labelPackage.Text = GetInternationalString("assessmentpackage");
			AddRow(labelPackage);

			comboBoxPackage = new ComboBox();
			comboBoxPackage.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBoxPackage.Items.AddRange(packages);
			if (packages.Length > 0)
				comboBoxPackage.SelectedIndex = 0;
			AddRow(comboBoxPackage);
		}

		public string NewAssessmentName
		{
			get { return EnteredName; }
		}

		public Package Package
		{
			get { return (Package)comboBoxPackage.SelectedItem; }
		}

		public override string CheckName(string name)
		{
			if (Package == null)
				return "nopackage";

			return base.CheckName(name);
		}

		protected override bool NameTaken(string name)
		{
			return AssessmentNameTaken(profileName, name);
		}
	}
}
