/*
 * Dialog that shows the current partner logo, lets the user pick a replacement GIF and, on Save,
 * copies it over the logo file in the application data directory. The constructor loads any
 * existing logo, fills the texts from the application's string table and grows the dialog to fit
 * the instructions. Browse previews a chosen file and records its path in NewFilename, and Save
 * copies that path onto PartnerLogoFilename only when Browse has succeeded.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using TALBETRA.Utility;
using TALBETRA.Controls;
using System.IO;

namespace GALBETEC
{
	public class AddPartnerLogoForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox LogoPictureBox;
		private System.Windows.Forms.Button SaveButton;
		private System.Windows.Forms.Button CancelButton;
		private System.Windows.Forms.Label IntroLabel;
		private System.Windows.Forms.Label InstructionsLabel;
		private System.Windows.Forms.Button BrowseButton;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Stays empty until Browse has opened the picked file as an image; while it is empty, Save
		/// copies nothing.
		/// </summary>
		private string NewFilename = "";

		/// <summary>
		/// Recomputed on every read, so the constructor's load and Save's copy resolve to the same
		/// file.
		/// </summary>
		private string PartnerLogoFilename
		{
			get {return Path.Combine(TALBETRA.Controls.GlobalContext.ApplicationDataDirectory, "partner.gif");}
		}

		public AddPartnerLogoForm()
		{
			using (LayoutSuspender suspender = new LayoutSuspender(this,false))
			{
				InitializeComponent();
		
				this.Text = GetInternationalString("addpartnerlogo");
				IntroLabel.Text = GetInternationalString("addpartnerlogointro");
				InstructionsLabel.Text = GetInternationalString("addpartnerlogoinstructions");

				try
				{
					// Read from memory, so the file stays free for Save to overwrite.
					LogoPictureBox.Image = new Bitmap(new MemoryStream(File.ReadAllBytes(PartnerLogoFilename)));
				}
				catch // No partner logo
				{}

				SaveButton.Text = GetInternationalString("buttonsave");
				CancelButton.Text = GetInternationalString("buttoncancel");
				BrowseButton.Text = GetInternationalString("buttonbrowse");

				int oldInstructionsHeight = InstructionsLabel.Height;
				string instructions = InstructionsLabel.Text;
				Font font = InstructionsLabel.Font;
				SizeF size = new SizeF(InstructionsLabel.Width,500); // Ignore the height by setting it arbitrarily large.

				Graphics graphics = Graphics.FromHwnd(InstructionsLabel.Handle);
				SizeF stringSize = graphics.MeasureString(instructions,font,size);
				graphics.Dispose();
				
				// Worked example: a measured height of 61.4 rounds to 61, plus 15 gives 76;
				// against the designed 40 the extra is 36, so the form, SaveButton and
				// CancelButton, which sit below the label, all move down by 36.
				InstructionsLabel.Height = Convert.ToInt32(stringSize.Height) + 15;
				
				int extra = InstructionsLabel.Height - oldInstructionsHeight;
				this.Height += extra;
				SaveButton.Top = SaveButton.Top + extra;
				CancelButton.Top = CancelButton.Top + extra;
			}
		}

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

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AddPartnerLogoForm));
			this.LogoPictureBox = new System.Windows.Forms.PictureBox();
			this.SaveButton = new System.Windows.Forms.Button();
			this.CancelButton = new System.Windows.Forms.Button();
			this.IntroLabel = new System.Windows.Forms.Label();
			this.InstructionsLabel = new System.Windows.Forms.Label();
			this.BrowseButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// LogoPictureBox
			// 
			this.LogoPictureBox.Location = new System.Drawing.Point(160, 40);
			this.LogoPictureBox.Name = "LogoPictureBox";
			this.LogoPictureBox.Size = new System.Drawing.Size(150, 64);
			this.LogoPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.LogoPictureBox.TabIndex = 0;
			this.LogoPictureBox.TabStop = false;
			// 
			// SaveButton
			// 
			this.SaveButton.Location = new System.Drawing.Point(240, 200);
			this.SaveButton.Name = "SaveButton";
			this.SaveButton.Size = new System.Drawing.Size(88, 23);
			this.SaveButton.TabIndex = 1;
			this.SaveButton.Text = "Save";
			this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
			// 
			// CancelButton
			// 
			this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelButton.Location = new System.Drawing.Point(344, 200);
			this.CancelButton.Name = "CancelButton";
			this.CancelButton.Size = new System.Drawing.Size(88, 23);
			this.CancelButton.TabIndex = 2;
			this.CancelButton.Text = "Cancel";
			this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// IntroLabel
			// 
			this.IntroLabel.Location = new System.Drawing.Point(16, 16);
			this.IntroLabel.Name = "IntroLabel";
			this.IntroLabel.Size = new System.Drawing.Size(416, 16);
			this.IntroLabel.TabIndex = 3;
			this.IntroLabel.Text = "IntroLabel";
			// 
			// InstructionsLabel
			// 
			this.InstructionsLabel.Location = new System.Drawing.Point(16, 144);
			this.InstructionsLabel.Name = "InstructionsLabel";
			this.InstructionsLabel.Size = new System.Drawing.Size(408, 40);
			this.InstructionsLabel.TabIndex = 4;
			this.InstructionsLabel.Text = "InstructionsLabel";
			// 
			// BrowseButton
			// 
			this.BrowseButton.Location = new System.Drawing.Point(344, 96);
			this.BrowseButton.Name = "BrowseButton";
			this.BrowseButton.Size = new System.Drawing.Size(88, 23);
			this.BrowseButton.TabIndex = 5;
			this.BrowseButton.Text = "Browse...";
			this.BrowseButton.Click += new System.EventHandler(this.BrowseButton_Click);
			// 
			// AddPartnerLogoForm
			// 
			this.AcceptButton = this.SaveButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(450, 237);
			this.Controls.Add(this.BrowseButton);
			this.Controls.Add(this.InstructionsLabel);
			this.Controls.Add(this.IntroLabel);
			this.Controls.Add(this.CancelButton);
			this.Controls.Add(this.SaveButton);
			this.Controls.Add(this.LogoPictureBox);
			this.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddPartnerLogoForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "AddParnterLogoForm";
			this.ResumeLayout(false);

		}

		private InternationalString GetInternationalString(string id)
		{
			return GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalString(string.Format("/application/strings/string[@id='{0}']",id));
		}

		/// <summary>
		/// With nothing picked, Save only closes with OK; if File.Copy throws, the exception leaves
		/// the handler before DialogResult is set.
		/// </summary>
		private void SaveButton_Click(object sender, System.EventArgs e)
		{
			if (NewFilename != "")
			{
				File.Copy(NewFilename,PartnerLogoFilename,true);
			}

			DialogResult = DialogResult.OK;
		}

		private void CancelButton_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		private void BrowseButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				using (OpenFileDialog dialog = new OpenFileDialog())
				{
					dialog.CheckFileExists = true;
					dialog.DefaultExt = "gif";
					dialog.Filter = "GIF Image files (*.gif)|*.gif";

					// The Bitmap is built before NewFilename is set, so a file that fails to
					// decode goes to the catch with the previous picture and path kept; the old
					// image is disposed only after the swap.
					if (dialog.ShowDialog() == DialogResult.OK && File.Exists(dialog.FileName))
					{
						// Only an image that opens is taken for Save.
						Image oldImage = LogoPictureBox.Image;
						LogoPictureBox.Image = new Bitmap(dialog.FileName);
						NewFilename = dialog.FileName;
						if (oldImage != null)
							oldImage.Dispose();
					}
				}
			}
			catch
			{
				string title = GetInternationalString("opengiferror");
				MessageBox.Show("The file could not be opened. Please check that this is a valid GIF image.");
			}
		}
	}
}
