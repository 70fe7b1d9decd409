/*
 * Base control of every survey question. It paints the question's number and title with a
 * RichTextPainter in the font configured under its RootPath, shows the help text behind a
 * BitmapButton when the question asks for it, and places the input control that a subclass
 * returns from QuestionInputControl to the right of, to the left of, or under the title, as
 * input/layout says. LayoutControl indents by the question level, sizes the title, the input and
 * the help button, and fits the height to them. UpdateControl follows the question's enabled flag
 * in the results, and focus given to the control is passed on to the input control when that is
 * a tab stop. A question with bestpractices/visible shows a link after the help button that
 * opens the best-practices page at its bestpractices/identifier.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for SurveyItemControlQuestion.
	/// </summary>
	public class SurveyItemControlQuestion : SurveyItemControl
	{
		/// <summary>
		/// PAD is the margin around the question, GAP the space between title and input control,
		/// and INDENT the extra left margin per question level.
		/// </summary>
		private const int PAD = 4;
		private const int GAP = 8;
		private const int INDENT = 20;
		/// <summary>
		/// Looked up in the images folder; without them the help button is shown as a framed box.
		/// </summary>
		private const string HELP_BITMAP = "help.gif";
		private const string HELP_ROLLOVER_BITMAP = "helprollover.gif";

		private SurveyItemQuestion surveyItemQuestion;
		private RichTextPainter richTextPainter = new RichTextPainter();
		private InternationalFont font;
		/// <summary>
		/// Only created when help/visible is set.
		/// </summary>
		private BitmapButton helpBitmapButton;
		/// <summary>
		/// Only created when bestpractices/visible is set.
		/// </summary>
		private LinkLabel bestPracticesLinkLabel;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Only the designer layout is built here; surveyItemQuestion stays unset.
		/// </summary>
		public SurveyItemControlQuestion()
		{
			using (LayoutSuspender layoutSuspender = new LayoutSuspender(this, false))
			{
				InitializeComponent();
			}
		}

		/// <summary>
		/// Stores the question and adds the help button. LoadControl is left to the subclass, which
		/// runs it once its input control exists.
		/// </summary>
		public SurveyItemControlQuestion(SurveyItemQuestion surveyItemQuestion) : this()
		{
			using (LayoutSuspender layoutSuspender = new LayoutSuspender(this, false))
			{
				this.surveyItemQuestion = surveyItemQuestion;

				if (surveyItemQuestion.HelpVisible)
				{
					helpBitmapButton = new BitmapButton();
					helpBitmapButton.RolloverBitmap = GlobalContext.ApplicationManager.GetBitmapResource(HELP_ROLLOVER_BITMAP);
					helpBitmapButton.NormalBitmap = GlobalContext.ApplicationManager.GetBitmapResource(HELP_BITMAP);
					if (helpBitmapButton.NormalBitmap == null)
					{
						helpBitmapButton.BorderStyle = BorderStyle.FixedSingle;
					}
					helpBitmapButton.ToolTipText = surveyItemQuestion.HelpText;
					Controls.Add(helpBitmapButton);
				}

				if (surveyItemQuestion.BestPracticesVisible)
				{
					bestPracticesLinkLabel = new LinkLabel();
					bestPracticesLinkLabel.AutoSize = true;
					bestPracticesLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(bestPracticesLinkLabel_LinkClicked);
					Controls.Add(bestPracticesLinkLabel);
				}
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
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Name = "SurveyItemControlQuestion";
			this.Size = new System.Drawing.Size(560, 94);
		}
		#endregion

		/// <summary>
		/// A subquestion follows its parent question in the section and is paged together with it.
		/// </summary>
		public bool IsSubQuestion
		{
			get
			{
				return surveyItemQuestion != null && surveyItemQuestion.SubQuestion;
			}
		}

		/// <summary>
		/// A question is shown unless its visible flag in the results is stored as false.
		/// </summary>
		public bool IsQuestionVisible
		{
			get
			{
				if (surveyItemQuestion == null)
				{
					return true;
				}
				ResultBoolean visible = surveyItemQuestion.GetVisible();
				return visible == null || visible.Value;
			}
		}

		/// <summary>
		/// The control that takes the answer; null when the question has none, as for a compound
		/// question, which then shows only its title.
		/// </summary>
		protected virtual Control QuestionInputControl
		{
			get
			{
				return null;
			}
		}

		protected override string RootPath
		{
			get
			{
				return "/application/surveycontrol/question";
			}
		}

		/// <summary>
		/// The title starts PAD plus INDENT per level from the left and is at most
		/// title/maximumwidth wide. With layout Right the input control follows the title column,
		/// so without a maximum width it sits at the right edge; with Left it comes first and the
		/// title follows it; with Under it goes below the title. The help button sits right after
		/// the title column, or after the input control when help/layout is true. The height covers
		/// whichever part reaches lowest, plus PAD above and below.
		/// </summary>
		public override void LayoutControl(Graphics graphics, int width, int height)
		{
			base.LayoutControl(graphics, width, height);
			if (surveyItemQuestion == null)
			{
				return;
			}

			int left = PAD + surveyItemQuestion.Level * INDENT;
			int available = width - PAD - left;
			int maximumTitleWidth = surveyItemQuestion.MaximumTitleWidth;
			Control inputControl = QuestionInputControl;
			QuestionInputControlLayout layout = InputControlLayout;

			// Room taken by the help button beside the title and beside the input control.
			int titleButtonWidth = 0;
			int inputButtonWidth = 0;
			if (helpBitmapButton != null)
			{
				if (surveyItemQuestion.HelpLayout)
				{
					inputButtonWidth = helpBitmapButton.Width + PAD;
				}
				else
				{
					titleButtonWidth = helpBitmapButton.Width + PAD;
				}
			}
			if (bestPracticesLinkLabel != null)
			{
				titleButtonWidth += bestPracticesLinkLabel.Width + PAD;
			}

			// Survey item input controls (the check and radio lists) size themselves to a width:
			// input/width when given, else the whole row under the title or half of it beside it.
			if (inputControl is SurveyItemControl)
			{
				int inputWidth = surveyItemQuestion.InputWidth;
				int widthLimit = (layout == QuestionInputControlLayout.Under) ? available - inputButtonWidth : available / 2;
				if (inputWidth <= 0 || inputWidth > widthLimit)
				{
					inputWidth = widthLimit;
				}
				((SurveyItemControl)inputControl).LayoutControl(graphics, inputWidth, height);
			}

			int titleX = left;
			int titleWidth;
			Point inputLocation = new Point(left, PAD);
			if (inputControl == null || layout == QuestionInputControlLayout.Under)
			{
				titleWidth = Math.Min(maximumTitleWidth, available - titleButtonWidth);
			}
			else if (layout == QuestionInputControlLayout.Left)
			{
				titleX = left + inputControl.Width + inputButtonWidth + GAP;
				titleWidth = Math.Min(maximumTitleWidth, width - PAD - titleX - titleButtonWidth);
			}
			else
			{
				titleWidth = Math.Min(maximumTitleWidth, available - titleButtonWidth - GAP - inputControl.Width - inputButtonWidth);
				inputLocation.X = left + titleWidth + titleButtonWidth + GAP;
			}
			titleWidth = Math.Max(titleWidth, 0);

			// A box or list beside the title lines up its first row with the first title line: a
			// box is centred on it, a list starts at its top.
			int inputRowHeight = (inputControl == null || inputControl is SurveyItemControl) ? Font.Height : inputControl.Height;
			int titleY = PAD;
			if (inputControl != null && layout != QuestionInputControlLayout.Under)
			{
				titleY += LayoutUtility.CenterMinZero(Font.Height, inputRowHeight);
			}
			int titleHeight = richTextPainter.Layout(graphics, Font, titleX, titleY, titleWidth, height);
			int bottom = titleY + titleHeight;

			if (inputControl != null)
			{
				if (layout == QuestionInputControlLayout.Under && titleHeight > 0)
				{
					inputLocation.Y = bottom + GAP;
				}
				inputControl.Location = inputLocation;
				bottom = Math.Max(bottom, inputControl.Bottom);
			}

			// The best-practices link follows the title column, after the help button when that
			// sits there too.
			int linkX = titleX + titleWidth + PAD;
			if (helpBitmapButton != null)
			{
				if (inputButtonWidth > 0 && inputControl != null)
				{
					helpBitmapButton.Location = new Point(inputControl.Right + PAD, inputControl.Top + LayoutUtility.CenterMinZero(helpBitmapButton.Height, inputRowHeight));
				}
				else
				{
					helpBitmapButton.Location = new Point(titleX + titleWidth + PAD, titleY + LayoutUtility.CenterMinZero(helpBitmapButton.Height, Font.Height));
					linkX = helpBitmapButton.Right + PAD;
				}
				bottom = Math.Max(bottom, helpBitmapButton.Bottom);
			}

			if (bestPracticesLinkLabel != null)
			{
				bestPracticesLinkLabel.Location = new Point(linkX, titleY);
				bottom = Math.Max(bottom, bestPracticesLinkLabel.Bottom);
			}

			Height = bottom + PAD;
		}

		protected override void LoadControl()
		{
			base.LoadControl();
			font = GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalFont(XPathUtility.Combine(RootPath, "font"));
		}

		/// <summary>
		/// Re-reads the title in the current culture and enables the control unless the question's
		/// enabled flag is stored as false.
		/// </summary>
		public override void UpdateControl()
		{
			base.UpdateControl();
			if (surveyItemQuestion == null)
			{
				return;
			}

			Font = font;
			string number = surveyItemQuestion.Number;
			string title = surveyItemQuestion.Title;
			richTextPainter.Text = StringUtility.IsEmpty(number) ? title : number + " " + title;
			if (bestPracticesLinkLabel != null)
			{
				bestPracticesLinkLabel.Text = GlobalContext.ApplicationManager.GetInternationalString("bestpractices");
			}

			ResultBoolean enabled = surveyItemQuestion.GetEnabled();
			bool questionEnabled = enabled == null || enabled.Value;
			if (Enabled != questionEnabled)
			{
				Enabled = questionEnabled;
			}
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (surveyItemQuestion == null)
			{
				return;
			}
			richTextPainter.Paint(e.Graphics, Font, Enabled ? Color.Black : SystemColors.GrayText);
		}

		/// <summary>
		/// Focus given to the question goes on to its input control when that is a tab stop; the
		/// radio list is none, as a radio button that gets focus while none is ticked ticks itself,
		/// which would store an answer the user never chose.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			if (QuestionInputControl != null && QuestionInputControl.TabStop)
			{
				QuestionInputControl.Focus();
			}
		}

		/// <summary>
		/// Opens the best-practices page at the question's category.
		/// </summary>
		private void bestPracticesLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			GlobalContext.ApplicationManager.PerformCommand("BestPractices", surveyItemQuestion.BestPracticesIdentifier);
		}

		/// <summary>
		/// Tabbing into the question makes it the survey's active control, which validates the box
		/// being left; only when that succeeds does focus go on into the question's own controls.
		/// Going on regardless would validate the box again for every control on the way down.
		/// </summary>
		protected override void Select(bool directed, bool forward)
		{
			base.Select(false, forward);
			ContainerControl parent = Parent == null ? null : Parent.GetContainerControl() as ContainerControl;
			if (directed && (parent == null || parent.ActiveControl == this))
			{
				SelectNextControl(null, forward, true, true, false);
			}
		}

		/// <summary>
		/// input/layout names a QuestionInputControlLayout value, in any case; blank means Right.
		/// </summary>
		private QuestionInputControlLayout InputControlLayout
		{
			get
			{
				string inputLayout = surveyItemQuestion.InputLayout;
				if (StringUtility.IsEmpty(inputLayout))
				{
					return QuestionInputControlLayout.Right;
				}
				return (QuestionInputControlLayout)Enum.Parse(typeof(QuestionInputControlLayout), inputLayout, true);
			}
		}
	}
}
