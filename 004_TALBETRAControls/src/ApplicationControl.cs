/*
 * A base area control whose background and border come from the application definition, under a
 * root path that a subclass supplies. LoadControl builds paths from RootPath and asks
 * GlobalContext's application manager for each value. It then copies the values into the
 * AreaControl painting properties, so a subclass must override RootPath before LoadControl runs
 * outside the designer.
 */
using System;
using TALBETRA.Controls;
using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for ApplicationControl.
	/// </summary>
	public class ApplicationControl : AreaControl
	{
		private System.ComponentModel.Container components = null;

		public ApplicationControl()
		{
			using (new LayoutSuspender(this,false))
			{
				InitializeComponent();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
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
			this.components = new System.ComponentModel.Container();
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Subclasses must override this. Outside the designer the base getter throws, and in the
		/// designer it returns an empty string so design-time loading still works.
		/// </summary>
		protected virtual string RootPath
		{
			get
			{
				if (this.DesignMode == false)
				{
					throw new NotImplementedException("RootPath is not implemented");
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Does nothing in the designer. Otherwise it reads backgroundstyle under RootPath, then
		/// only the colour keys that style uses. It then reads border and, only when border is
		/// true, bordercolor; keys belonging to other styles are never read.
		/// </summary>
		protected virtual void LoadControl()
		{
			if (this.DesignMode == true) return;

			// Load background settings
			this.BackgroundStyle = GlobalContext.ApplicationManager.ApplicationDefinition.GetBackgroundStyle(XPathUtility.Combine(this.RootPath, "/backgroundstyle"));
			// SolidColor reads one colour into BackColor, which AreaControl paints. Both gradient
			// styles read a start and an end colour. Any other style value leaves the colours as
			// they were.
			switch (this.BackgroundStyle)
			{
				case BackgroundStyle.SolidColor:
					this.BackColor = GlobalContext.ApplicationManager.ApplicationDefinition.GetColor(XPathUtility.Combine(this.RootPath, "/backgroundcolor"));
					break;
				case BackgroundStyle.HorizontalGradient:
				case BackgroundStyle.VerticalGradient:
					this.FirstBackgroundColor = GlobalContext.ApplicationManager.ApplicationDefinition.GetColor(XPathUtility.Combine(this.RootPath, "/firstbackgroundcolor"));
					this.SecondBackgroundColor = GlobalContext.ApplicationManager.ApplicationDefinition.GetColor(XPathUtility.Combine(this.RootPath, "/secondbackgroundcolor"));
					break;
			}

			// Load border settings
			this.Border = GlobalContext.ApplicationManager.ApplicationDefinition.GetBoolean(XPathUtility.Combine(this.RootPath, "/border"));
			if (this.Border == true)
			{
				this.BorderColor = GlobalContext.ApplicationManager.ApplicationDefinition.GetColor(XPathUtility.Combine(this.RootPath, "/bordercolor"));
			}
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Empty hook that subclasses override to refresh their content; the base does nothing.
		/// </summary>
		public virtual void UpdateControl()
		{
		}
		#endregion
	}
}
