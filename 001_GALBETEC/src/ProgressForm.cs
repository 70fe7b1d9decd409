/*
 * Shows a small window with an image and a bold status label over a parent form while work runs.
 * ShowProgressForm is the only way to create one: it sizes the window, centres it on the parent,
 * sets the text, shows it without activation and paints it at once. It then returns the form, so
 * the caller must close it and can call SetStatusText to change the message.
 */
namespace GALBETEC {
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;

	public class ProgressForm : System.Windows.Forms.Form {
		private const int SW_HIDE = 0;

		private const int SW_SHOWNORMAL = 1;

		private const int SW_NORMAL = 1;

		private const int SW_SHOWMINIMIZED = 2;

		private const int SW_SHOWMAXIMIZED = 3;

		private const int SW_MAXIMIZE = 3;

		private const int SW_SHOWNOACTIVATE = 4;

		private const int SW_SHOW = 5;

		private const int SW_MINIMIZE = 6;

		private const int SW_SHOWMINNOACTIVE = 7;

		private const int SW_SHOWNA = 8;

		private const int SW_RESTORE = 9;

		private const int SW_SHOWDEFAULT = 10;

		private const int SW_FORCEMINIMIZE = 11;

		private const int SW_MAX = 11;

		/// <summary>
		/// Sets the specified window's show state.
		/// </summary>
		/// <param name="hWnd">Handle to the window.</param>
		/// <param name="flags">Window visibility flag.</param>
		/// <returns>If the window was previously visible, the return value is true. If the window was previously hidden, the return value is false. </returns>
		[DllImport("user32.dll", EntryPoint = "ShowWindow", SetLastError = true)]
		private static extern bool ShowWindow(IntPtr hWnd, int flags);

		#region Static Methods
		/// <summary>
		/// Shows the progress form.
		/// </summary>
		/// <param name="parentForm">Parent form.</param>
		/// <param name="statusText">Status text.</param>
		/// <returns>Progress form.</returns>
		public static ProgressForm ShowProgressForm(Form parentForm, string statusText) {
			ProgressForm progressForm = new ProgressForm();

			// This 300 by 80 size replaces the 292 by 72 client size set in InitializeComponent.
			progressForm.Size = new Size(300, 80);
			// The offsets from LayoutUtility.CenterMinZero are added to the parent's top-left
			// corner, using the parent's outer width and height.
			progressForm.Location = new Point( parentForm.Bounds.Left + TALBETRA.Utility.LayoutUtility.CenterMinZero(progressForm.Width, parentForm.Width),
				parentForm.Bounds.Top + TALBETRA.Utility.LayoutUtility.CenterMinZero(progressForm.Height, parentForm.Height));

			progressForm.SetStatusText(statusText);
			// Reading Handle creates the window; SW_SHOWNA then shows it without activating it, so
			// unlike Form.Show it does not take focus from the parent.
			ShowWindow(progressForm.Handle, SW_SHOWNA);

			// Update paints the window right away instead of waiting for the message loop.
			progressForm.Update();

			return progressForm;
		}
		#endregion

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Initializes a new instance of the ProgressForm class.
		/// </summary>
		private ProgressForm() {
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ProgressForm));
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.labelStatus = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// pictureBox
			// 
			this.pictureBox.Image = ((System.Drawing.Image) (resources.GetObject("pictureBox.Image")));
			this.pictureBox.Location = new System.Drawing.Point(10, 11);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(50, 50);
			this.pictureBox.TabIndex = 0;
			this.pictureBox.TabStop = false;
			// 
			// labelStatus
			// 
			this.labelStatus.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
			this.labelStatus.Location = new System.Drawing.Point(73, 13);
			this.labelStatus.Name = "label";
			this.labelStatus.Size = new System.Drawing.Size(208, 46);
			this.labelStatus.TabIndex = 1;
			this.labelStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ProgressForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(292, 72);
			this.ControlBox = false;
			this.Controls.Add(this.labelStatus);
			this.Controls.Add(this.pictureBox);
			this.Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgressForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.ResumeLayout(false);
		}
		#endregion

		private System.Windows.Forms.PictureBox pictureBox;

		private System.Windows.Forms.Label labelStatus;

		#region Methods
		/// <summary>
		/// Sets the status text.
		/// </summary>
		/// <param name="statusText">Status text.</param>
		public void SetStatusText(String statusText) {
			// Update repaints at once, so a new message shows even while the caller keeps the UI
			// thread busy.
			this.labelStatus.Text = statusText;
			this.Update();
		}
		#endregion
	}
}
