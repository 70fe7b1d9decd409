/*
 * Modal dialog that shows a validation message with a localised title and button text. The static
 * Show builds the form, shows it modally over the given parent and disposes it afterwards. A
 * warning gets a warning title and an OK button; an error gets an error title and a Retry button.
 * Strings are looked up by id in the application definition.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for ValidationErrorForm.
	/// </summary>
	public class ValidationErrorForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelError;
		private System.Windows.Forms.Button buttonOK;

		// implementation
		private System.ComponentModel.Container components = null;

		public static void Show(Form parent, string errorText, bool warning)
		{
			// The using block disposes the form once ShowDialog returns, since a form shown
			// modally is not disposed when it closes.
			using (ValidationErrorForm form = new ValidationErrorForm(errorText, warning))
				form.ShowDialog(parent);
		}

		public ValidationErrorForm()
		{
			using (new LayoutSuspender(this, false))
			{
				InitializeComponent();
			}
		}

		/// <summary>
		/// Runs the parameterless constructor first so the label and button exist before their
		/// texts are set.
		/// </summary>
		public ValidationErrorForm(string errorText, bool warning) : this()
		{
			using (new LayoutSuspender(this, false))
			{
				Text					= warning ? GetInternationalString("validationwarning") : GetInternationalString("validationerror");
				labelError.Text			= errorText;
				buttonOK.Text			= warning ? GetInternationalString("buttonok") : GetInternationalString("buttonretry");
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ValidationErrorForm));
			this.labelError = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.labelError.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelError.Location = new System.Drawing.Point(10, 10);
			this.labelError.Name = "labelError";
			this.labelError.Size = new System.Drawing.Size(405, 53);
			this.labelError.TabIndex = 0;
			this.buttonOK.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonOK.Location = new System.Drawing.Point(157, 78);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(103, 23);
			this.buttonOK.TabIndex = 3;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.CancelButton = this.buttonOK;
			this.ClientSize = new System.Drawing.Size(425, 110);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.labelError);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ValidationErrorForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Input Validation Error";
			this.ResumeLayout(false);
		}
		#endregion

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// The designer gives the button DialogResult.Cancel, but a click sets OK on the form,
			// so clicking the button closes the dialog with OK.
			DialogResult			= DialogResult.OK;
		}

		private InternationalString GetInternationalString(string id)
		{
			// The id is put straight into an XPath predicate in single quotes, so an id containing
			// an apostrophe breaks the query.
			return GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalString(string.Format("/application/strings/string[@id='{0}']", id));
		}
	}
}
