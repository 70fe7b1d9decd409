/*
 * Two forms. PopupBrowserForm hosts a WebBrowserControl under a header with a single close button.
 * BestPracticesForm keeps one shared instance of it: ShowBestPractice creates and shows the form
 * on first use, builds a culture-specific file name with an optional anchor, and opens it. Closing
 * the form disposes it and clears the static field, so the next call starts fresh.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace TALBETRA.Controls
{
	public class PopupBrowserForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonClose;
		private HeaderControl headerControl;
		private System.ComponentModel.Container components = null;
		private TALBETRA.Controls.WebBrowserControl webBrowserControl;

		/// <summary>
		/// Setup shared by both constructors. The button caption comes from the string with id ok
		/// in the application definition.
		/// </summary>
		private PopupBrowserForm()
		{
			using (new TALBETRA.Utility.LayoutSuspender(this, true))
			{
				//
				// Required for Windows Form Designer support
				//
				InitializeComponent();

				this.Icon = GlobalContext.ApplicationManager.Icon;

				this.buttonClose.Text = GlobalContext.ApplicationManager.GetInternationalString("ok");
			}
		}

		public PopupBrowserForm(string title, string url)
			: this()
		{
			using (new TALBETRA.Utility.LayoutSuspender(this, true))
			{
				this.Text = title;
				this.webBrowserControl = new WebBrowserControl();
				this.webBrowserControl.OpenComplete += new EventHandler(webBrowserControl_OpenComplete);
				// Nothing is loaded for an empty URL. BestPracticesForm passes null here and opens
				// its file later through Open.
				if (TALBETRA.Utility.StringUtility.IsEmpty(url) == false)
				{
					this.webBrowserControl.Open(url);
				}

				this.Controls.Add(this.webBrowserControl);
				// Buttons
				this.buttonClose.Location = new System.Drawing.Point(this.ClientRectangle.Right - this.buttonClose.Width - 10, this.ClientRectangle.Bottom - this.buttonClose.Height - 10);

				// WebBrowser
				this.webBrowserControl.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
				// The browser fills the width from the header's bottom down to 10 pixels above the
				// button, with 10 more pixels of gap below it. With the designer's 645x471 client,
				// a 64-pixel header and the default 23-pixel button height, the height is
				// 471-23-10-64-10 = 364.
				this.webBrowserControl.Bounds = new Rectangle(0, this.headerControl.Bottom, this.ClientRectangle.Width, this.ClientRectangle.Height - this.buttonClose.Height - 10 - this.headerControl.Bottom - 10);
				this.webBrowserControl.BringToFront();
				// The full anchor is applied only after the bounds are set, so the browser keeps
				// these margins and stretches as the form is resized.
				this.webBrowserControl.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom);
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PopupBrowserForm));
			this.buttonClose = new System.Windows.Forms.Button();
			this.headerControl = new TALBETRA.Controls.HeaderControl();
			this.SuspendLayout();
			// 
			// buttonClose
			// 
			this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonClose.Location = new System.Drawing.Point(562, 435);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.TabIndex = 1;
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// headerControl
			// 
			this.headerControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.headerControl.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(100)), ((System.Byte)(135)), ((System.Byte)(220)));
			this.headerControl.Location = new System.Drawing.Point(0, 0);
			this.headerControl.Name = "headerControl";
			this.headerControl.Size = new System.Drawing.Size(646, 64);
			this.headerControl.TabIndex = 3;
			this.headerControl.TabStop = false;
			// 
			// PopupBrowserForm
			// 
			this.AcceptButton = this.buttonClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(140)), ((System.Byte)(170)), ((System.Byte)(230)));
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(645, 471);
			this.Controls.Add(this.headerControl);
			this.Controls.Add(this.buttonClose);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(651, 498);
			this.Name = "PopupBrowserForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "PopupBrowserForm";
			this.ResumeLayout(false);

		}
		#endregion


		public void Open(string url)
		{
			this.webBrowserControl.Open(url);
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout (levent);
		}

		private void buttonClose_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Shows the loaded page's title in the caption, replacing the title passed to the
		/// constructor.
		/// </summary>
		private void webBrowserControl_OpenComplete(object sender, EventArgs e)
		{
			WebBrowserControl browser = sender as WebBrowserControl;
			this.Text = browser.DocumentTitle;
		}

	}

	/// <summary>
	/// Summary description for BestPractices.
	/// </summary>
	public class BestPracticesForm : PopupBrowserForm
	{
		/// <summary>
		/// The one open instance, or null when none is open.
		/// </summary>
		private static BestPracticesForm bestPracticesForm;
		
		private System.ComponentModel.IContainer components = null;

		private BestPracticesForm()
			: base ("Industry Best Practices", null)
		{
			InitializeComponent();
		}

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
			this.components = new System.ComponentModel.Container();
		}

		#endregion
        /// <summary>
        /// Runs when the shared form closes: it disposes the form and resets the field so the next
        /// ShowBestPractice builds a new one.
        /// </summary>
        private static void bestPracticesForm_Closed(object sender, EventArgs e)
        {
            if (bestPracticesForm != null)
            {
                bestPracticesForm.Dispose();
                bestPracticesForm = null;
            }
        }
		/// <summary>
		/// Example: dir\Guide.html with culture de and anchor intro opens dir\Guide-de.html#intro.
		/// An already open form is reused and brought to the front.
		/// </summary>
		public static void ShowBestPractice(string bestPracticesFilename, string anchor)
		{
			if (bestPracticesForm == null)
			{
                bestPracticesForm = new BestPracticesForm();
                bestPracticesForm.Closed += new EventHandler(bestPracticesForm_Closed);
				bestPracticesForm.Show();
			}

			// Build filename based on current culture (ex: CaseCalculator_AG-GER.html)
			string path = Path.GetDirectoryName(bestPracticesFilename);
			string ext = Path.GetExtension(bestPracticesFilename);
			// The culture is joined to the base name with a hyphen, and the original extension is
			// put back afterwards.
			string name = String.Format("{0}-{1}", Path.GetFileNameWithoutExtension(bestPracticesFilename), GlobalContext.ApplicationManager.CurrentCulture);
			string filename = Path.ChangeExtension(Path.Combine(path, name), ext);
			if (TALBETRA.Utility.StringUtility.IsEmpty(anchor) == false)
			{
				filename = filename + "#" + anchor;
			}

			bestPracticesForm.Open(filename);
			bestPracticesForm.BringToFront();
		}

	}
}
