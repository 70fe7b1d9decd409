/*
 * Draws one navigator entry as a bullet or checkmark followed by a single-line title, indented by
 * its level, and measures the height it needs. Fonts and colours come from the application
 * definition. Hover, tracked through mouse enter and leave, switches clickable entries to the
 * rollover font and highlight colour; a click clears the hover look until the mouse re-enters. The
 * owning body control sets the title, indent level, clickability and highlight, and calls
 * LayoutControl before the entry is shown.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

using TALBETRA.Utility;

namespace TALBETRA.Controls {
	/// <summary>
	/// Summary description for NavigatorSectionBodyEntryControl.
	/// </summary>
	public class NavigatorSectionBodyEntryControl : ApplicationControl {
		/// <summary>
		/// Pixels per indent level.
		/// </summary>
		const int INDENT = 10;
		/// <summary>
		/// Shared by all instances: the title format keeps titles on one line and ends them with an
		/// ellipsis when they are too wide.
		/// </summary>
		static StringFormat titleStringFormat;
		static StringFormat bulletStringFormat;
		static NavigatorSectionBodyEntryControl() {
			titleStringFormat = new StringFormat();
			titleStringFormat.FormatFlags = StringFormatFlags.LineLimit | StringFormatFlags.NoWrap;
			titleStringFormat.Trimming = StringTrimming.EllipsisCharacter;
			bulletStringFormat = new StringFormat();
			bulletStringFormat.Alignment = StringAlignment.Center;
		}

		private System.ComponentModel.Container components = null;

		private String checkmarkChar = "✓";
		private String bulletChar = "∙";

		private bool clickable;

		private InternationalFont normalFont;
		private InternationalFont rolloverFont;
		private Color enabledTextColor;
		private Color highlightTextColor;
		private Color disabledTextColor;
		private Color checkmarkColor;

		private int indentLevel;
		private InternationalString title;
		private bool highlight;
		private bool mouseInside;

		public NavigatorSectionBodyEntryControl() {
			using (new LayoutSuspender(this, true)) {
				InitializeComponent();
				TabStop = false;
				LoadControl();
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			//
			// NavigatorSectionBodyEntryControl
			//
			this.Name = "NavigatorSectionBodyEntryControl";
			this.Size = new System.Drawing.Size(328, 16);
		}

		public int IndentLevel {
			get { return this.indentLevel; }
			set {
				this.indentLevel = value;
				Invalidate();
			}
		}

		public bool Clickable {
			get { return this.clickable; }
			set {
				this.clickable = value;
			}
		}

		public InternationalString Title {
			get { return this.title; }
			set {
				this.title = value;
				Invalidate();
			}
		}

		public bool Highlight {
			get { return this.highlight; }
			set {
				this.highlight = value;
				Invalidate();
			}
		}

		public override void UpdateControl() {
			base.UpdateControl();
		}

		public void LayoutControl(Graphics graphics, int width) {
			// An empty title still takes one line of the normal font, so blank entries keep their
			// spacing.
			if (this.title == null || this.title.Length == 0) {
				this.Size = new Size(width, this.normalFont.Font.Height);
				return;
			}
			// Example: indentLevel 2 gives 10 * 2 + 6 = 26 pixels left of the measuring area.
			int indent = INDENT * this.indentLevel + (INDENT - 4);
			// The 300-pixel height only bounds the measuring area; NoWrap keeps the title on one
			// line.
			Rectangle layoutRect = new Rectangle(indent, 0, width - indent, 300);
			CharacterRange[] characterRanges = { new CharacterRange(0, this.title.Length) };
			// The format is copied because SetMeasurableCharacterRanges would otherwise alter the
			// static format shared by all instances.
			StringFormat stringFormat = new StringFormat(titleStringFormat);
			stringFormat.SetMeasurableCharacterRanges(characterRanges);
			Region[] regions = graphics.MeasureCharacterRanges(this.title, this.normalFont, layoutRect, stringFormat);
			Rectangle bounds = Rectangle.Ceiling(regions[0].GetBounds(graphics));
			regions[0].Dispose();
			stringFormat.Dispose();
			// Height is the measured title bounds rounded up; width is whatever the caller passed.
			this.Size = new Size(width, bounds.Height);
		}

		protected override string RootPath {
			get { return "/application/navigatorsectionbodyentrycontrol"; }
		}

		protected override void LoadControl() {
			base.LoadControl();
			this.normalFont = GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalFont(XPathUtility.Combine(this.RootPath, "/normalfont"));
			this.rolloverFont = GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalFont(XPathUtility.Combine(this.RootPath, "/rolloverfont"));
			this.enabledTextColor = GlobalContext.ApplicationManager.ApplicationDefinition.GetColor(XPathUtility.Combine(this.RootPath, "/enabledtextcolor"));
			this.highlightTextColor = GlobalContext.ApplicationManager.ApplicationDefinition.GetColor(XPathUtility.Combine(this.RootPath, "/highlighttextcolor"));
			this.disabledTextColor = GlobalContext.ApplicationManager.ApplicationDefinition.GetColor(XPathUtility.Combine(this.RootPath, "/disabledtextcolor"));
			this.checkmarkColor = GlobalContext.ApplicationManager.ApplicationDefinition.GetColor(XPathUtility.Combine(this.RootPath, "/checkmarktextcolor"));
			this.checkmarkChar = GlobalContext.ApplicationManager.ApplicationDefinition.GetString(XPathUtility.Combine(this.RootPath, "/checkmarkchar"), this.checkmarkChar);
			this.bulletChar = GlobalContext.ApplicationManager.ApplicationDefinition.GetString(XPathUtility.Combine(this.RootPath, "/bulletchar"), this.bulletChar);
		}

		protected override void OnClick(EventArgs e) {
			// Hover is cleared so the entry returns to its normal look after a click, even though
			// the pointer hasn't left.
			this.mouseInside = false;
			Invalidate();
			base.OnClick (e);
		}

		protected override void OnMouseEnter(EventArgs e) {
			base.OnMouseEnter(e);
			this.mouseInside = true;
			Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e) {
			base.OnMouseLeave(e);
			this.mouseInside = false;
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint (e);
			Font font;
			Color color;
			if (!this.Enabled) {
				font = this.normalFont;
				color = disabledTextColor;
			} else {
				// Disabled overrides everything. Otherwise, highlight or hovering over a clickable
				// entry selects the highlight colour, and only hovering over a clickable entry
				// selects the rollover font.
				color = this.highlight || (this.clickable && this.mouseInside) ? this.highlightTextColor : this.enabledTextColor;
				font = (this.clickable && this.mouseInside) ? this.rolloverFont : this.normalFont;
			}
			bool isComplete = false;
			if (this.Tag != null && this.Tag is NavigatorSectionEntry) {
				NavigatorSectionEntry navigatorSectionEntry = this.Tag as NavigatorSectionEntry;
				// The checkmark is considered only for entries whose model is tagged with a
				// SurveyItemSection and whose indent level equals the collection's MaxIndentLevel;
				// all other entries get a bullet.
				if (navigatorSectionEntry.Tag is SurveyItemSection && indentLevel == navigatorSectionEntry.Entries.MaxIndentLevel) {
					SurveyItemSection surveyItemSection = navigatorSectionEntry.Tag as SurveyItemSection;
					isComplete = surveyItemSection.Complete;
				}
			}
			// The mark area scales with the current font. Example: font height 15 gives markSize
			// 12, indent level 2 gives indent 20, and the title starts at x = 32.
			float markSize = 0.8f * font.Height;
			int indent = INDENT * indentLevel;
			if (isComplete) {
				// The checkmark spans 0.2 to 0.9 of markSize horizontally, dips to 0.75 of the
				// font height and rises to 0.1 of it, and is drawn with a pen 0.15 of markSize
				// wide.
				PointF pt1 = new PointF(indent+(markSize * 0.2f),  0.5f * font.Height);
				PointF pt2 = new PointF(indent+(markSize * 0.5f),  0.75f * font.Height);
				PointF pt3 = new PointF(indent+(markSize * 0.9f),  0.1f * font.Height);
				PointF[] pts = { pt1, pt2, pt3 };

				using (Pen p = new Pen(checkmarkColor, 0.15f * markSize)) {
					e.Graphics.DrawLines(p, pts);
				}
			} else {
				using (Pen p = new Pen(color)) {
					// Draws a square of side 0.2 * markSize, centred horizontally in the mark
					// area, with its top at 0.4 of the font height.
					e.Graphics.FillRectangle(p.Brush,
						indent + (0.5f * markSize - (markSize * 0.1f)),
						0.5f * font.Height - (0.1f * font.Height),
						0.2f * markSize,
						0.2f * markSize
					);
				}
			}

			using (SolidBrush solidBrush = new SolidBrush(color)) {
				// The title gets the width left after the indent and mark, the full control height
				// and the shared one-line ellipsis format.
				e.Graphics.DrawString(this.title, font, solidBrush, new Rectangle(indent + (int)markSize, 0, this.Width - indent - (int)markSize, this.Height), titleStringFormat);
			}
		}
	}
}
