/*
 * Base of the dialogs that ask for a profile or assessment name: a prompt, a text box and OK and
 * Cancel. OK refuses an empty name, a name that is not a valid file name and a name whose file
 * or folder already exists, since the manager then creates or moves files under that name; the
 * subclass says which files a name would take through NameTaken. Subclasses add their own rows
 * under the text box through AddRow.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using TALBETRA.Controls;
using TALBETRA.Utility;

namespace GALBETEC
{
	/// <summary>
	/// Summary description for NameForm.
	/// </summary>
	public class NameForm : System.Windows.Forms.Form
	{
		private const string FILE_EXTENSION = ".zrf";

		protected Label labelPrompt;
		protected TextBox textBoxName;
		protected Button buttonOK;
		protected Button buttonCancel;

		public NameForm()
		{
		}

		protected NameForm(string titleId, string promptId, string name)
		{
			using (LayoutSuspender layoutSuspender = new LayoutSuspender(this, false))
			{
				InitializeComponent();

				this.Text = GetInternationalString(titleId);
				labelPrompt.Text = GetInternationalString(promptId);
				buttonOK.Text = GetInternationalString("buttonok");
				buttonCancel.Text = GetInternationalString("buttoncancel");
				textBoxName.Text = StringUtility.NullToEmpty(name);
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.labelPrompt = new System.Windows.Forms.Label();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelPrompt
			// 
			this.labelPrompt.Location = new System.Drawing.Point(12, 12);
			this.labelPrompt.Name = "labelPrompt";
			this.labelPrompt.Size = new System.Drawing.Size(336, 32);
			// 
			// textBoxName
			// 
			this.textBoxName.Location = new System.Drawing.Point(12, 48);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(336, 20);
			this.textBoxName.TabIndex = 0;
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.buttonOK.Location = new System.Drawing.Point(192, 84);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 24);
			this.buttonOK.TabIndex = 10;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(273, 84);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 24);
			this.buttonCancel.TabIndex = 11;
			// 
			// NameForm
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(360, 120);
			this.Controls.Add(this.labelPrompt);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NameForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Places a control in a new row under the text box; the form grows by the row's height.
		/// </summary>
		protected void AddRow(Control control)
		{
			control.Location = new Point(12, ClientSize.Height - 44);
			control.Width = 336;
			Controls.Add(control);
			ClientSize = new Size(ClientSize.Width, ClientSize.Height + control.Height + 8);
		}

		/// <summary>
		/// The name typed, trimmed.
		/// </summary>
		protected string EnteredName
		{
			get { return textBoxName.Text.Trim(); }
		}

		/// <summary>
		/// True when a file or folder the name would take already exists.
		/// </summary>
		protected virtual bool NameTaken(string name)
		{
			return false;
		}

		/// <summary>
		/// A profile name takes its profile file and its assessments folder.
		/// </summary>
		protected static bool ProfileNameTaken(string name)
		{
			return File.Exists(Path.Combine(GlobalContext.ProfilesDirectory, name + FILE_EXTENSION)) ||
				Directory.Exists(Path.Combine(GlobalContext.AssessmentsDirectory, name));
		}

		/// <summary>
		/// An assessment name takes its file in the profile's assessments folder.
		/// </summary>
		protected static bool AssessmentNameTaken(string profileName, string name)
		{
			return File.Exists(Path.Combine(Path.Combine(GlobalContext.AssessmentsDirectory, profileName), name + FILE_EXTENSION));
		}

		/// <summary>
		/// The id of the string that says why the name is refused, or null when it is accepted.
		/// </summary>
		public virtual string CheckName(string name)
		{
			if (StringUtility.IsEmpty(name))
				return "nameempty";

			if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || name.IndexOfAny(new char[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }) >= 0 || name.EndsWith("."))
				return "nameinvalid";

			if (NameTaken(name))
				return "nameexists";

			return null;
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			string error = CheckName(EnteredName);

			if (error != null)
			{
				MessageBox.Show(this, GetInternationalString(error), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				textBoxName.Focus();
				return;
			}

			this.DialogResult = DialogResult.OK;
		}

		protected InternationalString GetInternationalString(string id)
		{
			return GlobalContext.ApplicationManager.GetInternationalString(id);
		}
	}
}
