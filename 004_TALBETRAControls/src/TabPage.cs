/*
 * A page for TALBETRA.UI.Controls.TabControl. On top of the Windows Forms page it carries a title,
 * a tool tip that the tab control shows when its TextTips is on, and the colours of the office
 * look, where Color.Empty means the system colour. Selected tells whether the page is the one its
 * tab control shows and, when set to true, makes it so.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TALBETRA.UI.Controls
{
	/// <summary>
	/// Windows Forms tab page with a title, a tool tip and the office look colours.
	/// </summary>
	public class TabPage : System.Windows.Forms.TabPage
	{
		private string title = string.Empty;
		private Color inactiveBackColor = Color.Empty;
		private Color inactiveTextBackColor = Color.Empty;
		private Color inactiveTextColor = Color.Empty;
		private Color selectBackColor = Color.Empty;
		private Color selectTextBackColor = Color.Empty;
		private Color selectTextColor = Color.Empty;

		public TabPage()
		{
		}

		/// <summary>
		/// The page's heading; the tab itself shows Text.
		/// </summary>
		[DefaultValue("")]
		public string Title
		{
			get
			{
				return this.title;
			}
			set
			{
				this.title = value;
			}
		}

		/// <summary>
		/// Shown over the tab when the tab control's TextTips is on.
		/// </summary>
		[DefaultValue("")]
		public string ToolTip
		{
			get
			{
				return this.ToolTipText;
			}
			set
			{
				this.ToolTipText = value;
			}
		}

		/// <summary>
		/// True when the owning tab control shows this page. Setting true selects the page in its
		/// tab control; setting false changes nothing, as a page is only deselected by selecting
		/// another.
		/// </summary>
		[Browsable(false)]
		public bool Selected
		{
			get
			{
				System.Windows.Forms.TabControl owner = this.Parent as System.Windows.Forms.TabControl;
				return owner != null && owner.SelectedTab == this;
			}
			set
			{
				System.Windows.Forms.TabControl owner = this.Parent as System.Windows.Forms.TabControl;
				if (value && owner != null)
					owner.SelectedTab = this;
			}
		}

		#region Office look colours
		// Kept for the office look; Color.Empty, the value the designer code sets, is the system
		// colour the base control draws with.

		public Color InactiveBackColor
		{
			get { return this.inactiveBackColor; }
			set { this.inactiveBackColor = value; }
		}

		public Color InactiveTextBackColor
		{
			get { return this.inactiveTextBackColor; }
			set { this.inactiveTextBackColor = value; }
		}

		public Color InactiveTextColor
		{
			get { return this.inactiveTextColor; }
			set { this.inactiveTextColor = value; }
		}

		public Color SelectBackColor
		{
			get { return this.selectBackColor; }
			set { this.selectBackColor = value; }
		}

		public Color SelectTextBackColor
		{
			get { return this.selectTextBackColor; }
			set { this.selectTextBackColor = value; }
		}

		public Color SelectTextColor
		{
			get { return this.selectTextColor; }
			set { this.selectTextColor = value; }
		}
		#endregion
	}
}
