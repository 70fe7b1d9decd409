/*
 * Shows a borderless, non-activating popup that places wrapped text beside a parent control.
 * ShowToolTipForm creates the form and shows it without taking focus. Layout measures the text
 * within a 300 by 500 box, sizes the form to fit and puts it to the right of the parent, or else
 * to its left. Paint draws a thin translucent frame and the text using one shared StringFormat.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using TALBETRA.Utility;


namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for ToolTipForm.
	/// </summary>
	public class ToolTipForm : System.Windows.Forms.Form
	{
		// constants
        private const int SW_HIDE					= 0;
		private const int SW_SHOWNORMAL				= 1;
		private const int SW_NORMAL					= 1;
		private const int SW_SHOWMINIMIZED			= 2;
		private const int SW_SHOWMAXIMIZED			= 3;
		private const int SW_MAXIMIZE				= 3;
		private const int SW_SHOWNOACTIVATE			= 4;
		private const int SW_SHOW					= 5;
		private const int SW_MINIMIZE				= 6;
		private const int SW_SHOWMINNOACTIVE		= 7;
		private const int SW_SHOWNA					= 8;
		private const int SW_RESTORE				= 9;
		private const int SW_SHOWDEFAULT			= 10;
		private const int SW_FORCEMINIMIZE			= 11;
		private const int SW_MAX					= 11;

		/// <summary>
		/// MAX_WIDTH and MAX_HEIGHT bound the text measuring box, so longer text wraps at 300
		/// pixels and is cut at 500; PAD is the gap between the parent and the popup.
		/// </summary>
		private const int MAX_WIDTH					= 300;
		private const int MAX_HEIGHT				= 500;
		private const int PAD						= 3;

		// variables
        private static StringFormat stringFormat;

		private Control parentControl;
		private string text;

		// DLL's
		[DllImport("user32.dll", SetLastError=true)]
		static extern bool ShowWindow(IntPtr hWnd, int flags); 

		// class initialization
		static ToolTipForm()
		{
			stringFormat				= new StringFormat();
			stringFormat.FormatFlags	= StringFormatFlags.LineLimit;
		}
		
		public static ToolTipForm ShowToolTipForm(Control parentControl, string text)
		{
			ToolTipForm form = new ToolTipForm(parentControl, text);
			// SW_SHOWNA makes the window visible without activating it, so keyboard focus stays in
			// the parent control; the caller owns the returned form and must close it.
			ShowWindow(form.Handle, SW_SHOWNA);

			return form;
		}

		private System.ComponentModel.Container components = null;

		private ToolTipForm(Control parentControl, string text)
		{
			using (new LayoutSuspender(this, false))
			{
				InitializeComponent();

				this.parentControl		= parentControl;
				// Empty text is replaced by a placeholder, which also keeps the text.Length calls
				// in layout and paint from seeing an empty string.
				if	(StringUtility.IsEmpty(text))
					this.text			= "Under construction...";
				else
					this.text			= text;

				// User painting with double buffering and a redraw on every resize lets OnPaint
				// draw the whole surface without flicker.
				SetStyle(ControlStyles.UserPaint, true);
				SetStyle(ControlStyles.DoubleBuffer, true);
				SetStyle(ControlStyles.ResizeRedraw, true);
				SetStyle(ControlStyles.AllPaintingInWmPaint, true);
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ToolTipForm));
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Info;
			this.ClientSize = new System.Drawing.Size(192, 136);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "ToolTipForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "ToolTipForm";
		}
		#endregion

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout (e);

			// determine width
			RectangleF textBounds;
			using (Graphics g = CreateGraphics())
			{
				textBounds					= new RectangleF(0, 0, MAX_WIDTH, MAX_HEIGHT);
				CharacterRange[]			ranges	= {new CharacterRange(0, text.Length)};
				// Works on a copy, because SetMeasurableCharacterRanges would otherwise change the
				// static format that every instance shares.
				StringFormat				stringFormat	= new StringFormat(ToolTipForm.stringFormat);
				stringFormat.SetMeasurableCharacterRanges(ranges);
				Region[]					regions	= g.MeasureCharacterRanges(text, this.Font, textBounds, stringFormat);
				// Bounds of the whole text as laid out in the box; the next size adds 3 pixels on
				// each side, e.g. a right edge of 120.4 becomes 121 + 6 = 127 pixels wide.
				textBounds					= regions[0].GetBounds(g);
				regions[0].Dispose();
				stringFormat.Dispose();
			}

			// calculate minimum tool tip size
			Size dropSize					= new Size((int) Math.Ceiling(textBounds.Right) + 3 + 3, (int) Math.Ceiling(textBounds.Bottom) + 3 + 3);

			// determine parent bounds
			Rectangle parentRect			= parentControl.RectangleToScreen(parentControl.ClientRectangle);

			// determine screen size
			Rectangle workingArea			= Screen.FromControl(parentControl).WorkingArea;

			// Example: parent right edge 800, popup width 127, working area right 1024 gives 800 +
			// 3 + 127 = 930 < 1024, so it goes on the right; if neither side fits, Bounds is left
			// as it was.
			if	(parentRect.Right + PAD + dropSize.Width < workingArea.Right)
			{	// tooltip fits on right of parent
				Bounds						= new Rectangle(parentRect.Right + PAD, parentRect.Y, dropSize.Width, dropSize.Height);
			}
			else if (parentRect.Left - PAD - dropSize.Width > 0)
			{	// tooltip fits on left of parent
				Bounds						= new Rectangle(parentRect.Left - PAD - dropSize.Width, parentRect.Y, dropSize.Width, dropSize.Height);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);

			// draw frame
			using (Pen pen = new Pen(Color.FromArgb(128, 0, 0, 0)))
				e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);

			// draw text
			if	(text.Length > 0)
			{
				// The 3-pixel offset matches the padding added when the size was computed.
				Rectangle textRect				= new Rectangle(3, 3, Width, Height);
				using (SolidBrush brush = new SolidBrush(Color.Black))
					e.Graphics.DrawString(text, this.Font, brush, textRect, stringFormat);
			}
		}
	}
}
