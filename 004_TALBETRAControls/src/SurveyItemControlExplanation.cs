/*
 * Displays one survey explanation text, laid out and painted by a RichTextPainter in the font
 * configured under this control's RootPath. The data constructor stores the explanation and runs
 * LoadControl, which caches the text and font and hands them to the painter through UpdateControl.
 * LayoutControl then sizes the control to fit the laid-out text.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	public class SurveyItemControlExplanation : SurveyItemControl
	{
		const int PAD = 4;
		/// <summary>
		/// Caps the text layout at 20 lines of the current font.
		/// </summary>
		const int MAXIMUM_LINES = 20;
		static StringFormat textStringFormat;
		static SurveyItemControlExplanation()
		{
			textStringFormat = new StringFormat();
			textStringFormat.FormatFlags = StringFormatFlags.LineLimit;
		}
		private System.ComponentModel.Container components = null;
		private RichTextPainter richTextPainter = new RichTextPainter();
		private InternationalFont font;
		private SurveyItemExplanation surveyItemExplanation;
		private InternationalString text;

		#region Constructors
		public SurveyItemControlExplanation()
		{
			using (new LayoutSuspender(this))
			{
				InitializeComponent();
				this.TabStop = false;
			}
		}
		public SurveyItemControlExplanation(SurveyItemExplanation surveyItemExplanation) : this()
		{
			using (new LayoutSuspender(this))
			{
				this.surveyItemExplanation = surveyItemExplanation;
				LoadControl();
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
		#endregion
		private void InitializeComponent()
		{
			this.BackColor = SystemColors.Control;
			this.Name = "SurveyItemControlExplanation";
			this.Size = new System.Drawing.Size(560, 47);
		}

		public override void LayoutControl(Graphics graphics, int width, int height)
		{
			base.LayoutControl (graphics, width, height);
			// The height follows the text: Layout gets a left inset of PAD and a height limit of
			// MAXIMUM_LINES font lines, and 10 pixels are added to the value it returns; for
			// example, 40 pixels of text gives a height of 50.
			Height = richTextPainter.Layout(graphics, Font, PAD, 0, width - PAD, MAXIMUM_LINES * Font.Height) + 10;
		}
		protected override string RootPath
		{
			get
			{
				return "/application/surveycontrol/explanation";
			}
		}
        
		protected override void LoadControl()
		{
			base.LoadControl();
			text = surveyItemExplanation.Text;
			font = GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalFont(XPathUtility.Combine(RootPath, "font"));

			UpdateControl();
		}

		public override void UpdateControl()
		{
			base.UpdateControl ();
			// After the parameterless constructor there is no explanation, so there is nothing to
			// apply.
			if (surveyItemExplanation == null)
			{
				return;
			}
			Font = font;
			richTextPainter.Text = text;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			if (surveyItemExplanation == null 
				|| surveyItemExplanation.Text.Length == 0)
			{
				return;
			}
			richTextPainter.Paint(e.Graphics, Font, Color.Black);
		}
	}
}
