/*
 * Modal notice showing a fixed picture and an OK button that both accepts and cancels the dialog.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for UnderConstructionForm.
	/// </summary>
	public class UnderConstructionForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonOK;

		// implementation
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.PictureBox pictureBox;

		public static void DoModal()
		{
			UnderConstructionForm form = new UnderConstructionForm();
			// Owned by the application's console form, so the dialog centres on it and blocks it
			// until closed.
			form.ShowDialog(GlobalContext.ApplicationManager.ConsoleForm);
			form.Dispose();
		}

		private UnderConstructionForm()
		{
			using (new LayoutSuspender(this, true))
			{
				InitializeComponent();
				// Uses the application's icon, set after InitializeComponent so the designer's
				// value does not replace it.
				this.Icon				= GlobalContext.ApplicationManager.Icon;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(UnderConstructionForm));
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.pictureBox.BackColor = System.Drawing.Color.White;
			this.pictureBox.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox.Image")));
			this.pictureBox.Location = new System.Drawing.Point(0, 8);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(380, 264);
			this.pictureBox.TabIndex = 0;
			this.pictureBox.TabStop = false;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonOK.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonOK.Location = new System.Drawing.Point(296, 284);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.BackColor = System.Drawing.Color.White;
			this.CancelButton = this.buttonOK;
			this.ClientSize = new System.Drawing.Size(382, 316);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.pictureBox);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UnderConstructionForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Under Construction";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
