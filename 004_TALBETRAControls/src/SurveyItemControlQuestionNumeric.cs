/*
 * Builds the entry area for a numeric question: a panel holding a main text box, plus an override
 * box when the question allows overriding and an applies checkbox when it has that flag. The
 * question constructor creates the boxes, filters keys and hooks validation, then LoadControl
 * fills them through UpdateControl. The question's ResultChanged event, and the survey's
 * CurrencyChanged event for currency questions, re-run UpdateControl so the boxes track the model.
 * Validation writes text back from the main box only when there is no override, and from the
 * override box otherwise. The checkbox toggles by hand and enables or disables both boxes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for SurveyItemControlQuestionNumeric.
	/// </summary>
	public class SurveyItemControlQuestionNumeric : SurveyItemControlQuestion
	{
		private SurveyItemQuestionNumeric surveyItemQuestionNumeric;
		private Panel panelInputControl;
		private CheckBox checkBoxApplies;
		private TextBoxControl textBoxControlInput;
		private TextBoxControl textBoxControlOverride;
		/// <summary>
		/// Shared tint for every box made read-only below.
		/// </summary>
		private static Color readonlyBackgroundColor = Color.FromArgb(240, 248, 234);
		
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		/// <summary>
		/// Builds only the designer layout; the panel, boxes and question field stay unset, since
		/// only the question constructor creates them.
		/// </summary>
		public SurveyItemControlQuestionNumeric()
		{
			using (LayoutSuspender layoutSuspender = new LayoutSuspender(this, false))
			{
				InitializeComponent();
			}
		}

		public SurveyItemControlQuestionNumeric(SurveyItemQuestionNumeric surveyItemQuestionNumeric)
			: base(surveyItemQuestionNumeric)
		{
			using (LayoutSuspender layoutSuspender = new LayoutSuspender(this, false))
			{
				InitializeComponent();
				// Stored before the child controls are built, because their handlers and
				// UpdateControl read it.
				this.surveyItemQuestionNumeric = surveyItemQuestionNumeric;
				
				// panelInputControl
				panelInputControl = new Panel();
				// Focus that lands on the panel is forwarded to the main box.
				panelInputControl.GotFocus += new EventHandler(panelInputControl_GotFocus);
				panelInputControl.Width = surveyItemQuestionNumeric.InputWidth;
				Controls.Add(panelInputControl);

				textBoxControlInput = new TextBoxControl();
				textBoxControlInput.BackColor = SystemColors.Window;
				textBoxControlInput.HighlightColor = Color.FromArgb(254, 252, 212);
				textBoxControlInput.MaxLength = 40;
				textBoxControlInput.TabIndex = 0;
				// Required questions highlight the empty main box, unless the override branch
				// below turns this off.
				textBoxControlInput.HighlightWhenEmpty = surveyItemQuestionNumeric.InputRequired;
				textBoxControlInput.KeyPress +=new KeyPressEventHandler(textBoxControlInput_KeyPress);
				textBoxControlInput.Validating += new CancelEventHandler(textBoxControlInput_Validating);
				panelInputControl.Controls.Add(textBoxControlInput);
				
				// This handles the case that the input value is overridable
				if ( surveyItemQuestionNumeric.InputOverride == true )
				{
					// In override mode the main value is display-only: the box is read-only, focus
					// is sent on to the override box, and its Validating handler returns at once.
					textBoxControlInput.ReadOnly = true;
					textBoxControlInput.BackgroundColor = readonlyBackgroundColor;
					textBoxControlInput.HighlightWhenEmpty = false;
					textBoxControlInput.GotFocus += new EventHandler(textBoxControlInput_GotFocus);
					
					// textBoxControlOverride;
					textBoxControlOverride = new TextBoxControl();
					textBoxControlOverride.BackColor = SystemColors.Window;
					textBoxControlOverride.HighlightColor = Color.FromArgb(254, 252, 212);
					textBoxControlOverride.MaxLength = 40;
					textBoxControlOverride.TabIndex = 0;
					textBoxControlOverride.HighlightWhenEmpty = false;
					textBoxControlOverride.KeyPress += new KeyPressEventHandler(textBoxControlOverride_KeyPress);
					textBoxControlOverride.Validating += new CancelEventHandler(textBoxControlOverride_Validating);
					
					// If InputOverride is true then the textBoxControlOverride needs
					// separately to deal with readonly
					if
						( surveyItemQuestionNumeric.InputReadOnly == true )
					{
						textBoxControlOverride.ReadOnly = true;
						textBoxControlOverride.BackgroundColor = readonlyBackgroundColor;
					}
					panelInputControl.Controls.Add(textBoxControlOverride);
				}
				// If InputOverride is false but InputReadOnly true then
				// this can be dealt with by textBoxControlInput
				else if
				  ( surveyItemQuestionNumeric.InputReadOnly == true )
				{
					// Nothing in the control can be edited, so the whole control leaves the tab
					// order.
					TabStop = false;
					textBoxControlInput.ReadOnly = true;
					textBoxControlInput.BackgroundColor = readonlyBackgroundColor;
				}

				// checkBoxApplies
				if (surveyItemQuestionNumeric.InputApplies)
				{
					checkBoxApplies = new CheckBox();
					// AutoCheck is off, so only the Click handler flips Checked, and it stores the
					// new state in the same step.
					checkBoxApplies.AutoCheck = false;
					checkBoxApplies.FlatStyle = FlatStyle.Standard;
					checkBoxApplies.Size = new Size(14, 14);
					checkBoxApplies.TabStop = false;
					checkBoxApplies.Click +=new EventHandler(checkBoxApplies_Click);
					panelInputControl.Controls.Add(checkBoxApplies);
				}

				// Panel height follows the main box plus one pixel; its width came from
				// InputWidth.
				panelInputControl.Height = textBoxControlInput.Height + 1;

				surveyItemQuestionNumeric.ResultChanged += new EventHandler(surveyItemQuestionNumeric_ResultChanged);
				if (surveyItemQuestionNumeric is SurveyItemQuestionCurrency)
				{
					// Currency questions also redraw their values whenever the survey's currency
					// changes.
					surveyItemQuestionNumeric.Survey.SurveyResults.CurrencyChanged += new EventHandler(SurveyResults_CurrencyChanged);
				}
				panelInputControl.Layout += new LayoutEventHandler(panelInputControl_Layout);
					
				// Runs last, once every box exists and every event is wired, because UpdateControl
				// reads them all.
				LoadControl();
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
				if (surveyItemQuestionNumeric != null)
				{
					surveyItemQuestionNumeric.ResultChanged -= new EventHandler(surveyItemQuestionNumeric_ResultChanged);
					if (surveyItemQuestionNumeric is SurveyItemQuestionCurrency)
						surveyItemQuestionNumeric.Survey.SurveyResults.CurrencyChanged -= new EventHandler(SurveyResults_CurrencyChanged);
				}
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
			this.SuspendLayout();
			// 
			// SurveyItemControlQuestionNumeric
			// 
			this.BackColor = SystemColors.Control;
			this.Name = "SurveyItemControlQuestionNumeric";
			this.Size = new System.Drawing.Size(560, 94);
			this.ResumeLayout(false);
		}
		#endregion

		public override void LayoutControl(Graphics graphics, int width, int height)
		{
			base.LayoutControl(graphics, width, height);
		}

		/// <summary>
		/// Gives the base class the whole panel, covering the checkbox and both boxes, rather than
		/// a single box.
		/// </summary>
		protected override Control QuestionInputControl
		{
			get
			{
				return panelInputControl;
			}
		}
		
		protected override void LoadControl()
		{
			base.LoadControl();
			UpdateControl();
		}

		public override void UpdateControl()
		{
			base.UpdateControl();
			
			textBoxControlInput.Text = surveyItemQuestionNumeric.GetResultString();
			if (surveyItemQuestionNumeric.InputOverride == true)
			{
				// The override box exists only in override mode, hence the guard.
				textBoxControlOverride.Text = surveyItemQuestionNumeric.GetOverrideResultString();
			}
			
			if (surveyItemQuestionNumeric.InputApplies)
			{
				bool applies;
				ResultBoolean appliesResult = surveyItemQuestionNumeric.GetAppliesResult();
				// An unset applies result is stored as false, so model and checkbox agree and the
				// boxes start disabled.
				if (appliesResult == null)
				{
					applies = false;
					surveyItemQuestionNumeric.SetAppliesResult(false);
				}
				else
				{
					applies = appliesResult.Value;
				}
				
				// Assigns only on a real change.
				if (checkBoxApplies.Checked != applies)
				{
					checkBoxApplies.Checked = applies;
				}
				UpdateAppliesUIState();
			}
		}

		private void surveyItemQuestionNumeric_ResultChanged(object sender, EventArgs e)
		{
			UpdateControl();
		}
		
		private void panelInputControl_Layout(object sender, LayoutEventArgs e)
		{
			// The checkbox sits at the left, centred vertically, and pushes the boxes right by its
			// width plus 10. With a 200-wide panel and a 14-wide checkbox, left is 24, the main
			// box is (200-24)/2-5 = 83 wide, and the override box starts at 107+10 = 117 and is
			// 200-107-10 = 83 wide.
			int left = 0;

			if (checkBoxApplies != null)
			{
				checkBoxApplies.Location = new Point(0, LayoutUtility.CenterMinZero(checkBoxApplies.Height, panelInputControl.Height));
				left += checkBoxApplies.Width + 10;
			}
			
			// This handles the opverride case

			if
				( textBoxControlOverride != null )
			{
				textBoxControlInput.Bounds = new Rectangle(left, 0, (panelInputControl.Width - left) / 2  - 5, textBoxControlInput.Height);
				textBoxControlOverride.Bounds = new Rectangle(textBoxControlInput.Right + 10, 0, panelInputControl.Width - textBoxControlInput.Right - 10, textBoxControlOverride.Height);
			}
			else
				textBoxControlInput.Bounds = new Rectangle(left, 0, panelInputControl.ClientRectangle.Width - left, panelInputControl.ClientRectangle.Height);
		}

		private void checkBoxApplies_Click(object sender, EventArgs e)
		{
			// The check is flipped by hand because AutoCheck is off, and the new state is then
			// written to the question.
			checkBoxApplies.Checked = ! checkBoxApplies.Checked;
			
			surveyItemQuestionNumeric.SetAppliesResult(checkBoxApplies.Checked);
			// if the not applies has been checked then we need to make sure that
			// the value is cleared.
			if ( checkBoxApplies.Checked == false )
			{
				if ( surveyItemQuestionNumeric.InputOverride == true )
				{
					surveyItemQuestionNumeric.ClearOverrideResult();
				}
				else
				{
					surveyItemQuestionNumeric.ClearResult();
				}
			}
			UpdateAppliesUIState();
			
			if
				( checkBoxApplies.Checked == true )
			{
				// After checking, the cursor moves to the override box when there is one.
				if (textBoxControlOverride != null)
				{
					textBoxControlOverride.Focus();
				}
			}
		}

		private void textBoxControlInput_Validating(object sender, CancelEventArgs e)
		{
			// In override mode the main box is read-only, so there is nothing to store.
			if (surveyItemQuestionNumeric.InputOverride)
			{
				return;
			}
			
			string value = textBoxControlInput.Text;
			// Empty text clears the result. Otherwise SetResultString parses the text, and a false
			// return cancels validation, so focus stays in the box until the text is accepted.
			if (StringUtility.IsEmpty(value))
			{
				surveyItemQuestionNumeric.ClearResult();
			}
			else if (surveyItemQuestionNumeric.SetResultString(FindForm(), value) == false)
			{
				e.Cancel = true;
			}
		}

		private void textBoxControlInput_GotFocus(object sender, EventArgs e)
		{
			// Passes focus from the read-only main box on to the override box.
			if (textBoxControlOverride != null)
			{
				textBoxControlOverride.Focus();
			}
		}

		private void textBoxControlOverride_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Keys that IsKeyValid rejects are marked handled, so they never reach the text.
			if (! (surveyItemQuestionNumeric.IsKeyValid(e.KeyChar)))
			{
				e.Handled = true;
			}
		}

		private void textBoxControlOverride_Validating(object sender, CancelEventArgs e)
		{
			if (! surveyItemQuestionNumeric.InputOverride)
			{
				return;
			}

			string value = textBoxControlOverride.Text;
			if (StringUtility.IsEmpty(value))
			{
				surveyItemQuestionNumeric.ClearOverrideResult();
			}
			else if ( surveyItemQuestionNumeric.SetOverrideResultString(FindForm(), value) == false)
			{
				e.Cancel = true;
			}
		}

		private void textBoxControlInput_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (!(surveyItemQuestionNumeric.IsKeyValid(e.KeyChar)))
			{
				e.Handled = true;
			}
		}

		private void panelInputControl_GotFocus(object sender, EventArgs e)
		{
			textBoxControlInput.Focus();
		}
	
		private void SurveyResults_CurrencyChanged(object sender, EventArgs e)
		{
			UpdateControl();
		}

		/// <summary>
		/// Both boxes follow the checkbox's state. This is reached only when InputApplies is true,
		/// the only case in which checkBoxApplies exists.
		/// </summary>
		private void UpdateAppliesUIState()
		{
			textBoxControlInput.Enabled = checkBoxApplies.Checked;
			if (textBoxControlOverride != null)
			{
				textBoxControlOverride.Enabled = checkBoxApplies.Checked;
			}
		}
	}
}
