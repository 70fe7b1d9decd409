/*
 * Uploads the open assessment to the registration web service: the partner results (when the
 * partner file exists), the profile results and the assessment results go with UploadData2 and
 * the program's promo code. A successful upload marks the assessment uploaded, which opens its
 * comparison tab, and saves the service's comparison data as comparison.xml in the data folder,
 * where the peer comparison reads it. Failures are reported and leave the assessment as it was.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using TALBETRA.Controls;
using TALBETRA.Utility;

namespace GALBETEC
{
	/// <summary>
	/// Summary description for UploadForm.
	/// </summary>
	public class UploadForm : System.Windows.Forms.Form
	{
		private const string TOKEN = "YOUR_SERVICE_TOKEN";
		private const string COMPARISON_FILE = "comparison.xml";

		private Label labelExplanation;
		private Button buttonUpload;
		private Button buttonCancel;

		private string partnerFilename;
		private Results profileResults;
		private Results surveyResults;

		public UploadForm(string partnerFilename, Results profileResults, Results surveyResults)
		{
			using (LayoutSuspender layoutSuspender = new LayoutSuspender(this, false))
			{
				InitializeComponent();

				this.partnerFilename = partnerFilename;
				this.profileResults = profileResults;
				this.surveyResults = surveyResults;

				this.Text = GetInternationalString("upload");
				labelExplanation.Text = GetInternationalString("uploadexplanation");
				buttonUpload.Text = GetInternationalString("upload");
				buttonCancel.Text = GetInternationalString("buttoncancel");
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.labelExplanation = new System.Windows.Forms.Label();
			this.buttonUpload = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelExplanation
			// 
			this.labelExplanation.Location = new System.Drawing.Point(12, 12);
			this.labelExplanation.Name = "labelExplanation";
			this.labelExplanation.Size = new System.Drawing.Size(336, 60);
			// 
			// buttonUpload
			// 
			this.buttonUpload.Location = new System.Drawing.Point(192, 84);
			this.buttonUpload.Name = "buttonUpload";
			this.buttonUpload.Size = new System.Drawing.Size(75, 24);
			this.buttonUpload.TabIndex = 0;
			this.buttonUpload.Click += new System.EventHandler(this.buttonUpload_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(273, 84);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 24);
			this.buttonCancel.TabIndex = 1;
			// 
			// UploadForm
			// 
			this.AcceptButton = this.buttonUpload;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(360, 120);
			this.Controls.Add(this.labelExplanation);
			this.Controls.Add(this.buttonUpload);
			this.Controls.Add(this.buttonCancel);
			this.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UploadForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Sends the three results and fetches the comparison data; false when the service
		/// refuses the upload. Exceptions of the call pass to the caller.
		/// </summary>
		public bool Upload()
		{
			XmlNode partnerNode = null;
			if (File.Exists(partnerFilename))
				partnerNode = new Results(partnerFilename, null, true).GetResultsXml().DocumentElement;

			TelvotraWebservice webService = new TelvotraWebservice();
			if (!webService.UploadData2(StringUtility.NullToEmpty(GlobalContext.ApplicationManager.PartnerID), partnerNode,
				profileResults.GetResultsXml().DocumentElement, surveyResults.GetResultsXml().DocumentElement, TOKEN))
				return false;

			surveyResults.ResultsUploaded = true;

			DataSet comparisonData = webService.GetComparisonData(TOKEN);
			comparisonData.AcceptChanges();
			comparisonData.WriteXml(Path.Combine(GlobalContext.ApplicationDataDirectory, COMPARISON_FILE));
			return true;
		}

		private void buttonUpload_Click(object sender, System.EventArgs e)
		{
			using (ProgressForm progressForm = ProgressForm.ShowProgressForm(this, GetInternationalString("uploading")))
			{
				try
				{
					bool uploaded = Upload();
					progressForm.Hide();

					if (!uploaded)
					{
						MessageBox.Show(this, GetInternationalString("uploadfailure"), GetInternationalString("uploadcaption"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
						return;
					}

					MessageBox.Show(this, GetInternationalString("uploadsuccess"), GetInternationalString("uploadcaption"), MessageBoxButtons.OK, MessageBoxIcon.Information);
					this.DialogResult = DialogResult.OK;
				}
				catch (Exception ex)
				{
					progressForm.Hide();
					MessageBox.Show(this, (string)GetInternationalString("uploadfailure") + "\r\n\r\n[" + ex.Message + "]", GetInternationalString("uploadcaption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				finally
				{
					progressForm.Close();
				}
			}
		}

		private InternationalString GetInternationalString(string id)
		{
			return GlobalContext.ApplicationManager.GetInternationalString(id);
		}
	}
}
