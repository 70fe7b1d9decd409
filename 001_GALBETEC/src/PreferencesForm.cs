/*
 * Edits what the application manager keeps for the user and nothing else sets: the promo
 * (partner) code, stored as PartnerID, and whether updates are checked for at the first
 * activation. OK writes both back; Cancel leaves them as they were.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using TALBETRA.Controls;
using TALBETRA.Utility;

namespace GALBETEC
{
	/// <summary>
	/// Summary description for PreferencesForm.
	/// </summary>
	public class PreferencesForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The constructor fills the controls from the application manager while layout is
		/// suspended, and only the OK handler writes anything back before it closes the dialog with
		/// OK. Cancel closes through the button's DialogResult and runs no handler of its own.
		/// </summary>
		private Label labelPromoCode;
		private TextBox textBoxPromoCode;
		private CheckBox checkBoxAutoCheckForUpdates;
		private Button buttonOK;
		private Button buttonCancel;

		public PreferencesForm()
		{
			using (LayoutSuspender layoutSuspender = new LayoutSuspender(this, false))
			{
				InitializeComponent();

				this.Text = GetInternationalString("preferences");
				labelPromoCode.Text = GetInternationalString("promocode");
				checkBoxAutoCheckForUpdates.Text = GetInternationalString("autocheckforupdates");
				buttonOK.Text = GetInternationalString("buttonok");
				buttonCancel.Text = GetInternationalString("buttoncancel");

				// A PartnerID of null shows as an empty text box.
				textBoxPromoCode.Text = StringUtility.NullToEmpty(GlobalContext.ApplicationManager.PartnerID);
				checkBoxAutoCheckForUpdates.Checked = GlobalContext.ApplicationManager.AutoCheckForUpdates;
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.labelPromoCode = new System.Windows.Forms.Label();
			this.textBoxPromoCode = new System.Windows.Forms.TextBox();
			this.checkBoxAutoCheckForUpdates = new System.Windows.Forms.CheckBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelPromoCode
			// 
			this.labelPromoCode.Location = new System.Drawing.Point(12, 15);
			this.labelPromoCode.Name = "labelPromoCode";
			this.labelPromoCode.Size = new System.Drawing.Size(140, 20);
			// 
			// textBoxPromoCode
			// 
			this.textBoxPromoCode.Location = new System.Drawing.Point(156, 12);
			this.textBoxPromoCode.Name = "textBoxPromoCode";
			this.textBoxPromoCode.Size = new System.Drawing.Size(192, 20);
			this.textBoxPromoCode.TabIndex = 0;
			// 
			// checkBoxAutoCheckForUpdates
			// 
			this.checkBoxAutoCheckForUpdates.Location = new System.Drawing.Point(12, 44);
			this.checkBoxAutoCheckForUpdates.Name = "checkBoxAutoCheckForUpdates";
			this.checkBoxAutoCheckForUpdates.Size = new System.Drawing.Size(336, 24);
			this.checkBoxAutoCheckForUpdates.TabIndex = 1;
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(192, 84);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 24);
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(273, 84);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 24);
			this.buttonCancel.TabIndex = 3;
			// 
			// PreferencesForm
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(360, 120);
			this.Controls.Add(this.labelPromoCode);
			this.Controls.Add(this.textBoxPromoCode);
			this.Controls.Add(this.checkBoxAutoCheckForUpdates);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PreferencesForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
		#endregion

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// The code is stored trimmed, so "  AB12 " is saved as "AB12", and a field of only
			// spaces is saved as an empty string rather than null.
			GlobalContext.ApplicationManager.PartnerID = textBoxPromoCode.Text.Trim();
			GlobalContext.ApplicationManager.AutoCheckForUpdates = checkBoxAutoCheckForUpdates.Checked;
			// Setting DialogResult closes the modal dialog only after both values are written.
			this.DialogResult = DialogResult.OK;
		}

		private InternationalString GetInternationalString(string id)
		{
			return GlobalContext.ApplicationManager.GetInternationalString(id);
		}
	}
}
