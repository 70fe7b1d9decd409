/*
 * Hosts a survey as a sequence of pages inside one control. At construction the survey's section
 * tree is flattened depth-first into a list of entries. Each entry pairs an item control with the
 * section that directly holds it, and the list's indexes are the paging coordinates.
 * AdjustCurrentPage runs on every layout and page change: it fills the area below the two title
 * lines, starting at the top index, until the section changes or the height runs out, then records
 * the bottom index and hides everything else. Back, Next, navigator clicks and culture changes
 * move the top index or trigger a relayout, which re-paginates. Results are saved on each
 * adjustment, and Print captures the control's pixels and scales them onto one printed page.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using TALBETRA.Utility;
using System.Drawing.Printing;
using System.Runtime.InteropServices;


namespace TALBETRA.Controls
{
	public class SurveyControl : ApplicationControl
	{
		/// <summary>
		/// Win32 GDI block transfer, used by ActionPrintPage to copy the control's on-screen pixels
		/// from its device context into a bitmap's device context.
		/// </summary>
		[DllImport("gdi32.dll")]   
		public static extern bool BitBlt(IntPtr hdcDest, // handle to destination DC   
			int nXDest,  // x-coord of destination upper-left corner   
			int nYDest,  // y-coord of destination upper-left corner   
			int nWidth,  // width of destination rectangle   
			int nHeight, // height of destination rectangle   
			IntPtr hdcSrc,  // handle to source DC   
			int nXSrc,   // x-coordinate of source upper-left corner   
			int nYSrc,   // y-coordinate of source upper-left corner   
			System.Int32 dwRop  // raster operation code   
			);   

		// BitBlt dwRop parameter   
		public const int SRCCOPY = 0x00CC0020;
		
		/// <summary>
		/// Shared by both title lines in OnPaint: NoWrap plus LineLimit keeps each on a single line
		/// and leaves out a line that does not fit whole in its rectangle.
		/// </summary>
		private static StringFormat titleStringFormat;
		
		private Survey survey;
		
		/// <summary>
		/// Set by AdjustCurrentPage from the current top entry's section and drawn by OnPaint.
		/// </summary>
		private InternationalString sectionTitle;
		/// <summary>
		/// Loaded from the surveytitle keys, although it styles the section title line.
		/// </summary>
		private InternationalFont sectionTitleFont;
		private Color sectionTitleTextColor;
		/// <summary>
		/// Drawn on the second line, below the section title.
		/// </summary>
		private InternationalString sectionName;
		/// <summary>
		/// Loaded from the sectiontitle keys, although it styles the section name line.
		/// </summary>
		private InternationalFont sectionNameFont;
		private Color sectionNameTextColor;
		
		/// <summary>
		/// Inclusive range of entry indexes shown on the current page. Only the top index is chosen
		/// by navigation; AdjustCurrentPage derives the bottom index from it.
		/// </summary>
		private int topSurveyItemControlEntryIndex;
		private int bottomSurveyItemControlEntryIndex;
		
		private InternationalString backText;
		private InternationalString nextText;
		private InternationalString printText;
		private InternationalString finishText;

		public Button buttonPrint;
		public Button buttonBack;
		public Button buttonNext;
		/// <summary>
		/// Spacing read from configuration. It sets the margins, the gap between the two title
		/// lines and the items, and the spacing around the buttons.
		/// </summary>
		public int layoutPad;

		/// <summary>
		/// Print, Back and Next together, passed as a group to ResizeButtons.
		/// </summary>
		private ArrayList buttons = new ArrayList();

		/// <summary>
		/// Only read when choosing between the finish and next texts for the Next button.
		/// </summary>
		private bool showFinishButton;

		/// <summary>
		/// One entry per run of consecutive page entries that share a section shown in the
		/// navigator. It is null, not empty, when there are none.
		/// </summary>
		private NavigatorSectionEntry[] navigatorSectionEntryArray;

		/// <summary>
		/// Snapshot kept between the capture in ActionPrintPage and the PrintPage handler that
		/// draws it.
		/// </summary>
		private Bitmap screenCaptureBitmap;

		/// <summary>
		/// Raised by ActionExit after the results are saved, when Next is pressed on the last page.
		/// </summary>
		public event EventHandler Finished;

		static SurveyControl()
		{
			titleStringFormat = new StringFormat();
			titleStringFormat.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit;
		}

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Flattened survey entries in depth-first survey order; a position in this list is what
		/// the top and bottom indexes refer to.
		/// </summary>
		private ArrayList surveyItemControlEntryArrayList = new ArrayList();
		/// <summary>
		/// Lets OnPaint set the initial focus exactly once.
		/// </summary>
		private bool firstPaint = true;

		/// <summary>
		/// Sets only the designer defaults; the survey constructor chains through it.
		/// </summary>
		public SurveyControl()
		{
			using(new LayoutSuspender(this, false))
			{
				InitializeComponent();
			}
		}

		/// <summary>
		/// The order of steps matters here. The item controls are built before the buttons, and the
		/// buttons must exist before LoadControl, because LoadControl sets their widths and its
		/// closing UpdateControl sets their texts and lays them out.
		/// </summary>
		public SurveyControl(Survey survey, bool showFinishButton) : this()
		{
			using (new LayoutSuspender(this, false))
			{
				if (survey == null)
				{
					throw new ArgumentNullException("survey", "Survey cannot be null.");
				}

				this.survey = survey;
				this.showFinishButton = showFinishButton;

				LoadSurvey();

				// TabIndex values give the tab order Next, Back, Print, after any control with a
				// lower index.
				buttonPrint = new Button();
				buttonPrint.FlatStyle = FlatStyle.System;
				buttonPrint.TabIndex = 2001;
				buttonPrint.Click += new EventHandler(buttonPrint_Click);
				this.Controls.Add(buttonPrint);

				buttonBack = new Button();
				buttonBack.FlatStyle = FlatStyle.System;
				buttonBack.TabIndex = 2000;
				buttonBack.Click += new EventHandler(buttonBack_Click);
				this.Controls.Add(buttonBack);
                
				buttonNext = new Button();
				buttonNext.FlatStyle = FlatStyle.System;
				buttonNext.TabIndex = 1999;
				buttonNext.Click += new EventHandler(buttonNext_Click);
				this.Controls.Add(buttonNext);

				buttons.Add(buttonPrint);
				buttons.Add(buttonBack);
				buttons.Add(buttonNext);

				// Subscribed here and removed in Dispose, so that a culture change reapplies texts
				// and layout.
				GlobalContext.ApplicationManager.CurrentCultureChanged += new EventHandler(ApplicationManager_CurrentCultureChanged);

				LoadControl();
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// The handler is removed with a new delegate instance, which still works because
				// delegates compare equal by target and method. Without this, the application
				// manager would keep referencing the control and calling UpdateControl after
				// disposal.
				surveyItemControlEntryArrayList.Clear();
				GlobalContext.ApplicationManager.CurrentCultureChanged -= new EventHandler(ApplicationManager_CurrentCultureChanged);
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
            this.BackColor = Color.White;
			this.Name = "SurveyControl";
			this.Size = new System.Drawing.Size(416, 432);

		}
		#endregion

		public Survey Survey
		{
			get
			{
				return survey;
			}
		}

		public NavigatorSectionEntry[] NavigatorSectionEntries
		{
			get
			{
				return navigatorSectionEntryArray;
			}
		}

		#region Construction helpers

		/// <summary>
		/// Refreshes every item control, reapplies the three button texts, resizes the buttons to
		/// fit them, then forces a relayout, which re-paginates, and a full repaint.
		/// </summary>
		public override void UpdateControl()
		{
			base.UpdateControl ();
			
			foreach (SurveyItemControlEntry surveyItemControlEntry in surveyItemControlEntryArrayList)
			{
				surveyItemControlEntry.SurveyItemControl.UpdateControl();
			}
			
			buttonPrint.Text = printText;
			buttonBack.Text = backText;
			buttonNext.Text = nextText;

			using(new LayoutSuspender(this, false))
			using(Graphics graphics = Graphics.FromHwnd(Handle))
			{
				// Graphics.FromHwnd uses Handle, so the window handle is created here if it does
				// not exist yet.
				FileManagerControl.ResizeButtons(buttons, graphics);
			}

			PerformLayout();
			Invalidate(true);
		}

		/// <summary>
		/// Root of every configuration lookup in LoadControl.
		/// </summary>
		protected override string RootPath
		{
			get { return "/application/surveycontrol"; }
		}

		protected override void LoadControl()
		{
			base.LoadControl();

			// Every value comes from the application definition under RootPath. Back and Next get
			// fixed widths from it, while Print is left to ResizeButtons.
			layoutPad = GlobalContext.ApplicationManager.ApplicationDefinition.GetInt32(XPathUtility.Combine(RootPath, "layout/pad"));

			backText = GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalString(XPathUtility.Combine(RootPath, "backbutton/text"));
			nextText = GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalString(XPathUtility.Combine(RootPath, "nextbutton/text"));
			printText = GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalString(XPathUtility.Combine(RootPath, "printbutton/text"));
			finishText = GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalString(XPathUtility.Combine(RootPath, "finishbutton/text"));
			buttonBack.Width = GlobalContext.ApplicationManager.ApplicationDefinition.GetInt32(XPathUtility.Combine(RootPath, "backbutton/width"));
			buttonNext.Width = GlobalContext.ApplicationManager.ApplicationDefinition.GetInt32(XPathUtility.Combine(RootPath, "nextbutton/width"));

			sectionTitleFont = GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalFont(XPathUtility.Combine(RootPath, "surveytitle/font"));
			sectionTitleTextColor = GlobalContext.ApplicationManager.ApplicationDefinition.GetColor(XPathUtility.Combine(RootPath, "surveytitle/textcolor"));

			sectionNameFont = GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalFont(XPathUtility.Combine(RootPath, "sectiontitle/font"));
			sectionNameTextColor = GlobalContext.ApplicationManager.ApplicationDefinition.GetColor(XPathUtility.Combine(RootPath, "sectiontitle/textcolor"));

			UpdateControl();
		}

		protected virtual void OnFinished(EventArgs e)
		{
			if (Finished != null)
			{
				Finished(this, e);
			}
		}

		#endregion
		#region Control overrides

		/// <summary>
		/// Each item control first measures itself against the available item area. The page is
		/// then rebuilt from the current top index, and only then are the buttons placed, because
		/// pagination may change which buttons are visible.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);

			Rectangle layoutRectangle = SurveyItemsLayoutRectangle;
            using (Graphics g = CreateGraphics())
			{
				foreach (SurveyItemControlEntry surveyItemControlEntry in surveyItemControlEntryArrayList)
				{
					surveyItemControlEntry.SurveyItemControl.LayoutControl(g, layoutRectangle.Width, layoutRectangle.Height);
				}
			}
			AdjustCurrentPage();

			// Print sits at the bottom left. Next is right-aligned, and Back sits one pad to the
			// left of whichever visible button is rightmost. For example, with Width 416, pad 8
			// and Next 75 wide, Next.Left is 333 and Back ends at x 325.
			buttonPrint.Location = new Point(layoutPad,Height - buttonPrint.Height - layoutPad);

            int right = Width - layoutPad;

			if (buttonNext.Visible)
			{
				buttonNext.Location = new Point(right - buttonNext.Width,Height - buttonNext.Height - layoutPad);
				right = buttonNext.Left - layoutPad;
			}

			if (buttonBack.Visible)
			{
				buttonBack.Location = new Point(right - buttonBack.Width,Height - buttonBack.Height - layoutPad);
			}
		}

		/// <summary>
		/// The section title goes at (pad, pad). The section name goes 3 pixels further right and
		/// half a pad below the title, so with pad 8 and font heights 20 and 16 the name spans y 32
		/// to 48. The item area still starts at 60, which leaves a full pad as the gap.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			Rectangle titleRectangle = new System.Drawing.Rectangle(layoutPad,layoutPad,Width - layoutPad * 2,sectionTitleFont.Font.Height);

			using (SolidBrush titleBrush = new SolidBrush(sectionTitleTextColor))
			{
				e.Graphics.DrawString(sectionTitle, sectionTitleFont, titleBrush, titleRectangle, titleStringFormat);
			}

			Rectangle sectionRectangle = new System.Drawing.Rectangle(layoutPad+3,titleRectangle.Bottom + layoutPad / 2,Width - layoutPad * 2,sectionNameFont.Font.Height);

			using (SolidBrush sectionBrush = new SolidBrush(sectionNameTextColor))
			{
				e.Graphics.DrawString(sectionName, sectionNameFont, sectionBrush, sectionRectangle, titleStringFormat);
			}

			// Runs once, on the first paint, after the first page has been laid out.
			if (firstPaint)
			{
				firstPaint = false;

				FocusFirstSurveyItemControlQuestion();
			}
		}

		#endregion

		#region Private helpers

		private int SurveyItemControlEntryCount
		{
			get
			{
				return surveyItemControlEntryArrayList.Count;
			}
		}

		/// <summary>
		/// Section of the top entry, which drives both the page break and the titles. It needs at
		/// least one entry, otherwise the list index throws.
		/// </summary>
		private SurveyItemSection CurrentSurveyItemSection
		{
			get
			{
				return GetSurveyItemControlEntry(topSurveyItemControlEntryIndex).SurveyItemSection;
			}
		}

		/// <summary>
		/// The item area sits between the two title lines and the button row. With pad 8, font
		/// heights 20 and 16, Height 432 and a button 23 high, top is 8+20+8+16+8 = 60 and the
		/// height is 432-60-(23+16) = 333.
		/// </summary>
		private Rectangle SurveyItemsLayoutRectangle
		{
			get
			{
				int top = layoutPad + 
					sectionTitleFont.Font.Height + 
					layoutPad + 
					sectionNameFont.Font.Height + 
					layoutPad;

				return new Rectangle(
					   layoutPad, 
					   top, 
					   Width - layoutPad * 2, 
					   Height - top - (buttonNext.Height + layoutPad * 2));
			}
		}

		/// <summary>
		/// True when the page reaches the final entry, which makes Next finish instead of advance.
		/// </summary>
		private bool LastPage
		{
			get
			{
				return bottomSurveyItemControlEntryIndex == SurveyItemControlEntryCount - 1;
			}
		}

		#endregion

		#region Private section loaders

		/// <summary>
		/// Builds every item control once, adds them to Controls, then derives the navigator
		/// entries from the finished list. Results loading is wrapped in BeginUpdate and EndUpdate
		/// on the survey results.
		/// </summary>
		private void LoadSurvey()
		{
			if (survey == null)
			{
				throw new InvalidOperationException("A survey definition file is not open.");
			}

			survey.SurveyResults.BeginUpdate();

			LoadSurveyItemSection(survey.MainSurveyItemSection);

			foreach (SurveyItemControlEntry entry in surveyItemControlEntryArrayList)
			{
				Controls.Add(entry.SurveyItemControl);
			}

			ArrayList navigatorSectionList = new ArrayList();
			SurveyItemSection lastSection = null;
			foreach (SurveyItemControlEntry entry in surveyItemControlEntryArrayList)
			{
				// A navigator entry starts wherever the section changes between neighbouring
				// entries. If section A holds a1, subsection B and then a2, the entries run A, B,
				// A, so A appears twice. A section that directly holds no items gets no navigator
				// entry at all.
				if (lastSection != entry.SurveyItemSection)
				{
					if (entry.SurveyItemSection.ShowInNavigator)
					{
						NavigatorSectionEntry navigatorSectionEntry = new NavigatorSectionEntry();
						// Level 1 maps to indent 0.
						navigatorSectionEntry.IndentLevel = entry.SurveyItemSection.Level - 1;
						navigatorSectionEntry.Text = entry.SurveyItemSection.Name;
						navigatorSectionEntry.Tag = entry.SurveyItemSection;
						navigatorSectionEntry.Clicked += new EventHandler(navigatorSectionEntry_Clicked);
						navigatorSectionList.Add(navigatorSectionEntry);
					}

					lastSection = entry.SurveyItemSection;
				}
			}

			survey.SurveyResults.EndUpdate();

			if (navigatorSectionList.Count == 0)
			{
				navigatorSectionEntryArray = null;
			}
			else
			{
                navigatorSectionEntryArray = (NavigatorSectionEntry[])(navigatorSectionList.ToArray(typeof(NavigatorSectionEntry)));
			}
		}

		/// <summary>
		/// Recursive depth-first walk that keeps survey order. A nested section adds no entry of
		/// its own, only its items, and each item is tagged with its immediate section. Item types
		/// not matched below are skipped.
		/// </summary>
		private void LoadSurveyItemSection(SurveyItemSection surveyItemSection)
		{
			if (surveyItemSection == null)
			{
				throw new ArgumentNullException("surveyItemSection");
			}

			for (int surveyItemIndex = 0; surveyItemIndex < surveyItemSection.SurveyItemCount; surveyItemIndex++)
			{
				SurveyItem surveyItem = surveyItemSection.GetSurveyItem(surveyItemIndex);

				// section
				if (surveyItem is SurveyItemSection)
				{
					LoadSurveyItemSection(surveyItem as SurveyItemSection);		
				}
					// explanation
				else if (surveyItem is SurveyItemExplanation)
				{
					LoadSurveyItemExplanation(surveyItemSection, surveyItem as SurveyItemExplanation);
				}
					// question
				else if (surveyItem is SurveyItemQuestion)
				{
					LoadSurveyItemQuestion(surveyItemSection, surveyItem as SurveyItemQuestion);
				}
					// report
				else if (surveyItem is SurveyItemReport)
				{
					LoadSurveyItemReport(surveyItemSection, surveyItem as SurveyItemReport);
				}
			}
		}

		private void LoadSurveyItemExplanation(SurveyItemSection surveyItemSection, SurveyItemExplanation surveyItemExplanation)
		{
			SurveyItemControlExplanation surveyItemControlExplanation = new SurveyItemControlExplanation(surveyItemExplanation);
			surveyItemControlEntryArrayList.Add(new SurveyItemControlEntry(surveyItemSection, surveyItemControlExplanation));
		}

		/// <summary>
		/// A text question is checked on its own, and the rest form an else-if chain; a question
		/// type not listed adds no entry.
		/// </summary>
		private void LoadSurveyItemQuestion(SurveyItemSection surveyItemSection, SurveyItemQuestion surveyItemQuestion)
		{
			// free-format text
			if (surveyItemQuestion is SurveyItemQuestionText)
			{
				SurveyItemControlQuestionText surveyItemControlQuestionText = new SurveyItemControlQuestionText(surveyItemQuestion as SurveyItemQuestionText);
				surveyItemControlEntryArrayList.Add(new SurveyItemControlEntry(surveyItemSection, surveyItemControlQuestionText));
			}

			// numeric 
			if (surveyItemQuestion is SurveyItemQuestionNumeric)
			{
				SurveyItemControlQuestionNumeric surveyItemControlQuestionNumeric = new SurveyItemControlQuestionNumeric(surveyItemQuestion as SurveyItemQuestionNumeric);
				surveyItemControlEntryArrayList.Add(new SurveyItemControlEntry(surveyItemSection, surveyItemControlQuestionNumeric));
			}
				// dropdown
			else if (surveyItemQuestion is SurveyItemQuestionDropDownList)
			{
				SurveyItemControlQuestionDropDownList surveyItemControlQuestionDropDownList = new SurveyItemControlQuestionDropDownList(surveyItemQuestion as SurveyItemQuestionDropDownList);
				surveyItemControlEntryArrayList.Add(new SurveyItemControlEntry(surveyItemSection, surveyItemControlQuestionDropDownList));
			}
				// multi check
			else if (surveyItemQuestion is SurveyItemQuestionMultiCheck)
			{
				SurveyItemControlQuestionMultiCheck surveyItemControlQuestionMultiCheck = new SurveyItemControlQuestionMultiCheck(surveyItemQuestion as SurveyItemQuestionMultiCheck);
				surveyItemControlEntryArrayList.Add(new SurveyItemControlEntry(surveyItemSection, surveyItemControlQuestionMultiCheck));
			}
				// multi radio
			else if (surveyItemQuestion is SurveyItemQuestionMultiRadio)
			{
				SurveyItemControlQuestionMultiRadio surveyItemControlQuestionMultiRadio = new SurveyItemControlQuestionMultiRadio(surveyItemQuestion as SurveyItemQuestionMultiRadio);
				surveyItemControlEntryArrayList.Add(new SurveyItemControlEntry(surveyItemSection, surveyItemControlQuestionMultiRadio));
			}
				// compound
			else if (surveyItemQuestion is SurveyItemQuestionCompound)
			{
				SurveyItemControlQuestionCompound surveyItemControlQuestionCompound = new SurveyItemControlQuestionCompound(surveyItemQuestion as SurveyItemQuestionCompound);
				surveyItemControlEntryArrayList.Add(new SurveyItemControlEntry(surveyItemSection, surveyItemControlQuestionCompound));
			}
		}

		/// <summary>
		/// A survey-supplied creation delegate, when set, replaces the default ReportControl. The
		/// anchors make the report resize with this control.
		/// </summary>
		private void LoadSurveyItemReport(SurveyItemSection surveyItemSection, SurveyItemReport surveyItemReport)
		{
			// standard
			ReportControl reportControl = (survey.reportControlCreationDelegate == null) ? new ReportControl(surveyItemReport) : survey.reportControlCreationDelegate(this, new ReportControlCreationEventArgs(surveyItemReport));
			reportControl.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
			surveyItemControlEntryArrayList.Add(new SurveyItemControlEntry(surveyItemSection, reportControl));
		}

		#endregion
		#region Private actions

		/// <summary>
		/// The capture copies exactly what is currently on screen for the control's Width by Height
		/// area into a new bitmap. The printed page is produced from that snapshot, not by
		/// redrawing the controls.
		/// </summary>
		private void ActionPrintPage()
		{
			if (this.screenCaptureBitmap != null)
				this.screenCaptureBitmap.Dispose();
			using (Graphics controlGraphics = CreateGraphics())
			{
				// create a bitmap
				this.screenCaptureBitmap = new Bitmap(Width, Height, controlGraphics);
				using (Graphics bitmapGraphics = Graphics.FromImage(screenCaptureBitmap))
				{
					IntPtr controlDc = controlGraphics.GetHdc();
					IntPtr bitmapDc = bitmapGraphics.GetHdc();
					BitBlt(bitmapDc, 0, 0, Width, Height, controlDc, 0, 0, SRCCOPY);
					controlGraphics.ReleaseHdc(controlDc);
					bitmapGraphics.ReleaseHdc(bitmapDc);
				}
			}

			using (PrintDocument printDocument = new PrintDocument())
			{
				printDocument.PrintPage += new PrintPageEventHandler(printDocument_PrintPage);
				printDocument.Print();
			}
		}

		/// <summary>
		/// Steps the top back one entry, then keeps extending it backwards while the earlier
		/// entries share the new top's section and still fit. For example, with area height 333 and
		/// heights 100, 120 and 150 at indexes 3, 4 and 5, a move from top 6 gives 5, then 4 with
		/// 63 left, and stops before 3.
		/// </summary>
		private void ActionPreviousPage()
		{
			if (topSurveyItemControlEntryIndex > 0)
			{
				topSurveyItemControlEntryIndex--;
                
				int heightLeft = SurveyItemsLayoutRectangle.Height - GetSurveyItemControlEntry(topSurveyItemControlEntryIndex).SurveyItemControl.Height;

				SurveyItemSection currentSurveyItemSection = CurrentSurveyItemSection;

				for (int i = topSurveyItemControlEntryIndex - 1; i >= 0; i--)
				{
					SurveyItemControlEntry entry = GetSurveyItemControlEntry(i);

					// A strict less-than test, so an entry exactly as tall as the remaining height
					// still fits.
					if (entry.SurveyItemSection != currentSurveyItemSection || heightLeft < entry.SurveyItemControl.Height)
					{
						break;
					}
					
					topSurveyItemControlEntryIndex = i;
					heightLeft -= entry.SurveyItemControl.Height;
				}
				AdjustCurrentPage();
				FocusFirstSurveyItemControlQuestion();
			}
		}

		/// <summary>
		/// Does nothing when the bottom entry is already the last. Otherwise it saves, and the next
		/// page begins right after the current bottom entry.
		/// </summary>
		private void ActionNextPage()
		{
			if (bottomSurveyItemControlEntryIndex < SurveyItemControlEntryCount - 1)
			{
				survey.SaveResults();
                topSurveyItemControlEntryIndex = bottomSurveyItemControlEntryIndex + 1;
				AdjustCurrentPage();
				FocusFirstSurveyItemControlQuestion();
			}
		}

		private void ActionExit()
		{
			survey.SaveResults();
			OnFinished(EventArgs.Empty);
		}

		#endregion
		#region Private helpers

		/// <summary>
		/// Pagination core, run from OnLayout and every navigation action. From the top index it
		/// shows entries until the section changes or the height runs out, sets the bottom index to
		/// the last entry taken, hides everything outside the top-to-bottom range, updates the
		/// titles and navigator highlight and repaints at once. It saves the results first, on
		/// every adjustment including plain layouts, so a page shown from them has the answers.
		/// </summary>
		private void AdjustCurrentPage()
		{
			this.Survey.SaveResults();

			using (new LayoutSuspender(this, false))
			{
				// hide all items above the top
                
				for (int itemIndex = 0; itemIndex < topSurveyItemControlEntryIndex; itemIndex++)
				{
					SurveyItemControlEntry entry = GetSurveyItemControlEntry(itemIndex);

					if (entry.SurveyItemControl.Visible)
					{
						entry.SurveyItemControl.Visible = false;
					}
				}

				// show all items below the top that fit vertically
                
				Rectangle rectangle = SurveyItemsLayoutRectangle;

				int top = rectangle.Y;
				int heightLeft = rectangle.Height;

				SurveyItemSection topSection = CurrentSurveyItemSection;

				for (int itemIndex = topSurveyItemControlEntryIndex; itemIndex < SurveyItemControlEntryCount; itemIndex++)
				{
					SurveyItemControlEntry entry = GetSurveyItemControlEntry(itemIndex);
					SurveyItemControlQuestion surveyItemControlQuestion = entry.SurveyItemControl as SurveyItemControlQuestion;

					// A hidden question takes no height and never ends the page. A parent question
					// also takes down the run of subquestions that follows it, and itemIndex skips
					// past them. Because this check comes before the section test, hidden entries
					// from the next section still advance the bottom index.
					if (surveyItemControlQuestion != null && !surveyItemControlQuestion.IsQuestionVisible)
					{
						entry.SurveyItemControl.Visible = false;

						// Hide all subquestions

						if (!surveyItemControlQuestion.IsSubQuestion)
						{
							for (int subItemIndex = itemIndex + 1 ; subItemIndex < SurveyItemControlEntryCount ; subItemIndex++)
							{
								SurveyItemControlQuestion subSurveyItemControlQuestion = GetSurveyItemControlEntry(subItemIndex).SurveyItemControl as SurveyItemControlQuestion;
								if (subSurveyItemControlQuestion == null || !subSurveyItemControlQuestion.IsSubQuestion)
								{
									break;
								}
								else
								{
									subSurveyItemControlQuestion.Visible = false;
									itemIndex++;
								}
							}
						}

						bottomSurveyItemControlEntryIndex = itemIndex;
						continue;
					}

					// The top entry is always placed, even if it is taller than the area or the
					// only entry, so that every page shows at least one entry.
					if (itemIndex != topSurveyItemControlEntryIndex)
					{
						if (entry.SurveyItemSection != topSection)
						{
							break;
						}

						int heightRequired = entry.SurveyItemControl.Height;

						// A parent question is kept together with its first visible subquestion.
						// For example, with 200 left, a question 120 high plus a subquestion 90
						// high needs 210, so the question moves to the next page.
						if (surveyItemControlQuestion != null && !surveyItemControlQuestion.IsSubQuestion)
						{
							// Reserve space for the first visible subquestion

							for (int subItemIndex = itemIndex + 1; subItemIndex < SurveyItemControlEntryCount;subItemIndex++)
							{
								SurveyItemControlQuestion subSurveyItemControlQuestion = GetSurveyItemControlEntry(subItemIndex).SurveyItemControl as SurveyItemControlQuestion;

								if (subSurveyItemControlQuestion == null || !subSurveyItemControlQuestion.IsSubQuestion)
								{
									break;
								}

								if (subSurveyItemControlQuestion.IsQuestionVisible)
								{
									heightRequired += subSurveyItemControlQuestion.Height;
									break;
								}
							}
						}

						if (heightRequired > heightLeft)
						{
							break;
						}
					}

					Point p = new Point(rectangle.X,top);
					// Location and Visible are assigned only when they change, so that repeated
					// layouts do not reset unchanged controls.
					if (entry.SurveyItemControl.Location != p)
					{
						entry.SurveyItemControl.Location = p;
					}
                    
					if (!entry.SurveyItemControl.Visible)
					{
						entry.SurveyItemControl.Visible = true;

						// Button visibility follows the most recent entry that switched from
						// hidden to shown. A report page hides all three buttons; any other entry
						// shows them again.
						if (entry.SurveyItemControl is ReportControl)
						{
							buttonPrint.Visible = false;
							buttonNext.Visible = false;
							buttonBack.Visible = false;
						}
						else
						{
							buttonNext.Visible = true;
							buttonPrint.Visible = true;
							buttonBack.Visible = true;
						}
					}

					int controlHeight = entry.SurveyItemControl.Height;
					top += controlHeight;
					heightLeft -= controlHeight;

					bottomSurveyItemControlEntryIndex = itemIndex;
				}

				// hide all items below the bottom
                
				for (int itemIndex = bottomSurveyItemControlEntryIndex + 1; itemIndex < SurveyItemControlEntryCount; itemIndex++)
				{
					SurveyItemControlEntry entry = GetSurveyItemControlEntry(itemIndex);

					if (entry.SurveyItemControl.Visible)
					{
						entry.SurveyItemControl.Visible = false;
					}
				}

                // Titles always follow the top entry's section, even when the page reaches
                // further.
                SurveyItemSection surveyItemSection = GetSurveyItemControlEntry(topSurveyItemControlEntryIndex).SurveyItemSection;

				sectionTitle = surveyItemSection.Title;
				sectionName = surveyItemSection.Name;

				if (navigatorSectionEntryArray != null)
				{
					foreach (NavigatorSectionEntry navigatorSectionEntry in navigatorSectionEntryArray)
					{
						// Only the first navigator entry for this section is highlighted.
						if ((SurveyItemSection)(navigatorSectionEntry.Tag) == surveyItemSection)
						{
							navigatorSectionEntry.Highlighted = true;
							break;
						}
					}
				}
			}

			UpdateNavigationControls();
			Invalidate(true);
			// Update forces the repaint now instead of waiting for the message queue.
			Update();
		}

		/// <summary>
		/// Back is enabled only when the page is not the first. Next shows the finish text on the
		/// last page, but only when showFinishButton is set.
		/// </summary>
		private void UpdateNavigationControls()
		{
			buttonBack.Enabled = topSurveyItemControlEntryIndex != 0;
			buttonNext.Text = (showFinishButton && LastPage) ? finishText : nextText;
			using (Graphics graphics = Graphics.FromHwnd(Handle))
			{
				FileManagerControl.ResizeButtons(buttons,graphics);
			}
		}

		/// <summary>
		/// Focuses the first visible, enabled, tab-stop question on the page. Compound questions,
		/// explanations and reports are passed over, and if nothing qualifies the focus stays where
		/// it is.
		/// </summary>
		private void FocusFirstSurveyItemControlQuestion()
		{
			for (int itemIndex = topSurveyItemControlEntryIndex; itemIndex <= bottomSurveyItemControlEntryIndex; itemIndex++)
			{
				SurveyItemControlEntry entry = GetSurveyItemControlEntry(itemIndex);
				SurveyItemControl surveyItemControl = entry.SurveyItemControl;

				if (surveyItemControl is SurveyItemControlQuestion &&
					surveyItemControl.TabStop &&
					surveyItemControl.Enabled &&
					surveyItemControl.Visible &&
					!(surveyItemControl is SurveyItemControlQuestionCompound))
				{
					surveyItemControl.Focus();
					break;
				}
			}
		}

		/// <summary>
		/// An index outside the list throws rather than returning null.
		/// </summary>
		private SurveyItemControlEntry GetSurveyItemControlEntry(int index)
		{
			return (SurveyItemControlEntry)surveyItemControlEntryArrayList[index];
		}

		#endregion
		#region Event handlers

		private void ApplicationManager_CurrentCultureChanged (object sender, EventArgs e)
		{
			UpdateControl ();
		}

		private void buttonPrint_Click(object sender, EventArgs e)
		{
			ActionPrintPage();
		}

		private void buttonBack_Click(object sender, EventArgs e)
		{
			ActionPreviousPage();
		}

		private void buttonNext_Click(object sender, EventArgs e)
		{
			if (LastPage)
			{
				ActionExit();
			}
			else
			{
				ActionNextPage();
			}
		}

		/// <summary>
		/// Jumps to the first entry of the clicked section and re-paginates from there.
		/// AdjustCurrentPage saves before it shows the page.
		/// </summary>
		private void navigatorSectionEntry_Clicked(object sender, EventArgs e)
		{
            NavigatorSectionEntry navigatorSectionEntry = (NavigatorSectionEntry)sender;
			SurveyItemSection surveyItemSection = (SurveyItemSection)(navigatorSectionEntry.Tag);

			for (int index = 0; index < surveyItemControlEntryArrayList.Count; index++)
			{
				if (((SurveyItemControlEntry)surveyItemControlEntryArrayList[index]).SurveyItemSection == surveyItemSection)
				{
					topSurveyItemControlEntryIndex = index;
					AdjustCurrentPage();
					break;
				}
			}
		}

		/// <summary>
		/// Scales the snapshot to the margin bounds, keeps its aspect ratio and aligns it top left.
		/// For example, a 416x432 capture with 650x900 margins gives ratios 1.5625 and 2.083; the
		/// smaller ratio wins, which yields a 650x675 rectangle.
		/// </summary>
		private void printDocument_PrintPage(object sender, PrintPageEventArgs e)
		{
			Rectangle marginBounds = e.MarginBounds;

			// stretch the image to print margins
			
			double widthRatio = (double)marginBounds.Width / screenCaptureBitmap.Width;
			double heightRatio = (double)marginBounds.Height / screenCaptureBitmap.Height;

			Rectangle printRectangle;

			if (widthRatio < heightRatio)
			{
				printRectangle = new Rectangle(marginBounds.X,marginBounds.Y,marginBounds.Width,(int)(screenCaptureBitmap.Height * widthRatio));
			}
			else
			{
				printRectangle = new Rectangle(marginBounds.X,marginBounds.Y,(int)(screenCaptureBitmap.Width * heightRatio),marginBounds.Height);
			}

			// The whole bitmap into the rectangle; the overload with a pixel source rectangle is
			// placed 100/72 too large by Mono's printing.
			e.Graphics.DrawImage(screenCaptureBitmap,printRectangle);

			// The whole snapshot fits on one page, so printing always ends after it.
			e.HasMorePages = false;
		}

		#endregion

		/// <summary>
		/// Pairs an item control with the section that directly contains it. That section decides
		/// the page breaks, the titles and the navigator runs.
		/// </summary>
		private class SurveyItemControlEntry
		{
			private SurveyItemSection surveySection;
			private SurveyItemControl surveyItemControl;

			public SurveyItemControlEntry(SurveyItemSection surveySection, SurveyItemControl surveyItemControl)
			{
				this.surveySection = surveySection;
				this.surveyItemControl = surveyItemControl;
			}

			public SurveyItemSection SurveyItemSection
			{
				get
				{
					return surveySection;
				}
			}

			public SurveyItemControl SurveyItemControl
			{
				get
				{
					return surveyItemControl;
				}
			}
		}
	}
}
