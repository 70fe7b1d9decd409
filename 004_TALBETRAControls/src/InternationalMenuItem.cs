/*
 * Menu item whose text follows the current culture and which runs an application command when
 * clicked. Only the constructor that takes a command identifier and text subscribes to culture
 * changes. Items built through the other constructors keep whatever Text they are given and have
 * no command identifier.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for InternationalMenuItem.
	/// </summary>
	public class InternationalMenuItem : MenuItem
	{
		string commandIdentifier;
		InternationalString text;

		private System.ComponentModel.Container components = null;

		public InternationalMenuItem(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

		public InternationalMenuItem(string commandIdentifier, InternationalString text) : this()
		{
			this.commandIdentifier = commandIdentifier;
			this.text = text;
			// Text takes the current culture's string at this moment, and the handler below
			// reassigns it on each culture change.
			Text = text;

			// Register to recieve Culture change notifications
			GlobalContext.ApplicationManager.CurrentCultureChanged += new EventHandler(ApplicationManager_CurrentCultureChanged);
		}

		public InternationalMenuItem()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing)
		{
			if (disposing)
			{
				GlobalContext.ApplicationManager.CurrentCultureChanged -= new EventHandler(ApplicationManager_CurrentCultureChanged);
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick (e);

			if (!StringUtility.IsEmpty(commandIdentifier))
			{
				GlobalContext.ApplicationManager.PerformCommand(commandIdentifier);
			}
		}
		 
		private void ApplicationManager_CurrentCultureChanged(object sender, System.EventArgs e)
		{
			Text = text;
		}
	}
}
