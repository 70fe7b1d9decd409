/*
 * Main application window. It fills itself with a WorkspaceControl, exposing that control's
 * navigator sections and main control as pass-through properties, and builds its menu from the
 * mainmenu node of the application definition. Its caption shows the application name. It
 * subscribes to the manager's culture change to refresh the caption and unsubscribes in Dispose.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for ConsoleForm.
	/// </summary>
	public class ConsoleForm : System.Windows.Forms.Form
	{
		private InternationalString title;
		private WorkspaceControl workspaceControl;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// LoadForm must run before UpdateForm, because UpdateForm shows the title that LoadForm
		/// reads. Both are virtual, so a subclass's overrides run here, before the subclass
		/// constructor body.
		/// </summary>
		public ConsoleForm()
		{
			using (new TALBETRA.Utility.LayoutSuspender(this, false))
			{
				//
				// Required for Windows Form Designer support
				//
				InitializeComponent();

				// Set the icon
				this.Icon = GlobalContext.ApplicationManager.Icon;

				// Connect event handlers
				GlobalContext.ApplicationManager.CurrentCultureChanged += new EventHandler(ApplicationManager_CurrentCultureChanged);

				// Create workspace
				this.workspaceControl = new WorkspaceControl();
				this.workspaceControl.Dock = DockStyle.Fill;
				this.Controls.Add(this.workspaceControl);

				this.LoadForm();

				this.UpdateForm();
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Detaches the culture handler. Otherwise the manager would keep a reference to
				// this form and still call UpdateForm after disposal.
				GlobalContext.ApplicationManager.CurrentCultureChanged -= new EventHandler(ApplicationManager_CurrentCultureChanged);
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ConsoleForm));
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(888, 566);
			this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(800, 500);
			this.Name = "ConsoleForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ConsoleForm";
		}
		#endregion

		public NavigatorSection TopNavigatorSection
		{
			get
			{
				return this.workspaceControl.TopNavigatorSection;
			}
			set
			{
				this.workspaceControl.TopNavigatorSection = value;
			}
		}

		public NavigatorSection MiddleNavigatorSection
		{
			get
			{
				return this.workspaceControl.MiddleNavigatorSection;
			}
			set
			{
				this.workspaceControl.MiddleNavigatorSection = value;
			}
		}

		public NavigatorSection BottomNavigatorSection
		{
			get
			{
				return this.workspaceControl.BottomNavigatorSection;
			}
			set
			{
				this.workspaceControl.BottomNavigatorSection = value;
			}
		}

		public Control MainControl
		{
			get
			{
				return this.workspaceControl.MainControl;
			}
			set
			{
				this.workspaceControl.MainControl = value;
			}
		}

		protected virtual void LoadForm()
		{
			// Get application title
			this.title = GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalString("/application/name");
			
			// Load menu
			System.Xml.XmlNode xmlNode = GlobalContext.ApplicationManager.ApplicationDefinition.GetXmlNode("/application/mainmenu");
			if (xmlNode != null)
			{
				XmlAccessor xmlAccessor = new XmlAccessor(xmlNode);
				// The partner flag is read once here and passed down through every level of the
				// recursion.
				MenuItem[] menuItems = LoadMenuItems(xmlAccessor, GlobalContext.ApplicationManager.IsPartner);
				if (menuItems != null)
				{
					this.Menu = new MainMenu(menuItems);
				}
			}
		}

		/// <summary>
		/// Turns each menuitem under menuitems into an InternationalMenuItem, recursing along the
		/// same path below each item to build its submenu. Returns null instead of an empty array
		/// when there are no items or all of them were skipped, so callers never add empty menus or
		/// submenus.
		/// </summary>
		private MenuItem[] LoadMenuItems(XmlAccessor xmlAccessor, bool isPartner)
		{
			System.Xml.XmlNodeList xmlMenuItems = xmlAccessor.GetXmlNodeList("menuitems/menuitem");
			if ((xmlMenuItems == null) || (xmlMenuItems.Count == 0))
			{
				return null;
			}

			System.Collections.ArrayList menuItems = new System.Collections.ArrayList();
			foreach (System.Xml.XmlNode xmlMenuItem in xmlMenuItems)
			{
				XmlAccessor menuItemAccessor = new XmlAccessor(xmlMenuItem);
				string commandIdentifier = menuItemAccessor.GetString("commandidentifier");
				InternationalString text = menuItemAccessor.GetInternationalString("text");

				if (isPartner == false)
				{
					// Partner-only commands are left out for non-partners, together with their
					// submenus.
					if (commandIdentifier == "EditPartnerProfile" || commandIdentifier == "AddPartnerLogo")
					{
						continue;
					}
				}

				// When the culture is en, the item whose text reads choose language, in any letter
				// case, is left out.
				if (GlobalContext.ApplicationManager.CurrentCulture == "en")
				{
					if (text.ToString().ToLower()=="choose language")
					{
						continue;
					}
				}

				InternationalMenuItem menuItem = new InternationalMenuItem(commandIdentifier, text);

				// Add submenu
				MenuItem[] subMenu = LoadMenuItems(menuItemAccessor, isPartner);
				if (subMenu != null)
				{
					menuItem.MenuItems.AddRange(subMenu);
				}

				menuItems.Add(menuItem);
			}
			if (menuItems.Count == 0)
			{
				return null;
			}
			return (MenuItem[]) menuItems.ToArray(typeof(MenuItem));
		}

		protected virtual void UpdateForm()
		{
			// Called from the constructor and on every culture change, so the caption is rebuilt
			// from the stored title each time.
			this.Text = title;
		}

		private void ApplicationManager_CurrentCultureChanged(object sender, EventArgs e)
		{
			this.UpdateForm();
		}
	}
}
