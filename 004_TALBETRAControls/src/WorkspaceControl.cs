/*
 * Frames the screen: a header spans the top, a footer spans the bottom, a navigator column 260
 * pixels wide sits at the left between them, and the swappable main view fills the rest. The
 * constructor creates the three fixed children, while the main view is added and removed through
 * MainControl. All positioning happens in OnLayout, and the navigator section properties only pass
 * through to the navigator.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	public class WorkspaceControl : ApplicationControl
	{
		private HeaderControl headerControl;
		private NavigatorControl navigatorControl;

		private Control mainControl;

		private FooterControl footerControl;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public WorkspaceControl()
		{
			// Layout is suspended while the children are added, so it does not run once for each
			// Add.
			using(new LayoutSuspender(this, false))
			{
				InitializeComponent();
				headerControl = new HeaderControl();
				this.Controls.Add(headerControl);
				navigatorControl = new NavigatorControl();
				this.Controls.Add(navigatorControl);
				footerControl = new FooterControl();
				this.Controls.Add(footerControl);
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{ 
			// 
			// WorkspaceControl
			// 
			this.BackColor = Color.White;
			this.Name = "WorkspaceControl";
			this.Size = new System.Drawing.Size(632, 488);
		}
		#endregion

		public NavigatorSection TopNavigatorSection
		{
			get
			{
				return navigatorControl.TopNavigatorSection;
			}
			set
			{
				navigatorControl.TopNavigatorSection = value;
			}
		}

		public NavigatorSection MiddleNavigatorSection
		{
			get
			{
				return navigatorControl.MiddleNavigatorSection;
			}
			set
			{
				navigatorControl.MiddleNavigatorSection = value;
			}
		}

		public NavigatorSection BottomNavigatorSection
		{
			get
			{
				return navigatorControl.BottomNavigatorSection;
			}
			set
			{
				navigatorControl.BottomNavigatorSection = value;
			}
		}

		public Control MainControl
		{
			get
			{
				return mainControl;
			}
			set
			{
				// Assigning the control that is already shown does nothing, and assigning null
				// only removes the old view.
				if(mainControl != value)
				{
					if( null != mainControl)
					{
						Controls.Remove(mainControl);
						// Update repaints the invalidated area at once, between removing the old
						// view and adding the new one.
						Update();
					}

					this.mainControl = value;

					if( null != mainControl )
					{
						Controls.Add(mainControl);
						Update();
					}
				}
			}
		}

		protected override string RootPath
		{
			get 
			{
				return "/application/workspacecontrol";
			}
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout (e);

			// Until the control sits on a form, layout is skipped, and the children keep their
			// previous bounds.
			if( null == ParentForm )
			{
				return;
			}

			// The header and footer keep their own heights; only their width and position change.
			headerControl.Bounds = new System.Drawing.Rectangle(0, 0, Width, headerControl.Height);
			footerControl.Bounds = new System.Drawing.Rectangle(0, Height - footerControl.Height, Width, footerControl.Height);

			// For example, at 632x488 with a 60-pixel header and a 40-pixel footer, the navigator
			// spans y 60 to 448, with a height of 388.
			navigatorControl.Bounds = new Rectangle(0, headerControl.Bottom, 260, Height - headerControl.Height - footerControl.Height);
			// Makes the navigator arrange its sections inside the new bounds right away.
			navigatorControl.PerformLayout();

            
            if(mainControl != null)
			{
				// Continuing the example, the main view starts at x 260 and is 372 wide and 388
				// high.
				mainControl.Bounds = new Rectangle(navigatorControl.Right, headerControl.Bottom, Width - navigatorControl.Width, Height - headerControl.Height - footerControl.Height);
			}
		}
	}
}
