/*
 * Combo box that can flag a missing selection. When HighlightWhenEmpty is on and no item is
 * selected, the background switches to the highlight colour; otherwise it reverts to the system
 * window colour. The colour is re-evaluated when either property is set and whenever the selected
 * index changes.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for ComboBoxControl.
	/// </summary>
	public class ComboBoxControl : System.Windows.Forms.ComboBox
	{
		private System.Drawing.Color highlightColor;
		private bool highlightWhenEmpty;
		private System.ComponentModel.IContainer components = null;

		public ComboBoxControl()
		{
			using (new LayoutSuspender(this,false))
			{
				// Default pale highlight colour, used until HighlightColor is set.
				this.highlightColor = System.Drawing.Color.FromArgb(254,252,212);

				InitializeComponent();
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		public bool HighlightWhenEmpty
		{
			get
			{
				return this.highlightWhenEmpty;
			}

			set
			{
				this.highlightWhenEmpty = value;
				this.UpdateHighlight();
			}
		}

		public System.Drawing.Color HighlightColor
		{
			get
			{
				return this.highlightColor;
			}

			set
			{
				this.highlightColor = value;
				this.UpdateHighlight();
			}
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged (e);

			// Update color
			this.UpdateHighlight();
		}

		private void UpdateHighlight()
		{
			// A SelectedIndex of -1 means no item is selected.
			if ((this.highlightWhenEmpty == true) && (this.SelectedIndex == -1))
			{
				this.BackColor = this.highlightColor;
			}
			else
			{
				// Assigns only when the colour differs, which avoids a redundant assignment on
				// every selection change.
				if (this.BackColor != System.Drawing.SystemColors.Window)
				{
					this.BackColor = System.Drawing.SystemColors.Window;
				}
			}
		}
	}
}
