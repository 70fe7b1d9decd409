/*
 * Draws the header strip of a navigator section as one line of text. The text is the section
 * title, or the title and name joined by a dash, in a font and colour read from the application
 * definition. The constructor loads the margins, font and text colour and then sizes the height
 * from them, all while layout is suspended. Assigning NavigatorSection moves the TitleChanged and
 * NameChanged subscriptions to the new section, so a change to either one repaints the header.
 * LayoutControl only sets the width.
 */
using TALBETRA.Utility;
using System.Drawing;
using System.Windows.Forms;

namespace TALBETRA.Controls
{
	public class NavigatorSectionHeaderControl : ApplicationControl
	{
		/// <summary>
		/// Every header shares this format: one line, no wrapping, and overflowing text cut off
		/// with an ellipsis.
		/// </summary>
		private static StringFormat titleStringFormat;

		static NavigatorSectionHeaderControl()
		{
			titleStringFormat = new StringFormat();
			titleStringFormat.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit;
			titleStringFormat.Trimming = StringTrimming.EllipsisCharacter;
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private int leftMargin;
		private int topMargin;
		private int rightMargin;
		private int bottomMargin;
		private InternationalFont font;
		private Color textColor;
		private NavigatorSection navigatorSection;

		public NavigatorSectionHeaderControl()
		{
			// This call is required by the Windows.Forms Designer.
			using (new LayoutSuspender(this, false))
			{
				InitializeComponent();

				// LoadControl must run before UpdateControl, because the height computation reads
				// the margins and font that it fills in.
				LoadControl();
				UpdateControl();
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				// Unhooks the section, which may outlive this header.
				NavigatorSection = null;
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// NavigatorSectionHeaderControl
			// 
			this.Name = "NavigatorSectionHeaderControl";
			this.Size = new System.Drawing.Size(184, 23);
		}
		#endregion

		public NavigatorSection NavigatorSection
		{
			get
			{
				return navigatorSection;
			}
			set
			{
				if (navigatorSection != value)
				{
					// The old section is unhooked first, so a replaced section no longer
					// invalidates this control after it is detached.
					if (navigatorSection != null)
					{
						navigatorSection.TitleChanged -= new System.EventHandler(navigatorSection_TitleChanged);
						navigatorSection.NameChanged -= new System.EventHandler(navigatorSection_NameChanged);
					}

					navigatorSection = value;

					if (navigatorSection != null)
					{
						navigatorSection.TitleChanged += new System.EventHandler(navigatorSection_TitleChanged);
						navigatorSection.NameChanged += new System.EventHandler(navigatorSection_NameChanged);
					}
					// The new section's title and name are painted at once.
					Invalidate();
				}
			}
		}

		public void LayoutControl(Graphics graphics, int width)
		{
			Width = width;
		}

		protected override string RootPath
		{
			get
			{
				return "/application/navigatorsectioncontrol/header";
			}
		}

		protected override void LoadControl()
		{
			base.LoadControl();
			// Each setting is looked up under RootPath combined with a relative path such as
			// /margin/left.
			leftMargin = GlobalContext.ApplicationManager.ApplicationDefinition.GetInt32(XPathUtility.Combine(RootPath, "/margin/left"));
			topMargin = GlobalContext.ApplicationManager.ApplicationDefinition.GetInt32(XPathUtility.Combine(RootPath, "/margin/top"));
			rightMargin = GlobalContext.ApplicationManager.ApplicationDefinition.GetInt32(XPathUtility.Combine(RootPath, "/margin/right"));
			bottomMargin = GlobalContext.ApplicationManager.ApplicationDefinition.GetInt32(XPathUtility.Combine(RootPath, "/margin/bottom"));
			font = GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalFont(XPathUtility.Combine(RootPath, "/font"));
			textColor = GlobalContext.ApplicationManager.ApplicationDefinition.GetColor(XPathUtility.Combine(RootPath, "/textcolor"));
		}

		public override void UpdateControl()
		{
			base.UpdateControl();
			// The height fits exactly one text line; for example, top and bottom margins of 4 with
			// a font height of 15 give a header 23 pixels tall.
			Height = topMargin + font.Font.Height + bottomMargin;
		}

		#region Painting

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);

			if (navigatorSection != null)
			{
				string text;
				// With an empty name only the title is drawn; otherwise a title of Household and a
				// name of Main are drawn as "Household - Main".
				if (StringUtility.IsEmpty(navigatorSection.Name))
					text = navigatorSection.Title;
				else
					text = string.Format("{0} - {1}", navigatorSection.Title, navigatorSection.Name);
				using (SolidBrush brush = new SolidBrush(textColor))
					e.Graphics.DrawString(text, font, brush, new Rectangle(leftMargin, topMargin, Width - (leftMargin + rightMargin), font.Font.Height), titleStringFormat);
			}
		}

		#endregion Painting

		#region NavigatorSection Listeners

		private void navigatorSection_TitleChanged(object sender, System.EventArgs e)
		{
			Invalidate();
		}

		private void navigatorSection_NameChanged(object sender, System.EventArgs e)
		{
			Invalidate();
		}

		#endregion
	}
}
