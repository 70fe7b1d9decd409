/*
 * Base for the file-manager screens. Subclasses fill buttons, colName and columnHeaderName and
 * override SetButtonText. UpdateControl then applies the localized texts and makes every button as
 * wide as the widest text. The Get helpers read button and column settings from the application
 * definition under the control's RootPath, keyed by id. A subclass that subscribes
 * ApplicationManager_CurrentCultureChanged gets this refresh on every culture change.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for FileManagerControl.
	/// </summary>
	public class FileManagerControl : ApplicationControl
	{
		static readonly int buttonPadding = 10;

		protected ArrayList buttons = new ArrayList();
		protected InternationalString colName;
		protected ColumnHeader columnHeaderName;

		public override void UpdateControl()
		{
			base.UpdateControl();

			SetColumnHeaderName();
			SetButtonText();

			// resize buttons to fit the contents of the button text
			using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(this.Handle))
			{
				ResizeButtons(buttons, graphics);
			}

			// force a layout so other controls don't overlap what we have changed.
			PerformLayout();
			// Passing true repaints the child controls as well, so their new texts and widths
			// show.
			Invalidate(true);
		}

		/// <summary>
		/// Example: texts measuring 52.7 and 80.3 pixels give 80, since the cast truncates; adding
		/// the 10-pixel padding makes both buttons 90 wide. An empty list leaves nothing to change.
		/// </summary>
		public static void ResizeButtons(ArrayList buttons, System.Drawing.Graphics g)
		{
			int width = 0;
			System.Drawing.SizeF size;

			foreach (Button b in buttons)
			{
				size = g.MeasureString(b.Text, b.Font);
				if (size.Width > width)
					width = (int)size.Width;
			}

			width += FileManagerControl.buttonPadding;

			foreach (Button b in buttons)
				b.Width = width;
		}

		public virtual void SetButtonText()
		{
			// no-op, needs to be overridden by sub-classes
		}

		protected virtual void SetColumnHeaderName()
		{
			// A subclass must set both fields before UpdateControl runs.
			columnHeaderName.Text = colName;
		}

		protected void ApplicationManager_CurrentCultureChanged(object sender, EventArgs e)
		{
			UpdateControl();
		}

		protected InternationalString GetButtonText(string buttonId)
		{
			string xpath = XPathUtility.Combine(RootPath, string.Format("button[@id='{0}']/text", buttonId));
			return GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalString(xpath);
		}

		protected int GetButtonWidth(string buttonId, int defaultWidth)
		{
			string xpath = XPathUtility.Combine(RootPath, string.Format("button[@id='{0}']/width", buttonId));
			return GlobalContext.ApplicationManager.ApplicationDefinition.GetInt32(xpath, defaultWidth);
		}

		protected InternationalString GetColumnText(string columnId)
		{
			string xpath = XPathUtility.Combine(RootPath, string.Format("column[@id='{0}']/text", columnId));
			return GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalString(xpath);
		}
	}
}
