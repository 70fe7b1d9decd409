/*
 * Footer strip that shows a localized line of text followed by up to five command links in a
 * single LinkLabel. LoadControl reads the font, colours, text and the link1 to link5 entries from
 * the application definition once. UpdateControl rebuilds the label text and link ranges from them
 * and runs again on every culture change. A clicked link passes its command identifier to the
 * application manager.
 */
using System;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for FooterControl.
	/// </summary>
	public class FooterControl : ApplicationControl
	{
		const int MAX_LINKS = 5;

		System.Windows.Forms.LinkLabel linkLabel;

		InternationalFont font;
		InternationalString text;

		LinkEntry[] links;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FooterControl()
		{
			// Layout stays suspended while the label is built, loaded and filled, so it is laid
			// out once at the end; GlobalContext.ApplicationManager must already be set here.
			using (new LayoutSuspender(this, false))
			{
				// This call is required by the Windows.Forms Designer.
				InitializeComponent();

				LoadControl();
				UpdateControl();

				GlobalContext.ApplicationManager.CurrentCultureChanged += new EventHandler(ApplicationManager_CurrentCultureChanged);
			}
		}
		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				GlobalContext.ApplicationManager.CurrentCultureChanged -= new EventHandler(ApplicationManager_CurrentCultureChanged);
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		private void InitializeComponent()
		{
			this.linkLabel = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			//
			// linkLabel
			//
			this.linkLabel.ActiveLinkColor = System.Drawing.Color.White;
			this.linkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.linkLabel.BackColor = System.Drawing.Color.Transparent;
			this.linkLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.linkLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.linkLabel.ForeColor = System.Drawing.Color.White;
			this.linkLabel.LinkColor = System.Drawing.Color.White;
			this.linkLabel.Location = new System.Drawing.Point(6, 4);
			this.linkLabel.Name = "linkLabel";
			this.linkLabel.Size = new System.Drawing.Size(484, 14);
			this.linkLabel.TabIndex = 0;
			this.linkLabel.TabStop = true;
			this.linkLabel.Text = "Copyright";
			this.linkLabel.VisitedLinkColor = System.Drawing.Color.White;
			this.linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			//
			// FooterControl
			//
			this.Controls.Add(this.linkLabel);
			this.Name = "FooterControl";
			this.Size = new System.Drawing.Size(500, 22);
			this.ResumeLayout(false);
		}

		protected override string RootPath
		{
			get
			{
				return "/application/footercontrol";
			}
		}

		protected override void LoadControl()
		{
			base.LoadControl();

			font = GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalFont(XPathUtility.Combine(RootPath, "font"));
			linkLabel.ForeColor = GlobalContext.ApplicationManager.ApplicationDefinition.GetColor(XPathUtility.Combine(RootPath, "textcolor"));
			linkLabel.LinkColor = GlobalContext.ApplicationManager.ApplicationDefinition.GetColor(XPathUtility.Combine(RootPath, "linkcolor"));
			linkLabel.ActiveLinkColor = GlobalContext.ApplicationManager.ApplicationDefinition.GetColor(XPathUtility.Combine(RootPath, "activelinkcolor"));

			text = GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalString(XPathUtility.Combine(RootPath, "text"));

			// Each link keeps its InternationalString, so a later culture change needs only
			// UpdateControl, not a reload.
			links = new LinkEntry[MAX_LINKS];
			for (int i = 0; i < MAX_LINKS; i++)
			{
				// Paths run from link1 to link5 while the index is zero-based.
				InternationalString linkText = GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalString(XPathUtility.Combine(RootPath, string.Format("link{0}/text", i + 1)));
				string strCommandIdentifier = GlobalContext.ApplicationManager.ApplicationDefinition.GetString(XPathUtility.Combine(RootPath, string.Format("link{0}/commandidentifier", i + 1)));

				links[i] = new LinkEntry(linkText, strCommandIdentifier);
			}
		}

		public override void UpdateControl()
		{
			base.UpdateControl();

			linkLabel.Font = font;

			StringBuilder stringBuffer = new StringBuilder();
			string textValue = text;
			if (!StringUtility.IsEmpty(textValue))
				stringBuffer.Append(textValue);

			// Each row holds one link's start and length within the label text, or -1 for a slot
			// that is not shown.
			int[,] offsets = new int[MAX_LINKS, 2];
			for (int i = 0; i < MAX_LINKS; i++)
			{
				string strLinkText = links[i].LinkText.ToString();

				// The first link with empty text ends the list: it and every later slot are marked
				// -1, so links after a gap never appear.
				if (StringUtility.IsEmpty(strLinkText))
				{
					for (int j = i; j < MAX_LINKS; j++)
					{
						offsets[j, 0] = offsets[j, 1] = -1;
					}
					break;
				}
				else
				{
					// Two spaces separate items. Example: text "(c)" and link "Help" give "(c)
					// Help", with start 5 and length 4.
					if (stringBuffer.Length != 0)
						stringBuffer.Append("  ");

					offsets[i, 0] = stringBuffer.Length;
					offsets[i, 1] = strLinkText.Length;

					stringBuffer.Append(strLinkText);
				}
			}

			linkLabel.Text = stringBuffer.ToString();

			// Old ranges are cleared because the text and positions may have changed; each new
			// range carries its command identifier as LinkData.
			linkLabel.Links.Clear();
			for (int i = 0; i < MAX_LINKS; i++)
			{
				if (offsets[i, 0] != -1)
					linkLabel.Links.Add(offsets[i, 0], offsets[i, 1], links[i].CommandIdentifier);
				else
					break;
			}
		}

		private void ApplicationManager_CurrentCultureChanged(object sender, EventArgs e)
		{
			UpdateControl();
		}

        private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			GlobalContext.ApplicationManager.PerformCommand((string)e.Link.LinkData);
        }

		class LinkEntry
		{
			InternationalString linkText;
			string commandIdentifier;

			public LinkEntry(InternationalString linkText, string commandIdentifier)
			{
				this.linkText = linkText;
				this.commandIdentifier = commandIdentifier;
			}

			public InternationalString LinkText
			{
				get
				{
					return linkText;
				}
			}

			public string CommandIdentifier
			{
				get
				{
					return commandIdentifier;
				}
			}
		}
	}
}
