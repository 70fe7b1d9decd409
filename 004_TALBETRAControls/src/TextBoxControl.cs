/*
 * Text box that repaints its background whenever its text, enabled state or colour properties
 * change. When enabled and empty with highlighting on, it uses the highlight colour, a pale yellow
 * by default; otherwise it uses the configured background colour, and it resets to the default
 * colour while disabled.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using TALBETRA.Utility;


namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for TextBoxControl.
	/// </summary>
	public class TextBoxControl : System.Windows.Forms.TextBox
	{
		private bool highlightWhenEmpty;		// if true, uses highlight color when text.length == 0
		private System.ComponentModel.IContainer components = null;

		private Color highlightColor = Color.FromArgb(254, 252, 212);
		private Color backgroundColor = SystemColors.Window;

		public TextBoxControl()
		{
			using (new LayoutSuspender(this, false))
			{
				// This call is required by the Windows.Forms Designer.
				InitializeComponent();
			}
		}

		// properties
		public bool HighlightWhenEmpty
		{
			get { return highlightWhenEmpty; }
			// Each setter reapplies the colouring at once, so changes show without waiting for a
			// text edit.
			set { highlightWhenEmpty = value; UpdateHighlight(); }
		}

		public Color HighlightColor
		{
			get { return highlightColor; }
			set { highlightColor = value; UpdateHighlight(); }
		}

		public Color BackgroundColor
		{
			get { return backgroundColor; }
			set { backgroundColor = value; UpdateHighlight(); }
		}

		// overrides
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged (e);
			UpdateHighlight();
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged (e);
			UpdateHighlight();
		}

		private void UpdateHighlight()
		{	// update text box coloring
			// Order matters: disabled wins over empty, and setting Color.Empty hands the back
			// colour back to the default for a disabled box.
			if	(!Enabled)
				BackColor = Color.Empty;
			else if (highlightWhenEmpty && Text.Length == 0)
				BackColor = highlightColor;
			else if	(BackColor != backgroundColor)
				BackColor = backgroundColor;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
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
	}
}
