/*
 * Suspends a control's layout for the span of a using block. Dispose resumes it and, unless the
 * constructor was told not to, performs the pending layout at once.
 */
using System;
using System.Windows.Forms;

namespace TALBETRA.Utility
{
	/// <summary>
	/// Summary description for LayoutSuspender.
	/// </summary>
	public class LayoutSuspender : IDisposable
	{
		private Control control;
		private bool performLayout;

		public LayoutSuspender(Control control) : this(control, true)
		{
		}

		public LayoutSuspender(Control control, bool performLayout)
		{
			this.control = control;
			this.performLayout = performLayout;
			control.SuspendLayout();
		}

		public void Dispose()
		{
			if (control != null)
			{
				control.ResumeLayout(performLayout);
				control = null;
			}
		}
	}
}
