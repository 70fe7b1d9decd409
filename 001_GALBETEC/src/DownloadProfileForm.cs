/*
 * Collects a customer key and postal code, asks the registration web service for that customer's
 * profile, and saves the returned XML under a file name not already used in the profiles
 * directory. After saving, it registers the file with the profile list control passed to the
 * constructor and creates a matching assessments folder. The constructor localizes every caption
 * and then grows the form so the localized explanation text fits. The submit handler validates the
 * input, keeps a progress window up during the call, and reports the outcome as a failure, an
 * exception or a success.
 */
using System;
using System.Drawing;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using TALBETRA.Controls;
using TALBETRA.Utility;
using System.ComponentModel;
using System.Windows.Forms;

namespace GALBETEC
{
	/// <summary>
	/// Summary description for DownloadProfileForm.
	/// </summary>
	public class DownloadProfileForm : System.Windows.Forms.Form
	{
		private Label labelCustomerKey;
		private Label labelCustomerZipCode;
		private TextBox textBoxCustomerKey;
		private Label labelExplanation;
		private Button buttonSubmitInformation;
		private TextBox textBoxCustomerZipCode;
		private Button buttonCancel;
		/// <summary>
		/// Supplied by the caller; each newly saved profile path is handed to its AddProfile.
		/// </summary>
		private ProfileFileManagerControl profileFileManagerControl;

		private const string TOKEN = "YOUR_SERVICE_TOKEN";

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public DownloadProfileForm(ProfileFileManagerControl profileFileManagerControl)
		{
			using (LayoutSuspender ls = new LayoutSuspender(this, false))
			{

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.profileFileManagerControl = profileFileManagerControl;
			

			// Set up form so in your langauge

			this.Text = GetInternationalString("downloadprofile");

			labelExplanation.Text = GetInternationalString("downloadexplanation");
			labelCustomerKey.Text = GetInternationalString("downloadcustomerkey");
			labelCustomerZipCode.Text = GetInternationalString("downloadcustomerzipcode");
			buttonSubmitInformation.Text = GetInternationalString("buttonsubmitinformation");
			buttonCancel.Text = GetInternationalString("buttondone");

			// Calculate size of explanation label

			int oldExplanationHeight = labelExplanation.Height;

			// Measures the wrapped text at the label's current width, allowing up to 500 pixels of
			// height, so longer translations get enough lines.
			string text = this.labelExplanation.Text;
			Font font = this.labelExplanation.Font;
			SizeF size = new SizeF(labelExplanation.Width, 500);
			// Reading Handle creates the label's window handle if needed; the Graphics is disposed
			// right after measuring.
			Graphics graphics = Graphics.FromHwnd(labelExplanation.Handle);	
			SizeF extents = graphics.MeasureString(text, font, size);
			graphics.Dispose();

			this.labelExplanation.Height = Convert.ToInt32(extents.Height)+10; // 10 so more free space
			// For example, a designer height of 71 and a measured height of 90 give a new height
			// of 100, so extra is 29. The form grows by 29 and each control below shifts down by 29,
			// with text boxes kept level with their labels.
			int extra = labelExplanation.Height - oldExplanationHeight;
			// Resize form and move controls below up by the difference
			Height += extra;
			labelCustomerKey.Top += extra;
			textBoxCustomerKey.Top = labelCustomerKey.Top;
			labelCustomerZipCode.Top += extra;
			textBoxCustomerZipCode.Top = labelCustomerZipCode.Top;
			buttonSubmitInformation.Top += extra;
			buttonCancel.Top += extra;

			}
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DownloadProfileForm));
			this.buttonCancel = new System.Windows.Forms.Button();
			this.labelCustomerKey = new System.Windows.Forms.Label();
			this.labelCustomerZipCode = new System.Windows.Forms.Label();
			this.textBoxCustomerKey = new System.Windows.Forms.TextBox();
			this.textBoxCustomerZipCode = new System.Windows.Forms.TextBox();
			this.labelExplanation = new System.Windows.Forms.Label();
			this.buttonSubmitInformation = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonCancel.Location = new System.Drawing.Point(289, 221);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(113, 23);
			this.buttonCancel.TabIndex = 4;
			this.buttonCancel.Text = "D&one";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// labelCustomerKey
			// 
			this.labelCustomerKey.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.labelCustomerKey.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelCustomerKey.Location = new System.Drawing.Point(14, 97);
			this.labelCustomerKey.Name = "labelCustomerKey";
			this.labelCustomerKey.Size = new System.Drawing.Size(238, 33);
			this.labelCustomerKey.TabIndex = 5;
			this.labelCustomerKey.Text = "Customer Key:";
			// 
			// labelCustomerZipCode
			// 
			this.labelCustomerZipCode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.labelCustomerZipCode.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelCustomerZipCode.Location = new System.Drawing.Point(14, 141);
			this.labelCustomerZipCode.Name = "labelCustomerZipCode";
			this.labelCustomerZipCode.Size = new System.Drawing.Size(235, 36);
			this.labelCustomerZipCode.TabIndex = 6;
			this.labelCustomerZipCode.Text = "Customer Zip/Postal Code:";
			// 
			// textBoxCustomerKey
			// 
			this.textBoxCustomerKey.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxCustomerKey.AutoSize = false;
			this.textBoxCustomerKey.Location = new System.Drawing.Point(263, 95);
			this.textBoxCustomerKey.Name = "textBoxCustomerKey";
			this.textBoxCustomerKey.Size = new System.Drawing.Size(138, 21);
			this.textBoxCustomerKey.TabIndex = 7;
			this.textBoxCustomerKey.Text = "";
			// 
			// textBoxCustomerZipCode
			// 
			this.textBoxCustomerZipCode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxCustomerZipCode.AutoSize = false;
			this.textBoxCustomerZipCode.Location = new System.Drawing.Point(262, 141);
			this.textBoxCustomerZipCode.Name = "textBoxCustomerZipCode";
			this.textBoxCustomerZipCode.Size = new System.Drawing.Size(140, 21);
			this.textBoxCustomerZipCode.TabIndex = 8;
			this.textBoxCustomerZipCode.Text = "";
			// 
			// labelExplanation
			// 
			this.labelExplanation.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelExplanation.Location = new System.Drawing.Point(10, 10);
			this.labelExplanation.Name = "labelExplanation";
			this.labelExplanation.Size = new System.Drawing.Size(402, 71);
			this.labelExplanation.TabIndex = 9;
			this.labelExplanation.Text = "To download a customer profile, the application must have network connection to " +
				"access the registration database. Please make sure you are connected to the Int" +
				"ernet and then submit the information below. The customer key and zip code are " +
				"located in the e-mail message provided to you by Example Corp.";
			// 
			// buttonSubmitInformation
			// 
			this.buttonSubmitInformation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonSubmitInformation.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonSubmitInformation.Location = new System.Drawing.Point(190, 191);
			this.buttonSubmitInformation.Name = "buttonSubmitInformation";
			this.buttonSubmitInformation.Size = new System.Drawing.Size(212, 23);
			this.buttonSubmitInformation.TabIndex = 10;
			this.buttonSubmitInformation.Text = "Submit Information";
			this.buttonSubmitInformation.Click += new System.EventHandler(this.buttonSubmitInformation_Click);
			// 
			// DownloadProfileForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(421, 256);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.buttonSubmitInformation,
																		  this.labelExplanation,
																		  this.textBoxCustomerZipCode,
																		  this.textBoxCustomerKey,
																		  this.labelCustomerZipCode,
																		  this.labelCustomerKey,
																		  this.buttonCancel});
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DownloadProfileForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DownloadProfileForm";
			this.ResumeLayout(false);

		}
		#endregion


		private void buttonSubmitInformation_Click(object sender, System.EventArgs e)
		{
			string customerKey = textBoxCustomerKey.Text.Trim();
			string customerZipCode = textBoxCustomerZipCode.Text.Trim();

			// Both values are required; the dialog stays open for correction.
			if (StringUtility.IsEmpty(customerKey) || StringUtility.IsEmpty(customerZipCode))
			{
				MessageBox.Show(this, GetInternationalString("downloadneeddataerror"), GetInternationalString("downloadneeddatacaption"),
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// Indicate to customer download might take a while
			using (ProgressForm progressForm = ProgressForm.ShowProgressForm(this, GetInternationalString("downloadingprofile")))
			{
			try
			{
				TelvotraWebservice webService = new TelvotraWebservice();
				XmlNode node = webService.DownloadCompany(customerKey, customerZipCode, TOKEN);
				XmlAccessor accessor = new XmlAccessor(node);

				// The service reports a rejected key or code through this element rather than by
				// throwing.
				string error = accessor.GetString("downloaderror");

                if (!StringUtility.IsEmpty(error))
                {                    
                    // Hides the progress window before the warning is shown.
                    progressForm.Hide();                        
                    MessageBox.Show(this, (string)GetInternationalString("downloadfailure") + "\r\n\r\n[" + error + "]\r\n",
                        GetInternationalString("downloadfailurecaption"),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
					string fileName = accessor.GetString("filename");
					if (!StringUtility.IsEmpty(fileName))
					{
						// Keeps only the final name part of the server-supplied name, so the file
						// always lands directly in the profiles directory; "." and ".." fall back
						// to the default name.
						fileName = Path.GetFileName(fileName);
						if (fileName == "." || fileName == "..")
						{
							fileName = null;
						}
					}
					if (StringUtility.IsEmpty(fileName))
					{
						fileName = "Missing Company.zrf";
					}

					int index = 0;
					string baseName = Path.GetFileNameWithoutExtension(fileName);
					string extension = Path.GetExtension(fileName);

					string testFileName = fileName;
					// Appends a counter until the name is free; for example, if "Acme.zrf" exists,
					// it tries "Acme-1.zrf", then "Acme-2.zrf".
					while (File.Exists(Path.Combine(GlobalContext.ProfilesDirectory, testFileName)))
					{
						testFileName = string.Format("{0}-{1}{2}",baseName,++index,extension);
					};


					// Writes the received node as a UTF-8 document with an XML declaration and tab
					// indentation.
					using (XmlTextWriter xw = new XmlTextWriter(Path.Combine(GlobalContext.ProfilesDirectory, testFileName), Encoding.UTF8))
					{
						xw.Formatting = Formatting.Indented;
						xw.Indentation = 1;
						xw.IndentChar = '\t';
						xw.WriteStartDocument();
						node.WriteTo(xw);
						xw.WriteEndDocument();
						xw.Flush();
					}

					profileFileManagerControl.AddProfile(Path.Combine(GlobalContext.ProfilesDirectory, testFileName));
					// The assessments folder takes the saved file's base name, e.g. "Acme-1".
					System.IO.Directory.CreateDirectory(Path.Combine(GlobalContext.AssessmentsDirectory, Path.GetFileNameWithoutExtension(testFileName)));

					// Clears both fields so another profile can be downloaded without closing the
					// dialog.
					textBoxCustomerKey.Text = null;
					textBoxCustomerZipCode.Text = null;
                    
					progressForm.Hide();
					MessageBox.Show(this, GetInternationalString("downloadsuccessmessage"), GetInternationalString("downloadsuccesscaption"),
						MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
				}
			catch (Exception)
			{
				// Any exception from the service call, the XML access or the file writes ends up
				// here and gets one generic localized message.
				progressForm.Hide();

				MessageBox.Show(this, GetInternationalString("downloadexceptionerror"),
					GetInternationalString("downloadexceptioncaption"),
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				// Runs on every path, so the progress window never outlives the request.
				progressForm.Close();	
			}
			}
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult closes the form when it is shown modally.
			this.DialogResult = DialogResult.Cancel;
		}
		/// <summary>
		/// Looks up a string element by its id attribute; the id is inserted into the query as-is,
		/// and every caller passes a fixed literal.
		/// </summary>
		private InternationalString GetInternationalString(string id)
		{
			return GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalString(
				string.Format("/application/strings/string[@id='{0}']", id));
		}
	}
}
