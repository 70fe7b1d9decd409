/*
 * Header strip that shows a localized image from the Resources folder. The image name comes from
 * the application definition under /application/headercontrol. It is an InternationalString read
 * once by LoadControl, so each culture can name its own file. UpdateControl runs at construction
 * and on every culture change and sizes the control to the image.
 */
using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;

using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for HeaderControl.
	/// </summary>
	public class HeaderControl : ApplicationControl
	{
		PictureBox pictureBox;
		InternationalString imageName;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private Container components = null;

		public HeaderControl()
		{
			using (new LayoutSuspender(this, false))
			{
				// This call is required by the Windows.Forms Designer.
				InitializeComponent();

				LoadControl();
				UpdateControl();

				GlobalContext.ApplicationManager.CurrentCultureChanged += new EventHandler(ApplicationManager_CurrentCultureChanged);
			}
		}
        
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				GlobalContext.ApplicationManager.CurrentCultureChanged -= new EventHandler(ApplicationManager_CurrentCultureChanged);
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// pictureBox
			// 
			this.pictureBox.BackColor = System.Drawing.Color.Transparent;
			this.pictureBox.Location = new System.Drawing.Point(0, 0);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(620, 64);
			this.pictureBox.TabIndex = 1;
			this.pictureBox.TabStop = false;
			// 
			// HeaderControl
			// 
			this.Controls.Add(this.pictureBox);
			this.Name = "HeaderControl";
			this.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.Size = new System.Drawing.Size(600, 64);
			this.ResumeLayout(false);

		}
		#endregion

		protected override string RootPath
		{
			get
			{
				return "/application/headercontrol";
			}
		}

		protected override void LoadControl()
		{
			base.LoadControl();

			imageName = GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalString(XPathUtility.Combine(RootPath, "/image"));
		}

		public override void UpdateControl()
		{
			base.UpdateControl();

			// With no image name the picture is cleared and the header collapses to 10 pixels.
			if (StringUtility.IsEmpty(imageName))
			{
				pictureBox.Image = null;
				Height = 10;
				return;
			}

			// imageName converts here to the current culture's file name.
			String resourceFileName = Path.Combine(GlobalContext.ResourcesDirectory, imageName);
			// A missing file leaves the previous image and height in place.
			if (File.Exists(resourceFileName))
			{
				Bitmap backGroundBitmap = new Bitmap(resourceFileName);
				// The replaced bitmap is released, so its file is no longer locked.
				Image previousImage = pictureBox.Image;
				pictureBox.Image = backGroundBitmap;
				if (previousImage != null)
				{
					previousImage.Dispose();
				}
				pictureBox.Height = backGroundBitmap.Height;
				// The control's height follows the bitmap and is set only when it differs.
				if (Height != pictureBox.Height)
				{
					Height = pictureBox.Height;
				}
			}
		}

		private void ApplicationManager_CurrentCultureChanged(object sender, EventArgs e)
		{
			UpdateControl();
		}
	}
}
