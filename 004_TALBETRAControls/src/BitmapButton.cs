/*
 * PictureBox used as a button. It swaps between the normal and rollover bitmaps as the mouse
 * enters and leaves, and shows a ToolTipForm with the international tool tip text while the mouse
 * hovers. At most one tool tip form is open at a time; it is closed and disposed on leave and
 * before a click is handled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	/// <summary>
	/// A picture box acting as a button with a rollover bitmap and a tool tip.
	/// </summary>
	public class BitmapButton : System.Windows.Forms.PictureBox
	{
		private System.ComponentModel.IContainer components;

		private Bitmap bitmapNormal;
		private Bitmap bitmapRollover;

		private InternationalString toolTipText = null;
		private ToolTipForm toolTipForm = null;

		public BitmapButton()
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

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();

			this.Size = new System.Drawing.Size(13,13);
		}

		#endregion

		public System.Drawing.Bitmap NormalBitmap
		{
			get
			{
				return this.bitmapNormal;
			}

			set
			{
				this.bitmapNormal = value;
				// Also shown immediately, so the button displays its normal image as soon as it is
				// assigned.
				this.Image = this.bitmapNormal;
			}
		}


		public System.Drawing.Bitmap RolloverBitmap
		{
			get
			{
				return this.bitmapRollover;
			}

			set
			{
				this.bitmapRollover = value;
			}
		}

		public InternationalString ToolTipText
		{
			get
			{
				return this.toolTipText;
			}

			set
			{
				this.toolTipText = value;
			}
		}

		/// <summary>
		/// The tool tip is closed while click handlers run and reopened afterwards, because the
		/// pointer is still over the button.
		/// </summary>
		protected override void OnClick(EventArgs e)
		{
			this.CloseToolTip();

			base.OnClick (e);

			this.OpenToolTip();
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter (e);

			this.Image = this.bitmapRollover;
		}

		protected override void OnMouseHover(EventArgs e)
		{
			base.OnMouseHover (e);

			this.OpenToolTip();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave (e);

			this.Image = this.bitmapNormal;

			this.CloseToolTip();
		}

		/// <summary>
		/// Does nothing if a tool tip is already open, so repeated hover events never stack forms.
		/// </summary>
		private void OpenToolTip()
		{
			if (this.toolTipForm == null)
			{
				this.toolTipForm = ToolTipForm.ShowToolTipForm(this, this.toolTipText);
			}
		}

		private void CloseToolTip()
		{
			if (this.toolTipForm != null)
			{
				this.toolTipForm.Close();
				this.toolTipForm.Dispose();
				this.toolTipForm = null;
			}
		}
	}
}
